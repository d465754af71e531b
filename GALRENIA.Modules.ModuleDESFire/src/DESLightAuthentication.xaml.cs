using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AvalonDock;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.KeyStore;

namespace GALRENIA.Modules.ModuleDESFire {
  /// <summary>
  /// Interaction logic for DESLightAuthentication.xaml.
  /// </summary>
  public partial class DESLightAuthentication : DocumentContent, IDESFireCommand, IDesfireProductName {
    private readonly IUnityContainer m_container;

    //--------------------------------------------------------------------------------
    //--  c o n s t r u c t o r
    //--------------------------------------------------------------------------------
    //-  DESLightAuthentication : Constructor
    //--------------------------------------------------------------------------------
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="container">IUnityContainer for sending messages</param>
    public DESLightAuthentication(IUnityContainer container) {
      InitializeComponent();
      m_container = container;
      Title = CommandName;

      // Hooks DataContext changes through the property descriptor, so the key store sync below is
      // attached each time a DESLightAuthenticationModel is assigned. Assigning a model again adds
      // another handler to it.
      var dpd = TypeDescriptor.GetProperties(this)["DataContext"];
      dpd.AddValueChanged(this, (sender, e) => {
        var m = DataContext as DESLightAuthenticationModel;
        if (m == null) {
          return;
        }

        // Copies the changed key store entries onto the items already shown in the selector, so
        // the list follows the store without being rebuilt.
        m.KeyStoreChanged += (sender2, e2) => {
          var src = _KeyStoreCtrl.Items.OfType<KeyStoreSWModel>().ToList();
          var dst = e2.KeyStoreContainer.OfType<KeyStoreSWModel>().ToList();
          // Items are matched by position only. If the count differs, nothing is updated, so added
          // or removed keys never reach this list.
          if (dst.Count != src.Count) {
            return;
          }

          for (var i = 0; i < dst.Count; i++) {
            // Each property is set only when it differs, so shown items that already match are
            // left untouched.
            if (!src[i].KeyNrAndName.Equals(dst[i].KeyNrAndName)) {
              src[i].KeyNrAndName = dst[i].KeyNrAndName;
            }

            if (src[i].Va != dst[i].Va) {
              src[i].Va = dst[i].Va;
            }

            if (src[i].Vb != dst[i].Vb) {
              src[i].Vb = dst[i].Vb;
            }

            if (src[i].Vc != dst[i].Vc) {
              src[i].Vc = dst[i].Vc;
            }
          }
        };
      });

      // LRP AUTH
      this.authLRPFirst.Visibility = Visibility.Hidden;
      this.authLRPNonFirst.Visibility = Visibility.Hidden;
      this.authLRPFirsttooltip.Visibility = Visibility.Hidden;
      this.authLRPNonFirsttooltip.Visibility = Visibility.Hidden;
      this.labelEV2LRPSwitch.Visibility = Visibility.Hidden;
      this.radioButtonEV2.Visibility = Visibility.Hidden;
      this.radioButtonLRP.Visibility = Visibility.Hidden;
      this.label1.Visibility = Visibility.Hidden;
      this.label2.Visibility = Visibility.Hidden;
      this.label6.Visibility = Visibility.Hidden;

      lblRefKeyNo.Visibility = Visibility.Hidden;
      lblRefKeyVersion.Visibility = Visibility.Hidden;
      cboRefKeyNo.Visibility = Visibility.Hidden;
      cboRefKeyVersion.Visibility = Visibility.Hidden;
      keystoreSlider.Visibility = Visibility.Hidden;
      lblSWKeystore.Visibility = Visibility.Hidden;
      lblHWKeystore.Visibility = Visibility.Hidden;

      // These margins are tied to the hidden controls above: the keystore selector and card key
      // number move to the top left, with diversification and PCD capabilities in columns at 192
      // and 513.
      lblSwKeystore.Margin = new Thickness(4, 9, 0, 0);
      _KeyStoreCtrl.Margin = new Thickness(8, 30, 0, 0);

      lblCardKeyNo.Margin = new Thickness(8, 60, 0, 0);
      cboCardKeyNo.Margin = new Thickness(8, 76, 0, 0);

      chkDiversification.Margin = new Thickness(192, 15, 0, 0);
      grpDiversification.Margin = new Thickness(192, 28, 0, 158);

      chkPcdCaps.Margin = new Thickness(513, 15, 0, 0);
      grpPcdCaps.Margin = new Thickness(513, 28, 0, 0);
    }


    //--------------------------------------------------------------------------------
    //--  I D E S F i r e C o m m a n d   I n t e r f a c e
    //--------------------------------------------------------------------------------
    //--  CommandName
    //--------------------------------------------------------------------------------
    #region IDESFireCommand Members

    /// <summary>
    /// Name of command.
    /// </summary>
    public string CommandName {
      // The surrounding spaces belong to the name and also end up in the document title.
      get { return " Authentication "; }
    }

    /// <summary>
    /// Last time this command was activated.
    /// </summary>
    public DateTime LastActivationTime { get; set; }

    #endregion


    //--------------------------------------------------------------------------------
    //--  I D e s f i r e P r o d u c t N a m e   I n t e r f a c e
    //--------------------------------------------------------------------------------
    //--  ProductName
    //--------------------------------------------------------------------------------
    #region IDesfireProductName Members

    /// <summary>
    /// Desfire product name
    /// </summary>
    public string ProductName {
      get { return "DES Light"; }
    }

    #endregion
  }
}
