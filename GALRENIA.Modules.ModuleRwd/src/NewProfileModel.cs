/*
 * Holds two flags for a new-profile screen on top of BaseModel, which is given the key
 * "NewProfile" and the container. Each setter stores its flag and then calls Notify with the
 * property name, on every assignment, even when the value is unchanged. Execute, Serialize and
 * Deserialize have empty bodies, so neither flag is written or read back by this class.
 */
using System.IO;
using System.Runtime.Serialization;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.Menu;

namespace GALRENIA.Modules.ModuleRwd
{
    public class NewProfileModel : BaseModel, INewProfileModel
    {
        private readonly IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;
        bool m_readerOpen;
        bool m_downloadMifareKeys;

        public NewProfileModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base("NewProfile", container)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
        }

        public bool ReaderOpen
        {
            get
            {
                // The getter returns the negation of the stored field: setting true reads back
                // false, and the initial default false reads as true.
                return !m_readerOpen;
            }
            set
            {
                m_readerOpen = value;
                Notify("ReaderOpen");
            }
        }

        public bool DownloadMifareKeys
        {
            get
            {
                return m_downloadMifareKeys;
            }
            set
            {
                m_downloadMifareKeys = value;
                Notify("DownloadMifareKeys");
            }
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
