/*
 * A model for the NDEF message read/write page, registered under the title "ICODE NDEF Message
 * R/W". Its constructor resolves the provider registered as "ICodeProvider" and builds 256 block
 * rows. It preselects the first row, sets the default memory size and use case, and starts with an
 * empty message payload collection.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Media;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ModuleICode;
using GALRENIA.Modules.PageManager.Core;
namespace GALRENIA.Modules.ModuleICode
{
    public class ICodeMessageModel : BaseModel, IICodeMessageModel
    {
        private readonly IProvider m_provider;
        private readonly IUnityContainer m_container;
        private ObservableCollection<CardData> m_NdefData;
        private System.Collections.IList m_SelectedNdefData;
        private ObservableCollection<NdefMessageTemplate> m_MsgPayload;

        #region Data

        public MemorySize m_MemorySize;
        public UseCase m_UseCase;

        #endregion
        public ICodeMessageModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base("ICODE NDEF Message R/W", container)
        {
            m_container = container;
            // This is a named resolve, so the container must hold an IProvider registered under
            // exactly this name, or Unity throws while the model is being built.
            m_provider = container.Resolve<IProvider>("ICodeProvider");
            m_NdefData = new ObservableCollection<CardData>();
            for(int i = 0; i < 256; i++)
            {
                // The row label is the block index in two upper-case hex digits, so 10 becomes
                // "0A" and 255 becomes "FF".
                var blockNumber = string.Format("{0:X2}",i);
                // Each row starts with the data text "00000000", a transparent brush and a false
                // flag.
                m_NdefData.Add(new CardData(blockNumber, "00000000", Brushes.Transparent, false));
            }            
            // First() cannot fail here because the loop has just added 256 rows. The selection
            // therefore starts as the single row labelled "00".
            m_SelectedNdefData = new List<CardData>() { m_NdefData.First() };
            m_MemorySize = MemorySize.MS5;
            m_UseCase = UseCase.UC6;
            m_MsgPayload = new ObservableCollection<NdefMessageTemplate>();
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
