using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// The EV1 "Change File Settings" page: the EV2 page's model, sending the EV1 command
    /// ("ChangeFileSettings").
    /// </summary>
    public class ChangeFileModel : ChangeFileSettingsModel, IChangeFileModel
    {
        public ChangeFileModel(IUnityContainer container)
            : base(container, "")
        {
        }
    }
}
