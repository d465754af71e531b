/*
 * Shows the ISO authentication view and keeps its key store control in step with its model. The
 * constructor watches the DataContext property, and once that holds an ISOAuthenticationModel it
 * attaches a handler to the model's KeyStoreChanged event. The handler copies the key name and the
 * Va, Vb and Vc values from the event's key store entries onto the items shown in _KeyStoreCtrl,
 * pairing them by position. After the watcher is set up, Content is replaced with a text block
 * made from the title.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using AvalonDock;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Controls;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.Navigator;

namespace GALRENIA.Modules.ModuleDESFire
{
	/// <summary>
	/// Interaction logic for ISOAuthentication.xaml
	/// </summary>
	public partial class ISOAuthentication : DocumentContent, IDESFireCommand, IDesfireProductName
	{
	    
	    private readonly IUnityContainer m_container;

		#region CTOR

		/// <summary>
		/// Constructor.
		/// </summary>
		public ISOAuthentication(IUnityContainer container)
		{
			InitializeComponent();
			m_container = container;
            Title = "ISO Authentication ";
			// The value-changed callback runs on every DataContext change. Any value that is not
			// an ISOAuthenticationModel, including null, is ignored and adds no subscription.
			DependencyPropertyDescriptor.FromProperty(FrameworkElement.DataContextProperty, typeof (ISOAuthentication)).
				AddValueChanged(this, (o, e) =>
				                      	{
				                      		var model = DataContext as ISOAuthenticationModel;
				                      		if (model == null)
				                      		{
				                      			return;
				                      		}
				                      		model.KeyStoreChanged += (sender, e2) =>
				                      		                         	{
				                      		                         		// Only KeyStoreSWModel entries take part on either
				                      		                         		// side, because other item types are filtered out
				                      		                         		// before the counts are compared.
				                      		                         		var keyStorecontrolKeyStore = _KeyStoreCtrl.Items.OfType<KeyStoreSWModel>().ToList();
				                      		                         		var keyStoreControlToKeyStore = e2.KeyStoreContainer.OfType<KeyStoreSWModel>().
				                      		                         			ToList();
				                      		                         		// Entries are matched by index, so the copy is
				                      		                         		// skipped entirely when the lists differ in length;
				                      		                         		// with 3 shown items and 2 incoming entries, nothing
				                      		                         		// changes.
				                      		                         		if (keyStoreControlToKeyStore.Count != keyStorecontrolKeyStore.Count)
				                      		                         		{
				                      		                         			return;
				                      		                         		}
				                      		                         		for (var i = 0; i < keyStoreControlToKeyStore.Count; i++)
				                      		                         		{
				                      		                         			// Each field is written only when it differs, so
				                      		                         			// items whose values already agree are not assigned
				                      		                         			// at all.
				                      		                         			if (
				                      		                         				!keyStorecontrolKeyStore[i].KeyNrAndName.Equals(
				                      		                         				 	keyStoreControlToKeyStore[i].KeyNrAndName))
				                      		                         			{
				                      		                         				keyStorecontrolKeyStore[i].KeyNrAndName =
				                      		                         					keyStoreControlToKeyStore[i].KeyNrAndName;
				                      		                         			}
				                      		                         			if (keyStorecontrolKeyStore[i].Va != keyStoreControlToKeyStore[i].Va)
				                      		                         			{
				                      		                         				keyStorecontrolKeyStore[i].Va = keyStoreControlToKeyStore[i].Va;
				                      		                         			}
				                      		                         			if (keyStorecontrolKeyStore[i].Vb != keyStoreControlToKeyStore[i].Vb)
				                      		                         			{
				                      		                         				keyStorecontrolKeyStore[i].Vb = keyStoreControlToKeyStore[i].Vb;
				                      		                         			}
				                      		                         			if (keyStorecontrolKeyStore[i].Vc != keyStoreControlToKeyStore[i].Vc)
				                      		                         			{
				                      		                         				keyStorecontrolKeyStore[i].Vc = keyStoreControlToKeyStore[i].Vc;
				                      		                         			}
				                      		                         		}
				                      		                         	};
				                      	});
            // Title must be set before this line because it is the message passed to the text
            // block that becomes the new Content.
            Content = null;
            Content = NavigatorModule.CreateTxtBlockWithMsg(Title);
		}

		#endregion

		#region IDESFireCommand Members

		/// <summary>
		/// Gets the Command's display name.
		/// </summary>
		public string CommandName
		{
			get { return "ISO Authentication "; }
		}

		/// <summary>
		/// Gets or sets the last time it was used to activate the card or went to parking state.
		/// </summary>
		public DateTime LastActivationTime { get; set; }

		#endregion

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
		}

		#region IDesfireProductName Members

		public string ProductName
		{
			get { return "DES EV2"; }
		}

		#endregion

	}
}
