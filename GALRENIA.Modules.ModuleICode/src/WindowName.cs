/*
 * Page selector enum; NTAG21xPage takes the implicit value 1.
 */
namespace GALRENIA.Modules.ModuleICode
{
    public enum WindowName
    {
        NTAG203Page = 0,
        NTAG21xPage
    };
}
