using System.IO;
using System.Runtime.Serialization;
using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// The DataContext of the NTAG5 configuration settings pages (tag configuration, status
    /// register, PWM, event detection, energy harvesting, synch data and I2C registers). Each page
    /// name gets its own instance; the pages hold no state of their own yet.
    /// </summary>
    public class NTAG5EditConfigurationModel : BaseModel, INTAG5EditConfigurationModel
    {
        public NTAG5EditConfigurationModel(IUnityContainer container)
            : base(Ntagi2cCommandNames.NTAG5_TAG_Configuration_Page, container)
        {
        }

        #region IBaseModel implementations

        /// <summary>
        /// The pages do no work on Execute and keep nothing through Serialize and Deserialize.
        /// </summary>
        public override void Execute()
        {
        }

        public override void Serialize(Stream stream, IFormatter formatter)
        {
        }

        public override void Deserialize(Stream stream, IFormatter formatter)
        {
        }

        #endregion
    }
}
