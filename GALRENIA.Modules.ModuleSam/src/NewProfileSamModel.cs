/*
 * Model for the "NewProfile" command: it hands that name and the container to BaseModel, keeps the
 * container and event aggregator, and exposes a bindable ReaderOpen flag whose setter raises a
 * change notification. Execute, Serialize and Deserialize have empty bodies, so nothing is run,
 * written to a stream or read from it.
 */
using GALRENIA.Modules.Menu;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Composite.Events;
using System.Windows;
using System.IO;
using System.Runtime.Serialization;

namespace GALRENIA.Modules.ModuleSam
{
    public class NewProfileSamModel : BaseModel, INewProfileSamModel
    {
        readonly IUnityContainer m_container;
        readonly IEventAggregator m_eventAggregator;

        bool m_readerOpen;

        public NewProfileSamModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base("NewProfile", container)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
        }

        public bool ReaderOpen
        {
            get { return !m_readerOpen; }
            set
            {
                m_readerOpen = value;
                Notify("ReaderOpen");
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
