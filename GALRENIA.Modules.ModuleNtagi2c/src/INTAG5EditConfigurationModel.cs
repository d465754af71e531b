namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// The model of the NTAG5 GPIO, Link and boost configuration settings pages, registered once
    /// for each page name.
    /// </summary>
    public interface INTAG5EditConfigurationModel
    {
    }
}
