/*
 * Hosts a page that owns one shared instance of each tag-operation model, filed under a display
 * key, and keeps their state between runs in one binary file. The constructor fills the dictionary
 * from injected models and from named container registrations. It then hands itself to the view as
 * its model, adds a save action to the application's shutdown composite command, and hooks the
 * view's Loaded event to restore. Saving and restoring walk the same dictionary values in the same
 * sequence: each model writes or reads its own section of one shared stream, followed by a count
 * and the view's open documents. The typed getters read back from that same dictionary, and the
 * tree-view members forward to the injected tree model.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Commands;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.Menu.Core;
using GALRENIA.Modules.ModuleICode;
using GALRENIA.Modules.ModuleISOlayers;
using GALRENIA.Modules.ModuleNtagi2c.Core;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.PageManager.Core;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Serves three contracts from one object: the page entry read by the page manager, the
    /// presenter contract, and the command tree contract, whose members only pass through to the
    /// injected tree view model.
    /// </summary>
    public class ModuleNtagi2cPresenterModel : IModuleNtagi2cPresenterModel, IPage, INtagi2cCommandTreeViewModel
    {
        /// <summary>
        /// Holds every model under a display key. Values are typed object, and the save and restore
        /// code checks each value's runtime type to choose which BaseModel's Serialize or
        /// Deserialize to call. Keys are matched exactly, trailing spaces included, so "Select",
        /// "Select " and "Select  " are three separate entries.
        /// </summary>
        private readonly Dictionary<string, object> m_Ntagi2cModels = new Dictionary<string, object>();
        /// <summary>
        /// Used in the constructor to resolve the provider, most of the models and the key store
        /// container by type and registration name.
        /// </summary>
        private readonly IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;
        /// <summary>
        /// Assigned once from the constructor argument; the persistence code casts it to the
        /// concrete ModuleNtagi2cView to reach OpenDocuments and the Loaded event.
        /// </summary>
        private readonly IModuleNtagi2cView m_view;
        private readonly IPageManager m_pageManager;

        private readonly IProvider m_provider;

        /// <summary>
        /// Assigned in the same expression that registers it with the shutdown command, so this
        /// instance keeps a reference to the save action it created.
        /// </summary>
        private RelayCommand m_CloseAppCommand;
        /// <summary>
        /// Target of every INtagi2cCommandTreeViewModel member this class exposes; none of those
        /// members hold state of their own.
        /// </summary>
        private readonly INtagi2cCommandTreeViewModel m_treeViewModel;
        private readonly KeyStoreSwModelContainer m_keyStoreSwModel;
        /// <summary>
        /// Set only after a restore reads the whole file without an exception, so later Loaded
        /// events skip the file. A failed restore leaves it false but deletes the file, so later
        /// Loaded events stop at the File.Exists check instead.
        /// </summary>
        private bool m_serializationCompleted = false;

        /// <summary>
        /// Stores dependencies, registers the page, builds the model dictionary and wires
        /// persistence. The dictionary is complete before the view gets this object and before
        /// either persistence lambda can run, so both lambdas always see the full set of entries.
        /// </summary>
        public ModuleNtagi2cPresenterModel(IUnityContainer container,
            IEventAggregator eventAggregator,
            IModuleNtagi2cView view,
            IPageManager pageManager,
            INtagi2cCommandTreeViewModel treeViewModel,
            INTAGI2CModel NTAGI2CModel,
            INTAG21xModel NTAG21xModel,
            INTAG203Model NTAG203Model,
            INTAGI2CV2Model NTAGI2CV2Model,
            INTAGI2CMessageModel ntagNdefModel,
            INTAG210UModel NTAG210UModel,
            INTAG213TTModel NTAG213TTModel,
            IICodeInventoryModel ICodeInventoryModel,
            INATG5VerifySignatureModel NATG5VerifySignatureModel,
            INTAG5EditConfigurationModel NTAG5StatusRegisterModel)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            m_view = view;
            m_pageManager = pageManager;
            // Adds this instance to the page list before construction finishes, so the list
            // already holds it if a later Resolve throws and the constructor aborts.
            m_pageManager.Pages.Add(this);

            // Resolves the provider by registration name; Unity throws ResolutionFailedException
            // if nothing of that type is registered under the name.
            m_provider = m_container.Resolve<IProvider>("Ntagi2cProvider");

            // The first seven entries come straight from constructor parameters. The `as
            // BaseModel` cast stores null for any argument that is not a BaseModel, and such a
            // null value would make the save lambda throw inside its try, which then deletes the
            // data file.
            m_Ntagi2cModels.Add("NTAGI2C Product", NTAGI2CModel as BaseModel);
            m_Ntagi2cModels.Add("NTAGI2C Plus Product", NTAGI2CV2Model as BaseModel);
            m_Ntagi2cModels.Add("NTAG203 Product", NTAG203Model as BaseModel);
            m_Ntagi2cModels.Add("NTAG21x Product", NTAG21xModel as BaseModel);
            m_Ntagi2cModels.Add("NTAG NDEF Message R/W", ntagNdefModel as BaseModel);
            m_Ntagi2cModels.Add("NTAG210U Product", NTAG210UModel as BaseModel);
            m_Ntagi2cModels.Add("NTAG213 Tag Tamper", NTAG213TTModel as BaseModel);
            // From here most entries resolve a registration whose name equals the dictionary key,
            // so each key must match a named container registration character for character. Most
            // keys in this block end in one trailing space, which is all that separates them from
            // the matching unspaced keys below. Dictionary.Add throws ArgumentException on a
            // duplicate key, so trimming these would stop the constructor.
            m_Ntagi2cModels.Add("Authentication ", m_container.Resolve<INTAG413DNAAuthenticationModel>("Authentication ") as BaseModel);
            m_Ntagi2cModels.Add("Set Configuration ", m_container.Resolve<INTAG413DNASetConfigurationModel>("Set Configuration ") as BaseModel);
            m_Ntagi2cModels.Add("Get Version ", m_container.Resolve<INTAG413DNAGetVersionModel>("Get Version ") as BaseModel);
            m_Ntagi2cModels.Add("Change Key ", m_container.Resolve<INTAG413DNAChangeKeyModel>("Change Key ") as BaseModel);
            m_Ntagi2cModels.Add("Get Key Version ", m_container.Resolve<INTAG413DNAGetKeyVersionModel>("Get Key Version ") as BaseModel);
            m_Ntagi2cModels.Add("Read NFC Counter ", m_container.Resolve<INTAG413DNAGetFileCountersModel>("Read NFC Counter ") as BaseModel);
            m_Ntagi2cModels.Add("Get & Change File Settings ", m_container.Resolve<INTAG413DNAGetChangeFileSettingsModel>("Get & Change File Settings ") as BaseModel);
            m_Ntagi2cModels.Add("Data Access ", m_container.Resolve<INTAG413DNADataAccessModel>("Data Access ") as BaseModel);
            m_Ntagi2cModels.Add("Read & Update Binary ", m_container.Resolve<INTAG413DNAISOReadUpdateBinaryModel>("Read & Update Binary ") as BaseModel);
            m_Ntagi2cModels.Add("Select ", m_container.Resolve<INTAG413DNAISOSelectFileModel>("Select ") as BaseModel);
            // Unlike its neighbours, this key and the next two have no trailing space. They do not
            // clash with the later entries because those carry different labels or a trailing
            // space.
            m_Ntagi2cModels.Add("Read Signature", m_container.Resolve<INTAG413DNAOriginalityCheckModel>("Read Signature") as BaseModel);
            m_Ntagi2cModels.Add("NDEF Write", m_container.Resolve<INTAG413DNANDEFModel>("NDEF Write") as BaseModel);
            m_Ntagi2cModels.Add("CMAC Verification", m_container.Resolve<INTAG413DNACMACVerificationModel>("CMAC Verification") as BaseModel);
            // The same labels again, mostly with no trailing space. "Authentication" here and
            // "Authentication " above are two distinct keys resolving two different interfaces.
            m_Ntagi2cModels.Add("Authentication", m_container.Resolve<INTAG424DNAAuthenticationModel>("Authentication") as BaseModel);
            m_Ntagi2cModels.Add("Set Configuration", m_container.Resolve<INTAG424DNASetConfigurationModel>("Set Configuration") as BaseModel);
            m_Ntagi2cModels.Add("Get CardUID", m_container.Resolve<INTAG424DNAGetCardUIDModel>("Get CardUID") as BaseModel);
            m_Ntagi2cModels.Add("Get Version", m_container.Resolve<INTAG424DNAGetVersionModel>("Get Version") as BaseModel);
            m_Ntagi2cModels.Add("Change Key", m_container.Resolve<INTAG424DNAChangeKeyModel>("Change Key") as BaseModel);
            m_Ntagi2cModels.Add("Get Key Version", m_container.Resolve<INTAG424DNAGetKeyVersionModel>("Get Key Version") as BaseModel);
            m_Ntagi2cModels.Add("Read NFC Counter", m_container.Resolve<INTAG424DNAGetFileCountersModel>("Read NFC Counter") as BaseModel);
            m_Ntagi2cModels.Add("Get/Change File Settings", m_container.Resolve<INTAG424DNAGetChangeFileSettingsModel>("Get/Change File Settings") as BaseModel);
            m_Ntagi2cModels.Add("Data Access", m_container.Resolve<INTAG424DNADataAccessModel>("Data Access") as BaseModel);
            m_Ntagi2cModels.Add("Read Update Binary", m_container.Resolve<INTAG424DNAISOReadUpdateBinaryModel>("Read Update Binary") as BaseModel);
            m_Ntagi2cModels.Add("Select", m_container.Resolve<INTAG424DNAISOSelectFileModel>("Select") as BaseModel);
            // The signature, NDEF, CMAC and encryption keys in this block take one trailing space,
            // because the unspaced "NDEF Write" and "CMAC Verification" are already taken by the
            // block above.
            m_Ntagi2cModels.Add("Read/Verify Signature ", m_container.Resolve<INTAG424DNAOriginalityCheckModel>("Read/Verify Signature ") as BaseModel);
            // Resolves the same NDEF interface type as the "NDEF Write" entry above, under its own
            // registration name, so it is a separate dictionary entry with its own serialized
            // section.
            m_Ntagi2cModels.Add("NDEF Write ", m_container.Resolve<INTAG413DNANDEFModel>("NDEF Write ") as BaseModel);
            m_Ntagi2cModels.Add("CMAC Verification ", m_container.Resolve<INTAG424DNACMACVerificationModel>("CMAC Verification ") as BaseModel);
            m_Ntagi2cModels.Add("Encryption Verification ", m_container.Resolve<INTAG424DNAEncryptionVerificationModel>("Encryption Verification ") as BaseModel);
            // Third set: the same labels with two trailing spaces. For example "Authentication",
            // "Authentication " and "Authentication  " give three keys, three Resolve calls, three
            // serialized sections and three getters.
            m_Ntagi2cModels.Add("Authentication  ", m_container.Resolve<INTAG424DNAAuthenticationModel>("Authentication  ") as BaseModel);
            m_Ntagi2cModels.Add("Set Configuration  ", m_container.Resolve<INTAG424DNASetConfigurationModel>("Set Configuration  ") as BaseModel);
            m_Ntagi2cModels.Add("Get CardUID  ", m_container.Resolve<INTAG424DNAGetCardUIDModel>("Get CardUID  ") as BaseModel);
            m_Ntagi2cModels.Add("Get Version  ", m_container.Resolve<INTAG424DNAGetVersionModel>("Get Version  ") as BaseModel);
            m_Ntagi2cModels.Add("Change Key  ", m_container.Resolve<INTAG424DNAChangeKeyModel>("Change Key  ") as BaseModel);
            m_Ntagi2cModels.Add("Get Key Version  ", m_container.Resolve<INTAG424DNAGetKeyVersionModel>("Get Key Version  ") as BaseModel);
            m_Ntagi2cModels.Add("Read NFC Counter  ", m_container.Resolve<INTAG424DNAGetFileCountersModel>("Read NFC Counter  ") as BaseModel);
            m_Ntagi2cModels.Add("Get/Change File Settings  ", m_container.Resolve<INTAG424DNAGetChangeFileSettingsModel>("Get/Change File Settings  ") as BaseModel);
            m_Ntagi2cModels.Add("Data Access  ", m_container.Resolve<INTAG424DNADataAccessModel>("Data Access  ") as BaseModel);
            m_Ntagi2cModels.Add("Read Update Binary  ", m_container.Resolve<INTAG424DNAISOReadUpdateBinaryModel>("Read Update Binary  ") as BaseModel);
            m_Ntagi2cModels.Add("Select  ", m_container.Resolve<INTAG424DNAISOSelectFileModel>("Select  ") as BaseModel);
            m_Ntagi2cModels.Add("Read/Verify Signature  ", m_container.Resolve<INTAG424DNAOriginalityCheckModel>("Read/Verify Signature  ") as BaseModel);
            m_Ntagi2cModels.Add("NDEF Write  ", m_container.Resolve<INTAG413DNANDEFModel>("NDEF Write  ") as BaseModel);
            m_Ntagi2cModels.Add("CMAC Verification  ", m_container.Resolve<INTAG424DNACMACVerificationModel>("CMAC Verification  ") as BaseModel);
            // Has no trailing space and no counterpart in the other sets; it is the only entry
            // resolved through this interface.
            m_Ntagi2cModels.Add("Get TT Status", m_container.Resolve<INTAG424DNAGetTTStatusModel>("Get TT Status") as BaseModel);
            m_Ntagi2cModels.Add("Encryption Verification  ", m_container.Resolve<INTAG424DNAEncryptionVerificationModel>("Encryption Verification  ") as BaseModel);
            // The only value cast to the ModuleICode BaseModel type. The save and restore loops
            // pick it out with an is-check and call that type's methods, and every other value
            // goes through the unqualified BaseModel.
            m_Ntagi2cModels.Add("Inventory", ICodeInventoryModel as GALRENIA.Modules.ModuleICode.BaseModel);
            // The three Authenticate entries resolve one interface under three registration names,
            // one per variant in the key (GPIO, Link, boost); the same pattern repeats for Memory
            // and Security Settings below.
            m_Ntagi2cModels.Add("NTAG5 GPIO Authenticate ", m_container.Resolve<INTAG5GPIOAuthenticateModel>("NTAG5 GPIO Authenticate ") as BaseModel);
            m_Ntagi2cModels.Add("NTAG5 Link Authenticate ", m_container.Resolve<INTAG5GPIOAuthenticateModel>("NTAG5 Link Authenticate ") as BaseModel);
            m_Ntagi2cModels.Add("NTAG5 boost Authenticate ", m_container.Resolve<INTAG5GPIOAuthenticateModel>("NTAG5 boost Authenticate ") as BaseModel);
            // This Memory entry resolves INTAG5MemoryModel, while the Link and boost Memory
            // entries resolve INTAG5GPIOMemoryModel. The getters cast to the same interfaces, so
            // changing a resolved type means changing its getter too.
            m_Ntagi2cModels.Add("NTAG5 GPIO Memory ", m_container.Resolve<INTAG5MemoryModel>("NTAG5 GPIO Memory ") as BaseModel);
            m_Ntagi2cModels.Add("NTAG5 Link Memory ", m_container.Resolve<INTAG5GPIOMemoryModel>("NTAG5 Link Memory ") as BaseModel);
            m_Ntagi2cModels.Add("NTAG5 boost Memory ", m_container.Resolve<INTAG5GPIOMemoryModel>("NTAG5 boost Memory ") as BaseModel);
            m_Ntagi2cModels.Add("NTAG5 GPIO Security Settings", m_container.Resolve<INTAG5GPIOSecuritySettingsModel>("NTAG5 GPIO Security Settings") as BaseModel);
            m_Ntagi2cModels.Add("NTAG5 Link Security Settings", m_container.Resolve<INTAG5GPIOSecuritySettingsModel>("NTAG5 Link Security Settings") as BaseModel);
            m_Ntagi2cModels.Add("NTAG5 boost Security Settings", m_container.Resolve<INTAG5GPIOSecuritySettingsModel>("NTAG5 boost Security Settings") as BaseModel);
            // Constructor-injected like the first seven entries, not resolved by name.
            m_Ntagi2cModels.Add("NTAG5 Originality Signature", NATG5VerifySignatureModel as BaseModel);
            // From here every configuration entry resolves INTAG5EditConfigurationModel by its
            // key, except "GPIO Status Register Settings", which stores the constructor argument.
            // The GPIO set has seven entries, the Link set nine (adding Synch/WDT and I2C) and the
            // Boost set ten (adding Active NFC).
            m_Ntagi2cModels.Add("GPIO TAG Configuration Settings", m_container.Resolve<INTAG5EditConfigurationModel>("GPIO TAG Configuration Settings") as BaseModel);
            m_Ntagi2cModels.Add("GPIO Status Register Settings", NTAG5StatusRegisterModel as BaseModel);
            m_Ntagi2cModels.Add("GPIO Pulse Width Modulation & Configuration Settings", m_container.Resolve<INTAG5EditConfigurationModel>("GPIO Pulse Width Modulation & Configuration Settings") as BaseModel);
            m_Ntagi2cModels.Add("GPIO Pulse Width Modulation Duty Cycle Settings", m_container.Resolve<INTAG5EditConfigurationModel>("GPIO Pulse Width Modulation Duty Cycle Settings") as BaseModel);
            m_Ntagi2cModels.Add("GPIO Event Detection Pin Configuration Settings", m_container.Resolve<INTAG5EditConfigurationModel>("GPIO Event Detection Pin Configuration Settings") as BaseModel);
            m_Ntagi2cModels.Add("GPIO Reset & Clear Event Detection Register Settings", m_container.Resolve<INTAG5EditConfigurationModel>("GPIO Reset & Clear Event Detection Register Settings") as BaseModel);
            m_Ntagi2cModels.Add("GPIO Energy Harvesting Settings", m_container.Resolve<INTAG5EditConfigurationModel>("GPIO Energy Harvesting Settings") as BaseModel);
            m_Ntagi2cModels.Add("Link TAG Configuration Settings", m_container.Resolve<INTAG5EditConfigurationModel>("Link TAG Configuration Settings") as BaseModel);
            m_Ntagi2cModels.Add("Link Status Register Settings", m_container.Resolve<INTAG5EditConfigurationModel>("Link Status Register Settings") as BaseModel);
            m_Ntagi2cModels.Add("Link Pulse Width Modulation & Configuration Settings", m_container.Resolve<INTAG5EditConfigurationModel>("Link Pulse Width Modulation & Configuration Settings") as BaseModel);
            m_Ntagi2cModels.Add("Link Pulse Width Modulation Duty Cycle Settings", m_container.Resolve<INTAG5EditConfigurationModel>("Link Pulse Width Modulation Duty Cycle Settings") as BaseModel);
            m_Ntagi2cModels.Add("Link Event Detection Pin Configuration Settings", m_container.Resolve<INTAG5EditConfigurationModel>("Link Event Detection Pin Configuration Settings") as BaseModel);
            m_Ntagi2cModels.Add("Link Reset & Clear Event Detection Register Settings", m_container.Resolve<INTAG5EditConfigurationModel>("Link Reset & Clear Event Detection Register Settings") as BaseModel);
            m_Ntagi2cModels.Add("Link Energy Harvesting Settings", m_container.Resolve<INTAG5EditConfigurationModel>("Link Energy Harvesting Settings") as BaseModel);
            m_Ntagi2cModels.Add("Link Synch Data & WDT Register Settings", m_container.Resolve<INTAG5EditConfigurationModel>("Link Synch Data & WDT Register Settings") as BaseModel);
            m_Ntagi2cModels.Add("Link I2C Slave and Master Register Settings", m_container.Resolve<INTAG5EditConfigurationModel>("Link I2C Slave and Master Register Settings") as BaseModel);
            m_Ntagi2cModels.Add("Boost TAG Configuration Settings", m_container.Resolve<INTAG5EditConfigurationModel>("Boost TAG Configuration Settings") as BaseModel);
            m_Ntagi2cModels.Add("Boost Status Register Settings", m_container.Resolve<INTAG5EditConfigurationModel>("Boost Status Register Settings") as BaseModel);
            m_Ntagi2cModels.Add("Boost Pulse Width Modulation & Configuration Settings", m_container.Resolve<INTAG5EditConfigurationModel>("Boost Pulse Width Modulation & Configuration Settings") as BaseModel);
            m_Ntagi2cModels.Add("Boost Pulse Width Modulation Duty Cycle Settings", m_container.Resolve<INTAG5EditConfigurationModel>("Boost Pulse Width Modulation Duty Cycle Settings") as BaseModel);
            m_Ntagi2cModels.Add("Boost Event Detection Pin Configuration Settings", m_container.Resolve<INTAG5EditConfigurationModel>("Boost Event Detection Pin Configuration Settings") as BaseModel);
            m_Ntagi2cModels.Add("Boost Reset & Clear Event Detection Register Settings", m_container.Resolve<INTAG5EditConfigurationModel>("Boost Reset & Clear Event Detection Register Settings") as BaseModel);
            m_Ntagi2cModels.Add("Boost Energy Harvesting Settings", m_container.Resolve<INTAG5EditConfigurationModel>("Boost Energy Harvesting Settings") as BaseModel);
            m_Ntagi2cModels.Add("Boost Synch Data & WDT Register Settings", m_container.Resolve<INTAG5EditConfigurationModel>("Boost Synch Data & WDT Register Settings") as BaseModel);
            m_Ntagi2cModels.Add("Boost I2C Slave and Master Register Settings", m_container.Resolve<INTAG5EditConfigurationModel>("Boost I2C Slave and Master Register Settings") as BaseModel);
            // Last Add. Because saving and restoring both walk m_Ntagi2cModels.Values, adding,
            // removing or moving any entry changes the file layout. A file saved before such a
            // change no longer lines up with the models reading it, and if that raises an
            // exception the catch deletes the file.
            m_Ntagi2cModels.Add("Boost Active NFC Configuration Settings", m_container.Resolve<INTAG5EditConfigurationModel>("Boost Active NFC Configuration Settings") as BaseModel);

            m_treeViewModel = treeViewModel;

            // Comes after the dictionary is complete, so any getter the view reaches through this
            // object finds its key.
            m_view.Model = this;

            // Adds the save action as a child of the shared shutdown command, so it runs when that
            // composite command executes.
            GlobalCompositeCommands.ShutdownCommand.RegisterCommand(m_CloseAppCommand = new RelayCommand(exc =>
                {
                    // Must stay identical to the path built in the Loaded handler, which reads
                    // this same file.
                    string filePath = Strings.APP_DATA_PATH + "\\RFIDDiscover.Ntagi2cData.bin";
                    // Takes the values in the dictionary's enumeration order. The Loaded handler
                    // builds its list the same way, and the two sequences must match for each
                    // model to read back the section it wrote.
                    List<Object> models = m_Ntagi2cModels.Values.ToList<Object>();
                    // One formatter serves the whole stream: the models and the document list are
                    // all written through it in turn.
                    BinaryFormatter binFormat = new BinaryFormatter();

                    try
                    {
                        // FileMode.Create truncates any earlier file, so a save that fails midway
                        // leaves a partial file, and the catch removes it so the next start does
                        // not try to restore it. FileShare.None blocks other opens while writing.
                        using (Stream fStream = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.None))
                        {
                            // The presenter writes no keys or separators between models, so each
                            // section is found by its position in the sequence alone.
                            foreach (object model in models)
                            {
                                // Routes ModuleICode BaseModel values to that type's Serialize;
                                // every other value is cast to the unqualified BaseModel.
                                if (model is GALRENIA.Modules.ModuleICode.BaseModel)
                                    (model as GALRENIA.Modules.ModuleICode.BaseModel).Serialize(fStream, binFormat);
                                else
                                    (model as BaseModel).Serialize(fStream, binFormat);
                            }

                            // The open documents follow the models: first their count as a boxed
                            // int, then each DocumentInfo, which BinaryFormatter can only write if
                            // the type is serializable. With two open documents, the file ends
                            // with the int 2 followed by two DocumentInfo objects.
                            IList<ModuleNtagi2cView.DocumentInfo> openDocuments = (m_view as ModuleNtagi2cView).OpenDocuments;
                            binFormat.Serialize(fStream, openDocuments.Count);

                            foreach (ModuleNtagi2cView.DocumentInfo document in openDocuments)
                                binFormat.Serialize(fStream, document);
                        }
                    }
                    catch (Exception) { if (File.Exists(filePath)) File.Delete(filePath); }
                }
            ));

            (m_view as ModuleNtagi2cView).Loaded += (object sender, RoutedEventArgs e) =>
                {
                    // WPF can raise Loaded more than once for the same view, for example when it
                    // is removed and re-added to the visual tree; after one full restore this
                    // returns at once. The handler is attached through a cast to the concrete
                    // ModuleNtagi2cView, so any other IModuleNtagi2cView makes the cast null and
                    // the subscription throws in the constructor.
                    if (m_serializationCompleted) return;

                    // Same path as the save action; the two must change together.
                    string filePath = Strings.APP_DATA_PATH + "\\RFIDDiscover.Ntagi2cData.bin";
                    // If there is no file (first run, or a failed save or restore deleted it), the
                    // models keep the state they had after construction and the view keeps its own
                    // document list.
                    if (!File.Exists(filePath)) return;

                    // Built exactly as in the save action so the models read their sections in the
                    // order they were written.
                    List<Object> models = m_Ntagi2cModels.Values.ToList<Object>();
                    BinaryFormatter binFormat = new BinaryFormatter();

                    try
                    {
                        // Opens read-only with FileShare.None, so nothing else can open the file
                        // during the restore.
                        using (Stream fStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.None))
                        {
                            // Each model reads its own section in turn and leaves the stream
                            // positioned at the next one, mirroring the save loop.
                            foreach (Object model in models)
                            {
                                if (model is GALRENIA.Modules.ModuleICode.BaseModel)
                                    (model as GALRENIA.Modules.ModuleICode.BaseModel).Deserialize(fStream, binFormat);
                                else
                                    (model as BaseModel).Deserialize(fStream, binFormat);
                            }

                            // Documents go into a new list and reach the view only after every
                            // read succeeds, so a failure partway leaves the view's list
                            // untouched. Models already deserialized before a failure are not
                            // rolled back.
                            List<ModuleNtagi2cView.DocumentInfo> openDocuments = new List<ModuleNtagi2cView.DocumentInfo>();
                            // Unboxes the count written by the save; the loop then reads exactly
                            // that many DocumentInfo objects. For example, a stored 3 reads three
                            // objects, and a stored 0 reads none and sets an empty list.
                            int cnt = (int)binFormat.Deserialize(fStream);
                            for (int i = 0; i != cnt; ++i)
                                openDocuments.Add((ModuleNtagi2cView.DocumentInfo)binFormat.Deserialize(fStream));

                            (m_view as ModuleNtagi2cView).OpenDocuments = openDocuments;
                        }

                        // Reached only when the whole file has been read and the using block has
                        // closed the stream. Any exception skips this line, and the catch deletes
                        // the file so the next start runs without saved state.
                        m_serializationCompleted = true;
                    }
                    catch (Exception) { if (File.Exists(filePath)) File.Delete(filePath); }
                };

            // Resolves a concrete class. Unity can build an unregistered concrete type, in which
            // case this presenter gets its own new instance unless a lifetime is registered for
            // it.
            m_keyStoreSwModel = m_container.Resolve<KeyStoreSwModelContainer>();
        }

        #region IModulePresentoerMode implementation

        /// <summary>
        /// Fixed page identity values for the page manager; ID and Product return the same string.
        /// </summary>
        public string ID { get { return "NTAG"; } }
        public float Position { get { return 50; } }
        public object View { get { return m_view; } }
        public string Product { get { return "NTAG"; } }
        /// <summary>
        /// Pack URI into the resources assembly. The image must be compiled into that assembly as a
        /// resource for this path to resolve.
        /// </summary>
        public string LogoPath { get { return "/GALRENIA.Resources;component/Images/NTAG_Logo.png"; } }
        /// <summary>
        /// Returns the injected tree model itself, the same object the forwarding members below
        /// read from.
        /// </summary>
        public INtagi2cCommandTreeViewModel TreeViewModel { get { return m_treeViewModel; } }

        /// <summary>
        /// The key store container resolved at the end of the constructor; it is never reassigned.
        /// </summary>
        public KeyStoreSwModelContainer KeyStoreSwModel { get { return m_keyStoreSwModel; } }

        #endregion

        #region INtagi2cCommandTreeViewModel implementation
        /// <summary>
        /// Forwards to the injected tree view model, so this presenter and that model always report
        /// the same command collection.
        /// </summary>
        public ReadOnlyCollection<Ntagi2cCommandViewModel> FirstCommand
        {
            get { return m_treeViewModel.FirstCommand; }
        }

        /// <summary>
        /// Both members pass straight through, so a search text set through this presenter is the
        /// one the tree model's search command sees.
        /// </summary>
        public ICommand SearchCommand { get { return m_treeViewModel.SearchCommand; } }
        public string SearchText { get { return m_treeViewModel.SearchText; } set { m_treeViewModel.SearchText = value; } }
        #endregion

        /// <summary>
        /// Each typed getter looks up its key on every call and casts with as. A key spelled
        /// differently from its Add throws KeyNotFoundException, while a stored object of another
        /// type yields null. Because the dictionary holds one instance per key, repeated calls
        /// return the same object however the container would resolve that type.
        /// </summary>
        public INTAGI2CModel NTAGI2CModel { get { return m_Ntagi2cModels["NTAGI2C Product"] as INTAGI2CModel; } }
        public INTAGI2CV2Model NTAGI2CV2Model { get { return m_Ntagi2cModels["NTAGI2C Plus Product"] as INTAGI2CV2Model; } }
        public INTAG21xModel NTAG21xModel { get { return m_Ntagi2cModels["NTAG21x Product"] as INTAG21xModel; } }
        public INTAG203Model NTAG203Model { get { return m_Ntagi2cModels["NTAG203 Product"] as INTAG203Model; } }
        public INTAGI2CMessageModel NTAGI2CMessageModel { get { return m_Ntagi2cModels["NTAG NDEF Message R/W"] as INTAGI2CMessageModel; } }
        public INTAG210UModel NTAG210UModel { get { return m_Ntagi2cModels["NTAG210U Product"] as INTAG210UModel; } }
        public INTAG213TTModel NTAG213TTModel { get { return m_Ntagi2cModels["NTAG213 Tag Tamper"] as INTAG213TTModel; } }
        /// <summary>
        /// These getters read the one-space keys from the first resolved block. The exceptions are
        /// "Read Signature", "NDEF Write" and "CMAC Verification", which have no trailing space,
        /// just as in their Add calls.
        /// </summary>
        public INTAG413DNAAuthenticationModel NTAG413AuthenticationModel { get { return m_Ntagi2cModels["Authentication "] as INTAG413DNAAuthenticationModel; } }
        public INTAG413DNASetConfigurationModel NTAG413SetConfigurationModel { get { return m_Ntagi2cModels["Set Configuration "] as INTAG413DNASetConfigurationModel; } }
        public INTAG413DNAGetVersionModel NTAG413GetVersionModel { get { return m_Ntagi2cModels["Get Version "] as INTAG413DNAGetVersionModel; } }
        public INTAG413DNAChangeKeyModel NTAG413ChangeKeyModel { get { return m_Ntagi2cModels["Change Key "] as INTAG413DNAChangeKeyModel; } }
        public INTAG413DNAGetKeyVersionModel NTAG413GetKeyVersionModel { get { return m_Ntagi2cModels["Get Key Version "] as INTAG413DNAGetKeyVersionModel; } }
        public INTAG413DNAGetFileCountersModel NTAG413GetFileCountersModel { get { return m_Ntagi2cModels["Read NFC Counter "] as INTAG413DNAGetFileCountersModel; } }
        public INTAG413DNAGetChangeFileSettingsModel NTAG413GetChangeFileSettingsModel { get { return m_Ntagi2cModels["Get & Change File Settings "] as INTAG413DNAGetChangeFileSettingsModel; } }
        public INTAG413DNADataAccessModel NTAG413DataAccessModel { get { return m_Ntagi2cModels["Data Access "] as INTAG413DNADataAccessModel; } }
        public INTAG413DNAISOReadUpdateBinaryModel NTAG413ISOReadUpdateBinaryModel { get { return m_Ntagi2cModels["Read & Update Binary "] as INTAG413DNAISOReadUpdateBinaryModel; } }
        public INTAG413DNAISOSelectFileModel NTAG413ISOSelectFileModel { get { return m_Ntagi2cModels["Select "] as INTAG413DNAISOSelectFileModel; } }
        public INTAG413DNAOriginalityCheckModel NTAG413OriginalityCheckModel { get { return m_Ntagi2cModels["Read Signature"] as INTAG413DNAOriginalityCheckModel; } }
        public INTAG413DNANDEFModel NTAG413NDEFModel { get { return m_Ntagi2cModels["NDEF Write"] as INTAG413DNANDEFModel; } }
        public INTAG413DNACMACVerificationModel NTAG413CMACVerificationModel { get { return m_Ntagi2cModels["CMAC Verification"] as INTAG413DNACMACVerificationModel; } }
        /// <summary>
        /// The unspaced keys back these getters, except signature, NDEF, CMAC and encryption, which
        /// use one-space keys. For example, NTAG424CMACVerificationModel reads "CMAC Verification "
        /// because the unspaced "CMAC Verification" belongs to NTAG413CMACVerificationModel.
        /// </summary>
        public INTAG424DNAAuthenticationModel NTAG424AuthenticationModel { get { return m_Ntagi2cModels["Authentication"] as INTAG424DNAAuthenticationModel; } }
        public INTAG424DNASetConfigurationModel NTAG424SetConfigurationModel { get { return m_Ntagi2cModels["Set Configuration"] as INTAG424DNASetConfigurationModel; } }
        public INTAG424DNAGetVersionModel NTAG424GetVersionModel { get { return m_Ntagi2cModels["Get Version"] as INTAG424DNAGetVersionModel; } }
        public INTAG424DNAGetCardUIDModel NTAG424GetCardUIDModel { get { return m_Ntagi2cModels["Get CardUID"] as INTAG424DNAGetCardUIDModel; } }
        public INTAG424DNAChangeKeyModel NTAG424ChangeKeyModel { get { return m_Ntagi2cModels["Change Key"] as INTAG424DNAChangeKeyModel; } }
        public INTAG424DNAGetKeyVersionModel NTAG424GetKeyVersionModel { get { return m_Ntagi2cModels["Get Key Version"] as INTAG424DNAGetKeyVersionModel; } }
        public INTAG424DNAGetFileCountersModel NTAG424GetFileCountersModel { get { return m_Ntagi2cModels["Read NFC Counter"] as INTAG424DNAGetFileCountersModel; } }
        public INTAG424DNAGetChangeFileSettingsModel NTAG424GetChangeFileSettingsModel { get { return m_Ntagi2cModels["Get/Change File Settings"] as INTAG424DNAGetChangeFileSettingsModel; } }
        public INTAG424DNADataAccessModel NTAG424DataAccessModel { get { return m_Ntagi2cModels["Data Access"] as INTAG424DNADataAccessModel; } }
        public INTAG424DNAISOReadUpdateBinaryModel NTAG424ISOReadUpdateBinaryModel { get { return m_Ntagi2cModels["Read Update Binary"] as INTAG424DNAISOReadUpdateBinaryModel; } }
        public INTAG424DNAISOSelectFileModel NTAG424ISOSelectFileModel { get { return m_Ntagi2cModels["Select"] as INTAG424DNAISOSelectFileModel; } }
        public INTAG424DNAOriginalityCheckModel NTAG424OriginalityCheckModel { get { return m_Ntagi2cModels["Read/Verify Signature "] as INTAG424DNAOriginalityCheckModel; } }
        /// <summary>
        /// Typed as the 413 NDEF interface, matching the type resolved for "NDEF Write " in the
        /// constructor.
        /// </summary>
        public INTAG413DNANDEFModel NTAG424NDEFModel { get { return m_Ntagi2cModels["NDEF Write "] as INTAG413DNANDEFModel; } }
        public INTAG424DNACMACVerificationModel NTAG424CMACVerificationModel { get { return m_Ntagi2cModels["CMAC Verification "] as INTAG424DNACMACVerificationModel; } }
        public INTAG424DNAEncryptionVerificationModel NTAG424EncryptionVerificationModel { get { return m_Ntagi2cModels["Encryption Verification "] as INTAG424DNAEncryptionVerificationModel; } }
        /// <summary>
        /// Two-space keys back these getters. A wrong space count here does not fail:
        /// "Authentication" and "Authentication  " hold the same interface, so the getter would
        /// return the other set's model instead of null.
        /// </summary>
        public INTAG424DNAAuthenticationModel NTAG424TTAuthenticationModel { get { return m_Ntagi2cModels["Authentication  "] as INTAG424DNAAuthenticationModel; } }
        public INTAG424DNASetConfigurationModel NTAG424TTSetConfigurationModel { get { return m_Ntagi2cModels["Set Configuration  "] as INTAG424DNASetConfigurationModel; } }
        public INTAG424DNAGetVersionModel NTAG424TTGetVersionModel { get { return m_Ntagi2cModels["Get Version  "] as INTAG424DNAGetVersionModel; } }
        public INTAG424DNAGetCardUIDModel NTAG424TTGetCardUIDModel { get { return m_Ntagi2cModels["Get CardUID  "] as INTAG424DNAGetCardUIDModel; } }
        public INTAG424DNAChangeKeyModel NTAG424TTChangeKeyModel { get { return m_Ntagi2cModels["Change Key  "] as INTAG424DNAChangeKeyModel; } }
        public INTAG424DNAGetKeyVersionModel NTAG424TTGetKeyVersionModel { get { return m_Ntagi2cModels["Get Key Version  "] as INTAG424DNAGetKeyVersionModel; } }
        public INTAG424DNAGetFileCountersModel NTAG424TTGetFileCountersModel { get { return m_Ntagi2cModels["Read NFC Counter  "] as INTAG424DNAGetFileCountersModel; } }
        public INTAG424DNAGetChangeFileSettingsModel NTAG424TTGetChangeFileSettingsModel { get { return m_Ntagi2cModels["Get/Change File Settings  "] as INTAG424DNAGetChangeFileSettingsModel; } }
        public INTAG424DNADataAccessModel NTAG424TTDataAccessModel { get { return m_Ntagi2cModels["Data Access  "] as INTAG424DNADataAccessModel; } }
        public INTAG424DNAISOReadUpdateBinaryModel NTAG424TTISOReadUpdateBinaryModel { get { return m_Ntagi2cModels["Read Update Binary  "] as INTAG424DNAISOReadUpdateBinaryModel; } }
        public INTAG424DNAISOSelectFileModel NTAG424TTISOSelectFileModel { get { return m_Ntagi2cModels["Select  "] as INTAG424DNAISOSelectFileModel; } }
        public INTAG424DNAOriginalityCheckModel NTAG424TTOriginalityCheckModel { get { return m_Ntagi2cModels["Read/Verify Signature  "] as INTAG424DNAOriginalityCheckModel; } }
        public INTAG413DNANDEFModel NTAG424TTNDEFModel { get { return m_Ntagi2cModels["NDEF Write  "] as INTAG413DNANDEFModel; } }
        public INTAG424DNACMACVerificationModel NTAG424TTCMACVerificationModel { get { return m_Ntagi2cModels["CMAC Verification  "] as INTAG424DNACMACVerificationModel; } }
        /// <summary>
        /// Reads the single unspaced "Get TT Status" entry; no other getter shares its key or type.
        /// </summary>
        public INTAG424DNAGetTTStatusModel NTAG424DNATTGetTTStatusModel { get { return m_Ntagi2cModels["Get TT Status"] as INTAG424DNAGetTTStatusModel; } }
        public INTAG424DNAEncryptionVerificationModel NTAG424TTEncryptionVerificationModel { get { return m_Ntagi2cModels["Encryption Verification  "] as INTAG424DNAEncryptionVerificationModel; } }
        /// <summary>
        /// Casts to the inventory interface regardless of which BaseModel type the value was stored
        /// as.
        /// </summary>
        public IICodeInventoryModel ICodeInventoryModel { get { return m_Ntagi2cModels["Inventory"] as IICodeInventoryModel; } }

        /// <summary>
        /// GPIO variant: the Memory getter here returns INTAG5MemoryModel, unlike the Link and
        /// boost Memory getters.
        /// </summary>
        public INTAG5GPIOAuthenticateModel NTAG5GPIOAuthenticateModel { get { return m_Ntagi2cModels["NTAG5 GPIO Authenticate "] as INTAG5GPIOAuthenticateModel; } }
        public INTAG5MemoryModel NTAG5GPIOMemoryModel { get { return m_Ntagi2cModels["NTAG5 GPIO Memory "] as INTAG5MemoryModel; } }
        public INTAG5GPIOSecuritySettingsModel NTAG5GPIOSecuritySettingsModel { get { return m_Ntagi2cModels["NTAG5 GPIO Security Settings"] as INTAG5GPIOSecuritySettingsModel; } }

        /// <summary>
        /// These I2C getters read the "Link" keys; go by the key strings when tracing which model a
        /// getter returns.
        /// </summary>
        public INTAG5GPIOAuthenticateModel NTAG5I2CAuthenticateModel { get { return m_Ntagi2cModels["NTAG5 Link Authenticate "] as INTAG5GPIOAuthenticateModel; } }
        public INTAG5GPIOMemoryModel NTAG5I2CMemoryModel { get { return m_Ntagi2cModels["NTAG5 Link Memory "] as INTAG5GPIOMemoryModel; } }
        public INTAG5GPIOSecuritySettingsModel NTAG5I2CSecuritySettingsModel { get { return m_Ntagi2cModels["NTAG5 Link Security Settings"] as INTAG5GPIOSecuritySettingsModel; } }

        /// <summary>
        /// These I2CActive getters read the "boost" keys, each resolving the same interfaces as the
        /// GPIO and Link sets under its own registration name.
        /// </summary>
        public INTAG5GPIOAuthenticateModel NTAG5I2CActiveAuthenticateModel { get { return m_Ntagi2cModels["NTAG5 boost Authenticate "] as INTAG5GPIOAuthenticateModel; } }
        public INTAG5GPIOMemoryModel NTAG5I2CActiveMemoryModel { get { return m_Ntagi2cModels["NTAG5 boost Memory "] as INTAG5GPIOMemoryModel; } }
        public INTAG5GPIOSecuritySettingsModel NTAG5I2CActiveSecuritySettingsModel { get { return m_Ntagi2cModels["NTAG5 boost Security Settings"] as INTAG5GPIOSecuritySettingsModel; } }

        /// <summary>
        /// Returns the constructor-injected signature model stored under this key.
        /// </summary>
        public INATG5VerifySignatureModel NTAG5VerifySignatureModel { get { return m_Ntagi2cModels["NTAG5 Originality Signature"] as INATG5VerifySignatureModel; } }

        /// <summary>
        /// GPIO configuration getters. NTAG5StatusRegisterModel returns the constructor-injected
        /// instance stored under "GPIO Status Register Settings", not a named registration.
        /// </summary>
        public INTAG5EditConfigurationModel NTAG5TagConfigurationModel { get { return m_Ntagi2cModels["GPIO TAG Configuration Settings"] as INTAG5EditConfigurationModel; } }
        public INTAG5EditConfigurationModel NTAG5StatusRegisterModel { get { return m_Ntagi2cModels["GPIO Status Register Settings"] as INTAG5EditConfigurationModel; } }
        public INTAG5EditConfigurationModel NTAG5PulstWidthModulationModel { get { return m_Ntagi2cModels["GPIO Pulse Width Modulation & Configuration Settings"] as INTAG5EditConfigurationModel; } }
        public INTAG5EditConfigurationModel NTAG5PulseWidthModuleationDutyCycleModel { get { return m_Ntagi2cModels["GPIO Pulse Width Modulation Duty Cycle Settings"] as INTAG5EditConfigurationModel; } }
        public INTAG5EditConfigurationModel NTAG5EventDetectionModel { get { return m_Ntagi2cModels["GPIO Event Detection Pin Configuration Settings"] as INTAG5EditConfigurationModel; } }
        public INTAG5EditConfigurationModel NTAG5ResetClearModel { get { return m_Ntagi2cModels["GPIO Reset & Clear Event Detection Register Settings"] as INTAG5EditConfigurationModel; } }
        public INTAG5EditConfigurationModel NTAG5EnergyHarvestModel { get { return m_Ntagi2cModels["GPIO Energy Harvesting Settings"] as INTAG5EditConfigurationModel; } }

        /// <summary>
        /// Link configuration getters, one for each of the nine Link keys added in the constructor.
        /// </summary>
        public INTAG5EditConfigurationModel NTAG5LinkTagConfigurationModel { get { return m_Ntagi2cModels["Link TAG Configuration Settings"] as INTAG5EditConfigurationModel; } }
        public INTAG5EditConfigurationModel NTAG5LinkStatusRegisterModel { get { return m_Ntagi2cModels["Link Status Register Settings"] as INTAG5EditConfigurationModel; } }
        public INTAG5EditConfigurationModel NTAG5LinkPulstWidthModulationModel { get { return m_Ntagi2cModels["Link Pulse Width Modulation & Configuration Settings"] as INTAG5EditConfigurationModel; } }
        public INTAG5EditConfigurationModel NTAG5LinkPulseWidthModuleationDutyCycleModel { get { return m_Ntagi2cModels["Link Pulse Width Modulation Duty Cycle Settings"] as INTAG5EditConfigurationModel; } }
        public INTAG5EditConfigurationModel NTAG5LinkEventDetectionModel { get { return m_Ntagi2cModels["Link Event Detection Pin Configuration Settings"] as INTAG5EditConfigurationModel; } }
        public INTAG5EditConfigurationModel NTAG5LinkResetClearModel { get { return m_Ntagi2cModels["Link Reset & Clear Event Detection Register Settings"] as INTAG5EditConfigurationModel; } }
        public INTAG5EditConfigurationModel NTAG5LinkEnergyHarvestModel { get { return m_Ntagi2cModels["Link Energy Harvesting Settings"] as INTAG5EditConfigurationModel; } }
        public INTAG5EditConfigurationModel NTAG5LinkSynchAndWDTModel { get { return m_Ntagi2cModels["Link Synch Data & WDT Register Settings"] as INTAG5EditConfigurationModel; } }
        public INTAG5EditConfigurationModel NTAG5LinkI2CSlaveAndMasterModel { get { return m_Ntagi2cModels["Link I2C Slave and Master Register Settings"] as INTAG5EditConfigurationModel; } }

        /// <summary>
        /// Boost configuration getters, one for each of the ten Boost keys. Only this set has an
        /// Active NFC getter, matching the single Add for that key.
        /// </summary>
        public INTAG5EditConfigurationModel NTAG5BoostTagConfigurationModel { get { return m_Ntagi2cModels["Boost TAG Configuration Settings"] as INTAG5EditConfigurationModel; } }
        public INTAG5EditConfigurationModel NTAG5BoostStatusRegisterModel { get { return m_Ntagi2cModels["Boost Status Register Settings"] as INTAG5EditConfigurationModel; } }
        public INTAG5EditConfigurationModel NTAG5BoostPulstWidthModulationModel { get { return m_Ntagi2cModels["Boost Pulse Width Modulation & Configuration Settings"] as INTAG5EditConfigurationModel; } }
        public INTAG5EditConfigurationModel NTAG5BoostPulseWidthModuleationDutyCycleModel { get { return m_Ntagi2cModels["Boost Pulse Width Modulation Duty Cycle Settings"] as INTAG5EditConfigurationModel; } }
        public INTAG5EditConfigurationModel NTAG5BoostEventDetectionModel { get { return m_Ntagi2cModels["Boost Event Detection Pin Configuration Settings"] as INTAG5EditConfigurationModel; } }
        public INTAG5EditConfigurationModel NTAG5BoostResetClearModel { get { return m_Ntagi2cModels["Boost Reset & Clear Event Detection Register Settings"] as INTAG5EditConfigurationModel; } }
        public INTAG5EditConfigurationModel NTAG5BoostEnergyHarvestModel { get { return m_Ntagi2cModels["Boost Energy Harvesting Settings"] as INTAG5EditConfigurationModel; } }
        public INTAG5EditConfigurationModel NTAG5BoostSynchAndWDTModel { get { return m_Ntagi2cModels["Boost Synch Data & WDT Register Settings"] as INTAG5EditConfigurationModel; } }
        public INTAG5EditConfigurationModel NTAG5BoostI2CSlaveAndMasterModel { get { return m_Ntagi2cModels["Boost I2C Slave and Master Register Settings"] as INTAG5EditConfigurationModel; } }
        public INTAG5EditConfigurationModel NTAG5BoostActiveNFCConfigurationModel { get { return m_Ntagi2cModels["Boost Active NFC Configuration Settings"] as INTAG5EditConfigurationModel; } }
    }
}
