using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// The EV2 "Get File [IDs, Settings], Delete File" page: the EV1 page's model, sending the EV2
    /// commands (EV2GetFileIDs, EV2GetISOFileIDs, EV2GetFileSettings, EV2DeleteFile).
    /// </summary>
    public class GetDeleteFileModel : FileIDModel, IGetDeleteFileModel
    {
        private bool? m_IsSecAppIdChecked = false;

        public GetDeleteFileModel(IUnityContainer container)
            : base(container, "EV2")
        {
        }

        /// <summary>
        /// The file belongs to the second application an EV2 selection named.
        /// </summary>
        public bool? IsSecAppIdChecked
        {
            get { return m_IsSecAppIdChecked; }
            set
            {
                m_IsSecAppIdChecked = value;
                Notify("IsSecAppIdChecked");
            }
        }

        List<string> IGetDeleteFileModel.GetFileSettingsFileIDList
        {
            get { return GetFileSettingsFileIDList.ToList(); }
            set { GetFileSettingsFileIDList = new ObservableCollection<string>(value); }
        }
    }
}
