/*
 * View model for a SAM MIFARE authentication screen: the constructor fills option lists and
 * defaults, and bound properties hold the user's choices. The two SAM commands convert those
 * choices to bytes when their queued delegate runs, pack them as named arguments, and pass them to
 * the resolved provider under a command name. Serialize and Deserialize save and restore twelve of
 * the selections, and both must keep the same order. The radio button command switches the KeyA
 * and KeyB flags, which then choose the key type byte sent in Part1.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using ActionService;
using Microsoft.Practices.Unity;
using static BraviNor.Hal.SamAV2;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleSam
{
    public class AuthenticateMifareModel : BaseModel, IAuthenticateMifareModel
    {
        /// <summary>
        /// Provider that gates and runs the SAM commands; it is resolved once in the constructor
        /// and shared by both command handlers.
        /// </summary>
        private readonly IProvider m_provider;
        private readonly IUnityContainer m_container;

        public AuthenticateMifareModel( IUnityContainer container )
            : base( "AuthenticateMIFARE", container )
        {
            m_container = container;
            // Resolution is by the registration name "SAMProvider", so the container must hold an
            // IProvider under that exact name before this model is built.
            m_provider = container.Resolve<IProvider>( "SAMProvider" );

            //BlockNo Initialization
            BlockNoMask = MaskType.Hex;
            m_BlockNoList = new ObservableCollection<string>();
            // The loop counter is an int, not a byte, because a byte counter would always satisfy
            // i <= 0xFF, wrap to 0 and never end; this yields 256 entries, one per byte value.
            for ( int i = 0; i <= 0xFF; ++i )
            {
                m_BlockNoList.Add( HexStringConverter.ByteToString( (byte) i, MaskType.Hex ) );
            }
            m_SelectedBlockNo = m_BlockNoList.First();

            MifareUidMask = MaskType.Hex;
            // The UID list starts with a single default entry; more entries come only from
            // Deserialize or from replacing the list.
            m_MifareUIDList = new ObservableCollection<string> { "0x00000000" };
            m_SelectedMifareUID = m_MifareUIDList.First();

            //DivBlockNo Initialization
            DivBlockNoMask = MaskType.Hex;
            m_DivBlockList = new ObservableCollection<string>();
            for ( int i = 0; i <= 0xFF; ++i )
            {
                m_DivBlockList.Add( HexStringConverter.ByteToString( (byte) i, MaskType.Hex ) );
            }
            m_SelectedDivBlock = m_DivBlockList.First();

            RBMask = MaskType.Hex;
            m_RBList = new ObservableCollection<string> { "0x0000000000" };
            m_SelectedRB = m_RBList.First();

            TokenBAMask = MaskType.Hex;
            // The ObservableCollection constructor copies the items, so the token list starts with
            // the same default entry as the RB list but later changes to one list do not reach the
            // other.
            m_TokenBAList = new ObservableCollection<string>( m_RBList );
            SelectedTokeBA = m_TokenBAList.First();

            m_KeyNumbers = new Dictionary<string, byte>();
            // A byte counter works here because the limit is 0x7F; it stops when i reaches 0x80,
            // giving 128 keys. Each key text is the value in two-digit hex, for example 10 becomes
            // "0x0A".
            for ( byte i = 0; i <= 0x7F; ++i )
            {
                m_KeyNumbers.Add( String.Format( "0x{0:X2}", i ), i );
            }
            // Dictionary order follows insertion here, so First() selects key number 0x00.
            m_SelectedKeyNumber = m_KeyNumbers.First();

            // Same text-to-byte scheme as the key numbers, but over all 256 values, so an int
            // counter is used for the reason given above.
            m_KeyVersions = new Dictionary<string, byte>();
            for ( int i = 0; i <= 0xFF; ++i )
            {
                m_KeyVersions.Add( String.Format( "0x{0:X2}", i ), (byte) i );
            }
            m_SelectedKeyVersion = m_KeyVersions.First();
        }

        #region attributes

        private ObservableCollection<string> m_BlockNoList;

        public ObservableCollection<string> BlockNoList
        {
            get { return m_BlockNoList; }
            set
            {
                m_BlockNoList = value;
                Notify( "BlockNoList" );
            }
        }

        private string m_SelectedBlockNo;

        public string SelectedBlockNo
        {
            get { return m_SelectedBlockNo; }
            set
            {
                m_SelectedBlockNo = value;
                Notify( "SelectedBlockNo" );
            }
        }

        private readonly Dictionary<string, byte> m_KeyNumbers;

        public Dictionary<string, byte> KeyNumbers
        {
            get { return m_KeyNumbers; }
        }

        private KeyValuePair<string, byte> m_SelectedKeyNumber;

        public KeyValuePair<string, byte> SelectedKeyNumber
        {
            get { return m_SelectedKeyNumber; }
            set
            {
                m_SelectedKeyNumber = value;
                Notify( "SelectedKeyNumber" );
            }
        }

        private readonly Dictionary<string, byte> m_KeyVersions;

        public Dictionary<string, byte> KeyVersions
        {
            get { return m_KeyVersions; }
        }

        private KeyValuePair<string, byte> m_SelectedKeyVersion;

        public KeyValuePair<string, byte> SelectedKeyVersion
        {
            get { return m_SelectedKeyVersion; }
            set
            {
                m_SelectedKeyVersion = value;
                Notify( "SelectedKeyVersion" );
            }
        }

        /// <summary>
        /// KeyA and KeyB start as true and false, which makes Part1 send key type 0x0A until the
        /// selection changes.
        /// </summary>
        private Nullable<bool> m_KeyA = true;

        public Nullable<bool> KeyA
        {
            get { return m_KeyA; }
            set
            {
                m_KeyA = value;
                Notify( "KeyA" );
            }
        }

        private Nullable<bool> m_KeyB = false;

        public Nullable<bool> KeyB
        {
            get { return m_KeyB; }
            set
            {
                m_KeyB = value;
                Notify( "KeyB" );
            }
        }

        private ObservableCollection<string> m_MifareUIDList;

        public ObservableCollection<string> MifareUIDList
        {
            get { return m_MifareUIDList; }
            set
            {
                m_MifareUIDList = value;
                Notify( "MifareUIDList" );
            }
        }

        private string m_SelectedMifareUID;

        public string SelectedMifareUID
        {
            get { return m_SelectedMifareUID; }
            set
            {
                m_SelectedMifareUID = value;
                Notify( "SelectedMifareUID" );
            }
        }

        private Nullable<bool> m_UseDivBlockNo = true;

        public Nullable<bool> UseDivBlockNo
        {
            get { return m_UseDivBlockNo; }
            set
            {
                m_UseDivBlockNo = value;
                Notify( "UseDivBlockNo" );
            }
        }

        private ObservableCollection<string> m_DivBlockList;

        public ObservableCollection<string> DivBlockList
        {
            get { return m_DivBlockList; }
            set
            {
                m_DivBlockList = value;
                Notify( "DivBlockList" );
            }
        }

        private string m_SelectedDivBlock;

        public string SelectedDivBlock
        {
            get { return m_SelectedDivBlock; }
            set
            {
                m_SelectedDivBlock = value;
                Notify( "SelectedDivBlock" );
            }
        }

        private ObservableCollection<string> m_RBList;

        public ObservableCollection<string> RBList
        {
            get { return m_RBList; }
            set
            {
                m_RBList = value;
                Notify( "RBList" );
            }
        }

        private string m_SelectedRB;

        public string SelectedRB
        {
            get { return m_SelectedRB; }
            set
            {
                m_SelectedRB = value;
                Notify( "SelectedRB" );
            }
        }

        private ObservableCollection<string> m_TokenBAList;

        public ObservableCollection<string> TokenBAList
        {
            get { return m_TokenBAList; }
            set
            {
                m_TokenBAList = value;
                Notify( "TokenBAList" );
            }
        }

        /// <summary>
        /// Backing field for SelectedTokeBA; it is sent as TokenAB by the Part2 command.
        /// </summary>
        private string m_TokeBA;

        public string SelectedTokeBA
        {
            get { return m_TokeBA; }
            set
            {
                m_TokeBA = value;
                Notify( "SelectedTokeBA" );
            }
        }

        /// <summary>
        /// The mask values tell HexStringConverter how to read each selected string; the
        /// constructor sets all of them to Hex.
        /// </summary>
        public MaskType MifareUidMask { get; set; }

        public MaskType BlockNoMask { get; set; }

        public MaskType DivBlockNoMask { get; set; }

        public MaskType RBMask { get; set; }

        public MaskType TokenBAMask { get; set; }

        #endregion attributes

        #region commands

        private RelayCommand m_Cmd_SAM_AuthenticateMifarePart1Command;

        public ICommand Cmd_SAM_AuthenticateMifarePart1Command
        {
            get
            {
                // The command is created on the first get and reused afterwards.
                return m_Cmd_SAM_AuthenticateMifarePart1Command ?? (m_Cmd_SAM_AuthenticateMifarePart1Command =
                                                                    new RelayCommand( ExecuteCmd_SAM_AuthenticateMifarePart1Command, CanExecuteCommand ));
            }
        }

        /// <summary>
        /// Both SAM commands share this predicate, so they are enabled and disabled together, as
        /// the provider decides.
        /// </summary>
        private bool CanExecuteCommand( object arg )
        {
            return m_provider.CanExecuteSamAV1AV2Command();
        }

        private void ExecuteCmd_SAM_AuthenticateMifarePart1Command( object arg )
        {
            // The work is queued with BeginInvoke, so the handler returns at once and the
            // selections are read when the delegate runs, not when the command was invoked.
            Dispatcher.BeginInvoke( System.Windows.Threading.DispatcherPriority.Normal, (ThreadStart) delegate
            {
                var option = new AuthenticateMifare_Option();
                // A null UseDivBlockNo is treated as false.
                option.useKeyDiversification = UseDivBlockNo ?? false;
                byte[] uid = HexStringConverter.StringToByteArray( SelectedMifareUID, MifareUidMask );
                byte keyNumber = SelectedKeyNumber.Value;
                byte keyVersion = SelectedKeyVersion.Value;
                // Only an explicit true selects 0x0A; false and null both give 0x0B, so KeyA =
                // null sends 0x0B.
                byte keyType = KeyA == true ? (byte) 0x0A : (byte) 0x0B;
                byte blockNumber = HexStringConverter.StringToByte( SelectedBlockNo, BlockNoMask );
                byte[] hostChallenge = HexStringConverter.StringToByteArray( SelectedRB, RBMask );

                // The diversification block number is always converted and sent, even when
                // useKeyDiversification is false.
                byte divBlockNo = HexStringConverter.StringToByte( SelectedDivBlock, DivBlockNoMask );

                var samData = new SamData();
                // Each argument is stored as a two-item list holding the value and its declared
                // type, under the name the provider receives. Add throws if a name repeats, but
                // each name appears once because a new SamData is built on every run.
                samData.ArgumentMap.Add( "Option", new List<object> { option, typeof( AuthenticateMifare_Option ) } );
                samData.ArgumentMap.Add( "Uid", new List<object> { uid, typeof( byte[] ) } );
                samData.ArgumentMap.Add( "KeyNoM", new List<object> { keyNumber, typeof( byte ) } );
                samData.ArgumentMap.Add( "KeyVM", new List<object> { keyVersion, typeof( byte ) } );
                samData.ArgumentMap.Add( "KeyType", new List<object> { keyType, typeof( byte ) } );
                samData.ArgumentMap.Add( "BlockNr", new List<object> { blockNumber, typeof( byte ) } );
                samData.ArgumentMap.Add( "RndB", new List<object> { hostChallenge, typeof( byte[] ) } );
                samData.ArgumentMap.Add( "DivBlockNr", new List<object> { divBlockNo, typeof( byte ) } );

                // Part1 receives all eight arguments in a single call, under the command name
                // "SAM_AuthenticateMifarePart1".
                m_provider.ExecuteSamCommand( "SAM_AuthenticateMifarePart1", samData );
            } );
        }

        private RelayCommand m_Cmd_SAM_AuthenticateMifarePart2Command;

        public ICommand Cmd_SAM_AuthenticateMifarePart2Command
        {
            get
            {
                return m_Cmd_SAM_AuthenticateMifarePart2Command ?? (m_Cmd_SAM_AuthenticateMifarePart2Command =
                                                                    new RelayCommand( ExecuteCmd_SAM_AuthenticateMifarePart2Command ,CanExecuteCommand));
            }
        }

        /// <summary>
        /// Sends only the token selected in SelectedTokeBA. Nothing here checks that Part1 ran
        /// first; the order of the two steps is left to the user and the provider.
        /// </summary>
        private void ExecuteCmd_SAM_AuthenticateMifarePart2Command( object arg )
        {
            Dispatcher.BeginInvoke( System.Windows.Threading.DispatcherPriority.Normal, (ThreadStart) delegate
            {
                byte[] tokenAb = HexStringConverter.StringToByteArray( SelectedTokeBA, TokenBAMask );

                var samData = new SamData();
                samData.ArgumentMap.Add( "TokenAB", new List<object> { tokenAb, typeof( byte[] ) } );

                m_provider.ExecuteSamCommand( "SAM_AuthenticateMifarePart2", samData );
            } );
        }

        private RelayCommand m_ChangeRadioButtonSelectionCommand;

        public ICommand ChangeRadioButtonSelectionCommand
        {
            get
            {
                // Built without a can-execute predicate, so unlike the SAM commands it stays
                // enabled whatever the provider reports.
                return m_ChangeRadioButtonSelectionCommand ?? (m_ChangeRadioButtonSelectionCommand =
                                                               new RelayCommand( ExecuteRadionButtonCommand ));
            }
        }

        private void ExecuteRadionButtonCommand( object arg )
        {
            Dispatcher.BeginInvoke( System.Windows.Threading.DispatcherPriority.Normal, (ThreadStart) delegate
            {
                // The command parameter is expected to be the text "KeyA" or "KeyB"; a non-string
                // parameter becomes null here.
                string mifareAccess = arg as string;

                // The two flags are always set as a pair, so exactly one of them is true after
                // this runs. Any other value, null included, falls to the default and selects
                // KeyA.
                switch ( mifareAccess )
                {
                    case "KeyA":
                        m_KeyA = true;
                        m_KeyB = false;
                        break;
                    case "KeyB":
                        m_KeyA = false;
                        m_KeyB = true;
                        break;
                    default:
                        m_KeyA = true;
                        m_KeyB = false;
                        break;
                }
            } );
        }

        #endregion commands

        public override void Execute()
        {
           
        }

        /// <summary>
        /// Reads values in the exact order Serialize writes them; each cast assumes the next object
        /// in the stream has that type. Values are assigned through the properties, so change
        /// notifications are raised. The block lists and UseDivBlockNo are not part of the stream
        /// and keep their current values.
        /// </summary>
        public override void Deserialize( Stream stream, IFormatter formatter )
        {
            try
            {
                // A stored key pair is restored as saved; it is not looked up again in the
                // KeyNumbers dictionary.
                SelectedKeyNumber = (KeyValuePair<string, byte>) formatter.Deserialize( stream );
                SelectedKeyVersion = (KeyValuePair<string, byte>) formatter.Deserialize( stream );
                SelectedBlockNo = (string) formatter.Deserialize( stream );
                KeyA = (Nullable<bool>) formatter.Deserialize( stream );
                KeyB = (Nullable<bool>) formatter.Deserialize( stream );
                // The UID list is restored before the selected UID, so the selection and its list
                // come from the same saved state.
                MifareUIDList = (ObservableCollection<string>) formatter.Deserialize( stream );
                SelectedMifareUID = (string) formatter.Deserialize( stream );
                SelectedDivBlock = (string) formatter.Deserialize( stream );
                RBList = (ObservableCollection<string>) formatter.Deserialize( stream );
                SelectedRB = (string) formatter.Deserialize( stream );
                TokenBAList = (ObservableCollection<string>) formatter.Deserialize( stream );
                SelectedTokeBA = (string) formatter.Deserialize( stream );
            }
            catch ( Exception )
            {
                throw;
            }
        }

        /// <summary>
        /// Writes twelve values in a fixed order; adding, removing or reordering one here requires
        /// the same change in Deserialize, or every later cast there reads the wrong object.
        /// </summary>
        public override void Serialize( Stream stream, IFormatter formatter )
        {
            try
            {
                formatter.Serialize( stream, SelectedKeyNumber );
                formatter.Serialize( stream, SelectedKeyVersion );
                formatter.Serialize( stream, SelectedBlockNo );
                formatter.Serialize( stream, KeyA );
                formatter.Serialize( stream, KeyB );
                formatter.Serialize( stream, MifareUIDList );
                formatter.Serialize( stream, SelectedMifareUID );
                formatter.Serialize( stream, SelectedDivBlock );
                formatter.Serialize( stream, RBList );
                formatter.Serialize( stream, SelectedRB );
                formatter.Serialize( stream, TokenBAList );
                formatter.Serialize( stream, SelectedTokeBA );
            }
            catch ( Exception )
            {
                throw;
            }
        }
    }
}
