/*
 * View model that asks the SAM provider for version data and formats it as readable text. The view
 * binds to the command, which can run only while the provider says a SAM AV1/AV2 command may run.
 * Running the command queues work on the dispatcher, sends the version request and decodes the
 * returned byte array into hardware, software and manufacturer sections. On success it stores the
 * text in VersionInfo and pushes the SAM UID into the change-key-entry model's list.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using System.Windows;
using ActionService;
using Microsoft.Practices.Unity;
using System.Windows.Input;
using System.Threading;
using System.Windows.Threading;
using System.Text;
using GALRENIA.Resources;


namespace GALRENIA.Modules.ModuleSam
{
  public class GeneralModel : BaseModel, IGeneralModel
  {

    #region Constructor
    /// <summary>
    /// The string "GetVersion" is passed to the base model, and the provider is looked up under the
    /// named registration "SAMProvider", so that name must be registered in the container before
    /// construction.
    /// </summary>
    public GeneralModel(IUnityContainer container) : base("GetVersion", container)
    {
      // save container for later use
      m_container = container;

      // resolve the necessary services
      m_provider = m_container.Resolve<IProvider>("SAMProvider");
    }
    #endregion


    #region Properties
    public string VersionInfo
    {
      get { return m_VersionInfo; }
      set
      {
        m_VersionInfo = value;
        // Notify is called on every set, even when the new text equals the old one.
        Notify("VersionInfo");
      }
    }
    #endregion



    #region Commands

    public ICommand Cmd_SAM_GetVersionCommand
    {
      get
      {
        // The command is created on the first get and the same instance is returned afterwards.
        return m_Cmd_SAM_GetVersionCommand ??
               (m_Cmd_SAM_GetVersionCommand = new RelayCommand(ExecuteCmd_SAM_GetVersionCommand, CanExecuteCommand));
      }
    }
    #endregion

    #region Interface
    public override void Execute()
    {
    }
    public override void Deserialize(Stream stream, IFormatter formatter)
    {
    }
    public override void Serialize(Stream stream, IFormatter formatter)
    {
    }
    #endregion

    #region Private Methods
    private bool CanExecuteCommand(object arg)
    {
      // Both enabling the command and running it depend on the shared provider.
      return m_provider.CanExecuteSamAV1AV2Command();
    }

    private void ExecuteCmd_SAM_GetVersionCommand(object arg)
    {
      // BeginInvoke only queues the delegate on this object's dispatcher, so the command returns
      // at once and the provider call runs later on the dispatcher thread.
      this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart
        (() =>
        {

          SamData data = new SamData();

          SamData result = m_provider.ExecuteSamCommand("SAM_GetVersion", data);

          // A null result or a nonzero Status leaves VersionInfo and the UID list unchanged, with
          // no message.
          if (result != null)
          {
            if (result.Status == 0)
            {

              // At least 30 bytes are read (indices 0 to 29). A shorter array throws inside the
              // queued delegate.
              byte[] versions = (byte[])result.ArgumentMap["VersionInfo"][0];

              var sb = new System.Text.StringBuilder();

              sb.AppendFormat("Hardware version\n");
              // Bytes 0 to 6 describe the hardware and bytes 7 to 13 the software, in the same
              // field order.
              sb.AppendFormat("  Vendor ID       {0}\n", HexStringConverter.ByteToString(versions[0]));
              sb.AppendFormat("  Type            {0}\n", HexStringConverter.ByteToString(versions[1]));
              sb.AppendFormat("  Subtype         {0}\n", HexStringConverter.ByteToString(versions[2]));
              sb.AppendFormat("  Major version   {0}\n", HexStringConverter.ByteToString(versions[3]));
              sb.AppendFormat("  Minor version   {0}\n", HexStringConverter.ByteToString(versions[4]));
              sb.AppendFormat("  Storage size    {0}\n", HexStringConverter.ByteToString(versions[5]));
              sb.AppendFormat("  Protocol type   {0}\n\n", HexStringConverter.ByteToString(versions[6]));

              sb.AppendFormat("Software version\n");
              sb.AppendFormat("  Vendor ID       {0}\n", HexStringConverter.ByteToString(versions[7]));
              sb.AppendFormat("  Type            {0}\n", HexStringConverter.ByteToString(versions[8]));
              sb.AppendFormat("  Subtype         {0}\n", HexStringConverter.ByteToString(versions[9]));
              sb.AppendFormat("  Major version   {0}\n", HexStringConverter.ByteToString(versions[10]));
              sb.AppendFormat("  Minor version   {0}\n", HexStringConverter.ByteToString(versions[11]));
              sb.AppendFormat("  Storage size    {0}\n", HexStringConverter.ByteToString(versions[12]));
              sb.AppendFormat("  Protocol type   {0}\n\n", HexStringConverter.ByteToString(versions[13]));

              sb.AppendFormat("Manufacturer data\n");
              // Bytes 14 to 20 form the 7-byte UID. The same array is reused below for the entry
              // model.
              byte[] uid = new byte[] { versions[14], versions[15], versions[16], versions[17], versions[18], versions[19], versions[20] };
              sb.AppendFormat("  UID             {0} \n", HexStringConverter.ByteArrayToString(uid));
              byte[] batchNo = new byte[] { versions[21], versions[22], versions[23], versions[24], versions[25] };
              // Bytes 21 to 25 are printed with MaskType.eDecimal, and so are the day, month and
              // year bytes below. The other fields use the default mask.
              sb.AppendFormat("  Batch no.       {0}\n", HexStringConverter.ByteArrayToString(batchNo, MaskType.eDecimal));
              sb.AppendFormat("  Day             {0}\n", HexStringConverter.ByteToString(versions[26], MaskType.eDecimal));
              sb.AppendFormat("  Month           {0}\n", HexStringConverter.ByteToString(versions[27], MaskType.eDecimal));
              sb.AppendFormat("  Year            {0}\n", HexStringConverter.ByteToString(versions[28], MaskType.eDecimal));
              sb.AppendFormat("  Crypto settings {0}\n", HexStringConverter.ByteToString(versions[29]));

              // Byte 30 is optional. A 31-byte reply adds the AV Mode line, while a 30-byte reply
              // stops after the crypto settings.
              if (versions.Length > 30)
              {
                sb.AppendFormat("  AV Mode         {0}\n", HexStringConverter.ByteToString(versions[30]));
              }

              VersionInfo = sb.ToString();

              // Add SAM UID to the (eventually) current UID list in change entry view
              IChangeKeyEntryModel entryModel = m_container.Resolve<IChangeKeyEntryModel>();
              // Each successful run appends the UID without checking for an existing entry, then
              // selects the item just added with Last.
              entryModel.SamUidList.Add(HexStringConverter.ByteArrayToString(uid));
              entryModel.SelectedSamUid = entryModel.SamUidList.Last();
            }
          }
        }
      ));
    }

    #endregion

    #region Members
    private readonly IProvider m_provider;
    private readonly IUnityContainer m_container;
    private RelayCommand m_Cmd_SAM_GetVersionCommand;
    private string m_VersionInfo;
    #endregion
  }
}
