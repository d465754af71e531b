namespace GALRENIA.Modules.ModuleDESFire {
    /// <summary>
    /// ISO14443AL3
    /// </summary>
    public partial class ISO14443AL3 : AvalonDock.DocumentContent, IDESFireCommand, IDesfireProductName {

        public System.DateTime LastActivationTime { get; set; }

        /// <summary>
        /// Gets the mandatory "Must Have" properties for every commandclass - in this case only a usefull name
        /// </summary>
        public string CommandName {
            get {
                // Fixed display name for this command view; it is returned unchanged on every
                // call.
                return "ISO14443A Layer 3";
            }
        }
        
        /// <summary>
        /// Gets the mandatory "Must Have" properties for every commandclass - in this case only the DES
        /// </summary>
        public string ProductName {
            // Product tag reported through IDesfireProductName; this view always reports the same
            // value.
            get {
                return "DES";
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ISO14443AL3"/> class.
        /// </summary>
        public ISO14443AL3(Microsoft.Practices.Unity.IUnityContainer container) {
            // Builds the controls declared in the XAML; the container argument is accepted but not
            // kept.
            this.InitializeComponent();
        }
    }
}
