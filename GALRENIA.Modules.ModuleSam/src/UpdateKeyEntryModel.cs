using System.IO;
using System.Runtime.Serialization;
using System.Windows.Input;
using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleSam
{
    /// <summary>
    /// View model of the UpdateKeyEntry document. The PKI key management model holds the key
    /// entries' frame and settings and runs the update; this model hands on its command.
    /// </summary>
    public class UpdateKeyEntryModel : BaseModel, IUpdateKeyEntryModel
    {
        private readonly IUnityContainer m_container;

        public UpdateKeyEntryModel(IUnityContainer container)
            : base(enSamCommands.UpdateKeyEntry.ToString(), container)
        {
            m_container = container;
        }

        public ICommand Cmd_PKI_UpdateKeyEntriesCommand
        {
            get { return m_container.Resolve<IKeyManagementModel>().Cmd_PKI_UpdateKeyEntriesCommand; }
        }

        public override void Execute()
        {
        }

        public override void Serialize(Stream stream, IFormatter formatter)
        {
        }

        public override void Deserialize(Stream stream, IFormatter formatter)
        {
        }
    }
}
