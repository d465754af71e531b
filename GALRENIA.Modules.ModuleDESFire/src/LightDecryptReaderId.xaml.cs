/*
 * Shows the Decrypt Reader ID command for the DES Light product as a dockable document titled from
 * CommandName. The constructor hides the key number and version labels and combo boxes and the
 * keystore slider and its labels, then watches DataContext so that, when the model reports a
 * keystore change, the software keystore entries shown in _KeyStoreCtrl take the key name and Va,
 * Vb and Vc values from the event's container, matched by position.
 */
#region Using Directives

using System;
using AvalonDock;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Controls;
using System.ComponentModel;
using System.Linq;
using System.Collections.Generic;
#endregion

namespace GALRENIA.Modules.ModuleDESFire
{
	/// <summary>
	/// Interaction logic for DecryptReaderId.xaml
	/// </summary>
	public partial class LightDecryptReaderId : DocumentContent, IDESFireCommand, IDesfireProductName
	{

		/// <summary>
		/// Default Constructor
		/// </summary>
		/// 
		private readonly IUnityContainer m_container;
		public LightDecryptReaderId(IUnityContainer container)
		{
			InitializeComponent();
			m_container = container;
			this.Title = CommandName;
			// Hidden, not Collapsed, so these controls are invisible but keep their space in the
			// layout.
			lblRefKeyNo.Visibility = System.Windows.Visibility.Hidden;
			lblRefKeyVersion.Visibility = System.Windows.Visibility.Hidden;
			lblRamKeyNo.Visibility = System.Windows.Visibility.Hidden;
			lblRamKeyVersion.Visibility = System.Windows.Visibility.Hidden;
			cboRefKeyNo.Visibility = System.Windows.Visibility.Hidden;
			cboRefKeyVersion.Visibility = System.Windows.Visibility.Hidden;
			cboRamKeyNo.Visibility = System.Windows.Visibility.Hidden;
			cboRamKeyVersion.Visibility = System.Windows.Visibility.Hidden;

			keystoreSlider.Visibility = System.Windows.Visibility.Hidden;
			lblHWKeystore.Visibility = System.Windows.Visibility.Hidden;
			lblSWKeystore.Visibility = System.Windows.Visibility.Hidden;

			// DataContext is expected to be a LightDecryptReaderIdModel; any other value leaves
			// theModel null and no handler is subscribed. Each DataContext change adds another
			// KeyStoreChanged handler.
			DependencyPropertyDescriptor.FromProperty(DataContextProperty, typeof(DocumentContent)).AddValueChanged(
			   this, (sender, e) =>
			   {
				   LightDecryptReaderIdModel theModel = DataContext as LightDecryptReaderIdModel;
				   if (theModel == null)
				   {
					   return;
				   }
				   theModel.KeyStoreChanged += new EventHandler<KeyStoreChangedEventArgs>((sender2, e2) =>
				   {
					   // Only KeyStoreSWModel items are taken from either side, so other item
					   // types affect neither the count check nor the pairing by position.
					   List<GALRENIA.Modules.KeyStore.KeyStoreSWModel> listLocal = _KeyStoreCtrl.Items.OfType<GALRENIA.Modules.KeyStore.KeyStoreSWModel>().ToList();
					   List<GALRENIA.Modules.KeyStore.KeyStoreSWModel> listOther = e2.KeyStoreContainer.OfType<GALRENIA.Modules.KeyStore.KeyStoreSWModel>().ToList();
					   // When the counts differ nothing is copied; entries are never added or
					   // removed here.
					   if (listOther.Count != listLocal.Count)
					   {
						   return;
					   }
					   for (int listIndex = 0; listIndex < listOther.Count; listIndex++)
					   {
						   // Each value is assigned only when it differs, so unchanged entries are
						   // not written to.
						   if (!listLocal[listIndex].KeyNrAndName.Equals(listOther[listIndex].KeyNrAndName))
						   {
							   listLocal[listIndex].KeyNrAndName = listOther[listIndex].KeyNrAndName;
						   }
						   if (listLocal[listIndex].Va != listOther[listIndex].Va)
						   {
							   listLocal[listIndex].Va = listOther[listIndex].Va;
						   }
						   if (listLocal[listIndex].Vb != listOther[listIndex].Vb)
						   {
							   listLocal[listIndex].Vb = listOther[listIndex].Vb;
						   }
						   if (listLocal[listIndex].Vc != listOther[listIndex].Vc)
						   {
							   listLocal[listIndex].Vc = listOther[listIndex].Vc;
						   }
					   }
				   });
			   });

		}

		#region IDESFireCommand Members
		/// <summary>
		/// Gets the name of the command.
		/// </summary>
		/// <value>The name of the command.</value>
		public string CommandName
		{
			get
			{
				// The spaces around the name are part of the string and therefore of the document
				// Title.
				return " Decrypt Reader ID ";
			}
		}

		/// <summary>
		/// Gets/Sets the last Activation Time.
		/// </summary>
		/// <value>The last activation time.</value>
		public DateTime LastActivationTime { get; set; }

		public string ProductName
		{
			get { return "DES Light"; }
		}
		#endregion
	}
}
