/*
 * Reads a tag's originality signature and verifies it, exposing the results as bindable properties
 * for a view. The read command asks the Ntagi2c provider for "NTAG413DNA Read Signature", keeps
 * the raw bytes in Signature and shows the first 56 bytes as three hex lines of 16, 16 and 24
 * bytes. The verify command gathers four things and sends them to "Verify Signature", then shows
 * PASS or FAIL: the UID selected in the ISO-layers provider, the stored Signature, the selected
 * public key and the curve name. Signature is the state the two commands share, so a successful
 * read must come before a verify does anything. Both commands are enabled only while the provider
 * reports it can execute.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using ActionService;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using GALRENIA.History;
using GALRENIA.Log;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleNtagi2c
{
  internal class NTAG413DNAOriginalityCheckModel : BaseModel, INTAG413DNAOriginalityCheckModel
  {
    readonly IProvider m_provider;
    readonly IUnityContainer m_container;
    readonly IEventAggregator m_eventAggregator;

    // History and Logging
    private bool IsEnableLogging;
    private bool IsEnableHistory;

    /// <summary>
    /// Public keys are held as hex strings; the selected one is turned into bytes only when a
    /// verify runs.
    /// </summary>
    private ObservableCollection<string> m_PublicKeyList;
    private string m_PublicKeySelectedValue;
    [NonSerialized]
    private Visibility m_SigStatusVis;

    private const string FAIL_MSG = "Result: FAIL";
    private const string PASS_MSG = "Result: PASS";

    private string m_VerifySigStatus = "";
    private string m_ReadSignatureData;
    /// <summary>
    /// Raw bytes from the last successful read; set to null by Clear after a failed read, which
    /// makes verify skip its provider call.
    /// </summary>
    private byte[] m_Signature;

    private RelayCommand m_Cmd_ReadSignatureCommand;
    private RelayCommand m_Cmd_VerifySignatureCommand;

    
    public NTAG413DNAOriginalityCheckModel(IUnityContainer container, IEventAggregator eventAggregator)
        : base("Read Signature", container)
    {
        m_container       = container;
        m_eventAggregator = eventAggregator;
        // Resolved once by its registration name and then shared by both commands and by
        // CanExecuteCommand.
        m_provider        = m_container.Resolve<IProvider>("Ntagi2cProvider");

        // PublicKey
        m_PublicKeyList = new ObservableCollection<string>();
        m_PublicKeyList.Add("04BB5D514F7050025C7D0F397310360EEC91EAF792E96FC7E0F496CB4E669D414F877B7B27901FE67C2E3B33CD39D1C797715189AC951C2ADD");
        // Starting with the only entry selected means verify has a key even if the user never
        // picks one.
        m_PublicKeySelectedValue = m_PublicKeyList.First();

        IsEnableLogging = SingletonLogger.Instance.EnableLoging;
        IsEnableHistory = SingletonHistory.Instance.EnableHistory;
    }

    public ICommand Cmd_ReadSignatureCommand
    {
        get
        {
            // Created lazily and cached, so every binding sees the same command instance.
            return m_Cmd_ReadSignatureCommand ??
                (m_Cmd_ReadSignatureCommand = new RelayCommand(ExecuteCmd_NTAG413DNAReadSignatureCommand, CanExecuteCommand));
        }
    }

    public ICommand Cmd_VerifySignatureCommand
    {
        get
        {
            return m_Cmd_VerifySignatureCommand ??
                (m_Cmd_VerifySignatureCommand = new RelayCommand(ExecuteCmd_NTAG413DNAVerifySignatureCommand, CanExecuteCommand));
        }
    }

    private readonly object m_eventLock = new object();
    private EventHandler<KeyStoreChangedEventArgs> m_KeyStoreChanged;
    [SuppressMessage("Sonar", "S1171:Sonar_BugHunting")]
    [SuppressMessage("Sonar", "S2372:Sonar_CodeQuality_Design", Justification = "have to do this for thread safety so method must be public.")]
    public event EventHandler<KeyStoreChangedEventArgs> KeyStoreChanged
    {
      add
      {
        lock (m_eventLock)
        {
          m_KeyStoreChanged += value;
        }
      }
      remove
      {
        lock (m_eventLock)
        {
          m_KeyStoreChanged -= value;
        }
      }
    }

    public ObservableCollection<string> PublicKeyList
    {
      get
      {
        return m_PublicKeyList;
      }
      set
      {
        m_PublicKeyList = value;
        Notify("PublicKey");
      }
    }

    public string PublicKeySelectedValue
    {
      get
      {
        return m_PublicKeySelectedValue;
      }
      set
      {
        m_PublicKeySelectedValue = value;
        Notify("PublicKeySelectedValue");
      }
    }

    public string VerifySigStatus
    {
      get
      {
        return m_VerifySigStatus;
      }
      set
      {
        m_VerifySigStatus = value;
        Notify("VerifySigStatus");
      }
    }

    public string ReadSignatureData
    {
      get
      {
        return m_ReadSignatureData;
      }
      set
      {
        m_ReadSignatureData = value;
        Notify("ReadSignatureData");
      }
    }

    public Visibility SigStatusVis
    {
      get
      {
        return m_SigStatusVis;
      }
      set
      {
        m_SigStatusVis = value;
        Notify("SigStatusVis");
      }
    }

    public byte[] Signature
    {
      get
      {
        return m_Signature;
      }
      set
      {
        m_Signature = value;
        Notify("Signature");
      }
    }

    private void ExecuteCmd_NTAG413DNAReadSignatureCommand(object arg)
    {
        // BeginInvoke queues the work on the dispatcher thread at Send priority and returns at
        // once, so the command finishes before the read does.
        this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new ThreadStart(() =>
        {
            Ntagi2cData arguments = new Ntagi2cData();
            Ntagi2cData result = m_provider.ExecuteNtagi2cCommand("NTAG413DNA Read Signature", arguments);

            // Status 0 is taken as success; a null "Data" entry is treated like a failure and
            // clears the previous result.
            if (result.Status == 0 && result.ArgumentMap["Data"][0] != null)
            {
                // Two separate clones are made: one is sliced here and one is kept in Signature,
                // so neither shares a buffer with the provider's result or with the other.
                byte[] m_readData = (byte[])(result.ArgumentMap["Data"][0] as byte[]).Clone();

                Signature = (byte[])(result.ArgumentMap["Data"][0] as byte[]).Clone();

                // Layout is bytes 0–15, 16–31 and 32–55; for a 56-byte response each array is
                // filled exactly, while a response shorter than 56 bytes makes Array.Copy throw.
                byte[] Nc = new byte[16];
                byte[] Nm = new byte[16];
                byte[] SIG = new byte[24];

                Array.Copy(m_readData, Nc, 16);  
                Array.Copy(m_readData, 16, Nm, 0, 16);
                Array.Copy(m_readData, 32, SIG, 0, 24);

                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(HexStringConverter.ByteArrayToString2(Nc, MaskType.NE) + "\n");
                sb.AppendFormat(HexStringConverter.ByteArrayToString2(Nm, MaskType.NE) + "\n");
                sb.AppendFormat(HexStringConverter.ByteArrayToString2(SIG, MaskType.NE));

                ReadSignatureData = sb.ToString();
            }
            else
            {
                // Clearing Signature as well as the text keeps a later verify from using bytes
                // from an earlier tag.
                Clear(); 
            }
        }));
    }

    private void ExecuteCmd_NTAG413DNAVerifySignatureCommand(object arg)
    {
        // Queued at Normal priority, so it runs after any Send-priority read already waiting on
        // the dispatcher.
        this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
        {
            Ntagi2cData arguments = new Ntagi2cData();

            byte[] m_UID = null;
            // Converted on each run, so a change of the selected key takes effect at the next
            // verify.
            byte[] publicKey = HexStringConverter.StringToByteArray(PublicKeySelectedValue, MaskType.NE);

            // Resolved on every run so the UID reflects the current selection in the ISO-layers
            // module.
            GALRENIA.Modules.ModuleISOlayers.IProvider m_ISOProvider = m_container.Resolve<GALRENIA.Modules.ModuleISOlayers.IProvider>("Provider");
            m_UID = m_ISOProvider.SelectedUid;

            // The "UID" entry is added in both branches, possibly with a null value, because the
            // check further down reads ArgumentMap["UID"] and would fail if the key were missing.
            if (m_UID == null)
            {
                arguments.ArgumentMap.Add("UID", new List<object> { null, typeof(byte[]) });
            }
            else
            {
                arguments.ArgumentMap.Add("UID", new List<object> { m_UID, typeof(byte[]) });
            }

            if (Signature == null)
            {
                arguments.ArgumentMap.Add("Signature", new List<object> { null, typeof(byte[]) });
            }
            else
            {
                arguments.ArgumentMap.Add("Signature", new List<object> { Signature, typeof(byte[]) });
            }

            arguments.ArgumentMap.Add("PublicKey", new List<object> { publicKey, typeof(byte[]) });
            arguments.ArgumentMap.Add("CurveName", new List<object> { "secp224r1", typeof(string) });

           
            // The provider is called only when a signature, a key and a UID are all present;
            // otherwise nothing happens and the previous verdict stays on screen.
            if (Signature != null && publicKey != null)
            {
                if (((byte[])arguments.ArgumentMap["UID"][0]) != null)
                {
                    Ntagi2cData result = m_provider.ExecuteNtagi2cCommand("Verify Signature", arguments);

                    if (result.ErrorMessage != null)
                    {
                        // Only this exact error text gets a dialog and ends the command; any
                        // other message goes on to the PASS/FAIL verdict below.
                        if (result.ErrorMessage.Equals("libeay32.dll not found"))
                        {
                            // CodeBase is a URI, so its directory name still carries a prefix;
                            // removing Constants.CODE_BASE_PREFIX_LENGTH characters leaves the
                            // folder path shown in the message.
                            string codeBaseDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);
                            string appDirectory = codeBaseDirectory.Remove(0, Constants.CODE_BASE_PREFIX_LENGTH);

                            string libraryPath = appDirectory + @"\libeay32.dll";
                            MessageBox.Show(libraryPath + " not found.\nPlease install it from http://slproweb.com/download/Win32OpenSSL_Light-1_0_1a.exe");
                            return;
                        }
                    }

                    // Any nonzero status gives FAIL, including results that carried an error
                    // message other than the missing-library one.
                    VerifySigStatus = result.Status == 0 ? PASS_MSG : FAIL_MSG;
                    // The status label becomes visible only once a verification has produced a
                    // verdict.
                    SigStatusVis = Visibility.Visible;
                }
            }
        }));
    }

    private void Clear()
    {
        ReadSignatureData = string.Empty;
        Signature = null;
    }

    public override void Execute()
    {
    }

    private bool CanExecuteCommand(object arg)
    {
        // Shared by both commands, so their enabled state depends only on whether the provider can
        // run a command.
        return m_provider.CanExecuteNtagi2cCommand();
    }

    public override void Serialize(Stream stream, IFormatter formatter)
    {
        try
        {
        }
        catch (Exception)
        {
            throw;
        }
    }

    public override void Deserialize(Stream stream, IFormatter formatter)
    {
        try
        {
        }
        catch (Exception)
        {
            throw;
        }
    }
  }
}
