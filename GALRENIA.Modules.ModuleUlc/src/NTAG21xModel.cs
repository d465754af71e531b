using ActionService;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleUlc
{
    /// <summary>
    /// The NTAG 21x parent of this module's lock bytes and user configuration dialogs
    /// (WindowName.NTAG21xPage, UserConfigPath.NFC). An NTAG 21x answers the Ultralight EV1's
    /// commands, so each NTAG member does what its EV1 namesake does. No page of this module opens
    /// the dialogs for it (the NTAG page has its own dialogs in the NTAG module): it compiles and
    /// stays unrouted.
    /// </summary>
    public class NTAG21xModel : UltralightEV1Model
    {
        public NTAG21xModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base(container, eventAggregator)
        {
        }

        public byte m_NTAG_AUTH_DATA
        {
            get { return m_ULEV1_AUTH_DATA; }
            set { m_ULEV1_AUTH_DATA = value; }
        }

        public string m_NTAG_ProtVal
        {
            get { return m_ULEV1_ProtVal; }
            set { m_ULEV1_ProtVal = value; }
        }

        public void EditUserConfig_NTAG_GetVersion(object arg)
        {
            EditUserConfig_ULEV1_GetVersion(arg);
        }

        public UlcData EditUserConfig_NTAG_Read(object arg)
        {
            return EditUserConfig_ULEV1_Read(arg);
        }

        public UlcData EditUserConfig_NTAG_Write(object arg, byte[] data, UserConfigWrite uw)
        {
            return EditUserConfig_ULEV1_Write(arg, data, uw);
        }

        public UlcData Ev1LockBytes_NTAG_Read(object arg, LockBytesPage page)
        {
            return Ev1LockBytes_ULEV1_Read(arg, page);
        }
    }
}
