/*
 * Reads the version data returned by the provider's "DESLightGetVersion" command and shows it as a
 * fixed table of label/value rows that a view can bind to. The constructor builds the rows in a
 * set order, and the command's execute handler later writes hex strings into those rows by fixed
 * index. The handler asks the provider to run the command, cuts the returned byte array into
 * fields and stores each field in a row's Value1. Each length check fills a further block of rows,
 * so a shorter response leaves the later rows as they were. Nothing is done by Execute or by the
 * serialization overrides.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Practices.Composite;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;
using ActionService;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// State lives only in the row collection and a command that is created on first use; the empty
    /// serialization overrides mean nothing is saved or restored.
    /// </summary>
    public class DESLightGetVersionModel : BaseModel, IDESLightGetVersionModel
    {
        #region | Constructor |

        /// <summary>
        /// The provider is looked up in the container by the registration name "Provider", so that
        /// name must be registered before this model is built.
        /// </summary>
        public DESLightGetVersionModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base(" GetVersion  ", container)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            m_provider = m_container.Resolve<IProvider>("Provider");
            m_GetVerData = new ObservableCollection<DESFirePICCData>();

            // Row order is a contract: index 0 and 9 are section headers, 8 and 17 are blank
            // spacers, 1–7 hold hardware fields, 10–16 software fields and 18–23 production data.
            // The execute handler writes by these indices, so inserting or moving a row puts every
            // later value under the wrong label.
            m_GetVerData.Add(new DESFirePICCData("Hardware Information", ""));
            m_GetVerData.Add(new DESFirePICCData("Vendor ID", ""));
            m_GetVerData.Add(new DESFirePICCData("Type", ""));
            m_GetVerData.Add(new DESFirePICCData("Sub-Type", ""));
            m_GetVerData.Add(new DESFirePICCData("Major Version", ""));
            m_GetVerData.Add(new DESFirePICCData("Minor Version", ""));
            m_GetVerData.Add(new DESFirePICCData("Storage Size", ""));
            m_GetVerData.Add(new DESFirePICCData("Communication Protocol Type", ""));
            m_GetVerData.Add(new DESFirePICCData("", ""));
            m_GetVerData.Add(new DESFirePICCData("Software Information", ""));
            m_GetVerData.Add(new DESFirePICCData("Vendor ID", ""));
            m_GetVerData.Add(new DESFirePICCData("Type", ""));
            m_GetVerData.Add(new DESFirePICCData("Sub-Type", ""));
            m_GetVerData.Add(new DESFirePICCData("Major Version", ""));
            m_GetVerData.Add(new DESFirePICCData("Minor Version", ""));
            m_GetVerData.Add(new DESFirePICCData("Storage Size", ""));
            m_GetVerData.Add(new DESFirePICCData("Communication Protocol Type", ""));
            m_GetVerData.Add(new DESFirePICCData("", ""));
            m_GetVerData.Add(new DESFirePICCData("Unique Serial Number", ""));
            m_GetVerData.Add(new DESFirePICCData("Production Batch Number", ""));
            m_GetVerData.Add(new DESFirePICCData("Fab Key", ""));
            m_GetVerData.Add(new DESFirePICCData("Calendar Week of Production", ""));
            m_GetVerData.Add(new DESFirePICCData("Year of Production", ""));
            m_GetVerData.Add(new DESFirePICCData("Fab Key ID", ""));
        }

        #endregion | Constructor |

        #region | Methods |

        /// <summary>
        /// The command is enabled only when the provider reports that a DESFire Light command can
        /// run.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteDESFireLightCommand();
        }

        /// <summary>
        /// The work is queued with BeginInvoke, so this handler returns before the card is read,
        /// and the rows are updated later on the dispatcher's thread.
        /// </summary>
        private void ExecuteGetVersionCommand(object arg)
        {
            //To run the function GetVersion when the Get Version button is clicked. The information received is stored in the observablecollection GetVerData
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
{
            // The command takes no input arguments, so an empty DesData is sent.
            DesData DESInput = new DesData();
            DesData DESOutput = m_provider.ExecuteDESFireCommand("DESLightGetVersion", DESInput);
            // Only status 0x00 counts as success; any other status leaves every row with its
            // previous value. The data is the first entry stored under "VersionInfo".
            if (DESOutput.Status == 0x00 && DESOutput.ArgumentMap["VersionInfo"][0] != null)
            {
                /*00 xx 00 01 01 01 yy 53 */
                byte[] res_str = (byte[])((byte[])DESOutput.ArgumentMap["VersionInfo"].ElementAtOrDefault(0)).Clone();
                // The clone gives this handler its own copy of the bytes to parse.
                if (res_str != null)
                {
                    // The byte layout, as parsed below, is: bytes 0–6 hardware, 7–13 software,
                    // 14–20 serial number, 21–24 batch, 25 fab key, 26 week, 27 year and 28 fab
                    // key ID.
                    int lengthofarray = res_str.GetLength(0);
                                      
                    // This block fills hardware rows 1–7 from bytes 0–6. It also fills software
                    // vendor row 10 from byte 7, because the software fields start one byte before
                    // the next length check.
                    if (lengthofarray > 0)
                    {
                        // Vendor ID
                        byte[] resultbyte1 = new byte[1] { res_str[0]};
                        // Each byte is wrapped in a one-byte array because the converter takes an
                        // array; MaskType.Hex selects hex output.
                        GetVerData[1].Value1 = HexStringConverter.ByteArrayToString2(resultbyte1, MaskType.Hex);
                        

                        // Type
                        byte[] resultbyte2 = new byte[1] { res_str[1]};
                        GetVerData[2].Value1 = HexStringConverter.ByteArrayToString2(resultbyte2, MaskType.Hex);
                       

                        // Sub-Type
                        byte[] resultbyte3 = new byte[1] { res_str[2]};
                        GetVerData[3].Value1 = HexStringConverter.ByteArrayToString2(resultbyte3, MaskType.Hex);
                        

                        // Major-Version
                        byte[] resultbyte4 = new byte[1] { res_str[3]};
                        GetVerData[4].Value1 = HexStringConverter.ByteArrayToString2(resultbyte4, MaskType.Hex);
                        

                        // Minor-Version
                        byte[] resultbyte5 = new byte[1] { res_str[4]};
                        GetVerData[5].Value1 = HexStringConverter.ByteArrayToString2(resultbyte5, MaskType.Hex);
                        

                        // Storage Size
                        byte[] resultbyte6 = new byte[1] { res_str [5]};
                        GetVerData[6].Value1 = HexStringConverter.ByteArrayToString2(resultbyte6, MaskType.Hex);
                       
           
                        // Communication Protocol
                        byte[] resultbyte7 = new byte[1] { res_str[6]};
                        GetVerData[7].Value1 = HexStringConverter.ByteArrayToString2(resultbyte7, MaskType.Hex);

                        // Software Vendor ID
                        byte[] resultbyte10 = new byte[1] { res_str[7]};
                        GetVerData[10].Value1 = HexStringConverter.ByteArrayToString2(resultbyte10, MaskType.Hex);
                    }
                    // More than 8 bytes fills the rest of the software section: bytes 8–13 go to
                    // rows 11–16.
                    if (lengthofarray > 8)
                    {
                        // Type
                        byte[] resultbyte1 = new byte[1] { res_str [8]};
                        GetVerData[11].Value1 = HexStringConverter.ByteArrayToString2(resultbyte1, MaskType.Hex);


                        // Sub-Type
                        byte[] resultbyte2 = new byte[1] { res_str[9]};
                        GetVerData[12].Value1 = HexStringConverter.ByteArrayToString2(resultbyte2, MaskType.Hex);


                        // Major-Version
                        byte[] resultbyte3 = new byte[1] { res_str [10]};
                        GetVerData[13].Value1 = HexStringConverter.ByteArrayToString2(resultbyte3, MaskType.Hex);


                        // Minor-Version
                        byte[] resultbyte4 = new byte[1] { res_str [11]};
                        GetVerData[14].Value1 = HexStringConverter.ByteArrayToString2(resultbyte4, MaskType.Hex);


                        // Storage Size
                        byte[] resultbyte5 = new byte[1] { res_str [12]};
                        GetVerData[15].Value1 = HexStringConverter.ByteArrayToString2(resultbyte5, MaskType.Hex);


                        // Communication Protocol
                        byte[] resultbyte6 = new byte[1] { res_str [13]};
                        GetVerData[16].Value1 = HexStringConverter.ByteArrayToString2(resultbyte6, MaskType.Hex);
                       
                    }


                    // More than 14 bytes: the seven bytes 14–20 are converted together into one
                    // hex string for the serial number row 18.
                    if (lengthofarray > 14)
                    {
                        //UID
                        byte[] resultbyte11 = new byte[7] { res_str[14], res_str [15],   res_str [16], res_str [17], res_str [18], res_str [19], res_str [20]};
                        string result11 = HexStringConverter.ByteArrayToString2(resultbyte11, MaskType.Hex);
                               
                        GetVerData[18].Value1 = result11;                       
                        
                    }
                    // More than 21 bytes: the four batch bytes 21–24 go to row 19, fab key byte 25
                    // to row 20, week byte 26 to row 21 and year byte 27 to row 22.
                    if (lengthofarray > 21)
                    {
                        // Batch No
                        byte[] resultbyte12 = new byte[4] { res_str[21], res_str[22],res_str[23], res_str[24] };
                        string result12 = HexStringConverter.ByteArrayToString2(resultbyte12, MaskType.Hex);                 
                        GetVerData[19].Value1 = result12;
                        
                        // Fab Key
                        byte[] resultbyte13 = new byte[1] { res_str[25] };
                        string result13 = HexStringConverter.ByteArrayToString2(resultbyte13, MaskType.Hex);                      
                        GetVerData[20].Value1 = result13;
                        
                        // Batch Calendar Week
                        byte[] resultbyte14 = new byte[1] { res_str[26] };
                        string result14 = HexStringConverter.ByteArrayToString2(resultbyte14, MaskType.Hex);
                        // A one-character result gets a leading zero, so the value always shows
                        // two characters; for example "7" becomes "07". The year and fab key ID
                        // below follow the same rule.
                        if (result14.Length == 1)
                            result14 = "0" + result14;
                        GetVerData[21].Value1 = result14;
                        
                        // Batch Year
                        byte[] resultbyte15 = new byte[1] { res_str[27] };
                        string result15 = HexStringConverter.ByteArrayToString2(resultbyte15, MaskType.Hex);
                        if (result15.Length == 1)
                            result15 = "0" + result15;
                        GetVerData[22].Value1 = result15;
                        

                    }

                    // Only an exact length of 29 fills row 23 from byte 28. For example, a 28-byte
                    // response fills rows up to 22 and leaves row 23 with its earlier value.
                    if (lengthofarray == 29)
                    {
                       // Production fablot Key_ID
                        byte[] resultbyte16 = new byte[1] { res_str[28] };
                        string result16 = HexStringConverter.ByteArrayToString2(resultbyte16, MaskType.Hex);
                        if (result16.Length == 1)
                            result16 = "0" + result16;
                        GetVerData[23].Value1 = result16;
                    }
                }
            }
        }));
        }

        #region | Overrides |

        /// <summary>
        /// Left empty; reading the card is driven only by the command.
        /// </summary>
        public override void Execute()
        {
        }

        /// <summary>
        /// Writes nothing to the stream; Deserialize likewise reads nothing.
        /// </summary>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
        }

        public override void Deserialize(Stream stream, IFormatter formatter)
        {
        }

        #endregion | Overrides |

        #endregion | Methods |

        #region  | Data |

        //Add the getversion data to this Observable collection
        public ObservableCollection<DESFirePICCData> GetVerData
        {
            get
            {
                return m_GetVerData;
            }

            set
            {
                // Replacing the collection raises a "GetVerData" change so bindings pick up the
                // new instance. The execute handler writes by index into whatever collection is
                // current, so any replacement needs at least 24 rows in the same order.
                m_GetVerData = value;
                this.Notify("GetVerData");
            }
        }

        private ObservableCollection<DESFirePICCData> m_GetVerData;

        public ICommand Cmd_DESLightGetVersionCommand
        {
            // The RelayCommand is created on first access and then reused, so every binding shares
            // one instance.
            get { return m_Cmd_GetVersionCommand ?? (m_Cmd_GetVersionCommand = new RelayCommand(ExecuteGetVersionCommand, CanExecuteCommand)); }
        }

        #endregion | Data |

        #region  | Members |

        private IUnityContainer m_container;
        /// <summary>
        /// The provider does both the enable check and the card command.
        /// </summary>
        private IProvider m_provider;
        private readonly IEventAggregator m_eventAggregator;
        private RelayCommand m_Cmd_GetVersionCommand;

        #endregion | Members |
    }
}
