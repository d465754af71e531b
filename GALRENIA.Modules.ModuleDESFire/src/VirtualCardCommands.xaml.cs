/*
 * Shows the virtual card commands view and keeps its key store control in step with a
 * VirtualCardModel. A watcher on the DataContext property subscribes to the model's
 * KeyStoreChanged event. That event copies the key name and the Va, Vb and Vc values onto the
 * KeyStoreSWModel items of _KeyStoreCtrlISOEA, matched by position. The watcher is registered in
 * the constructor, registered again on Loaded and dropped on Unloaded, and then Content is
 * replaced with a text block built from the title.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AvalonDock;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Controls;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.Navigator;

namespace GALRENIA.Modules.ModuleDESFire
{
	/// <summary>
	/// Interaction logic for VirtualCardCommands.xaml
	/// </summary>
	public partial class VirtualCardCommands : DocumentContent, IDESFireCommand, IDesfireProductName
	{
	    
	    private readonly IUnityContainer m_container;

		#region CTOR

		/// <summary>
		/// Constructor.
		/// </summary>
		public VirtualCardCommands(IUnityContainer container)
		{
			m_container = container;
			InitializeComponent();

			// The descriptor is kept in a local so the Loaded and Unloaded lambdas can add and
			// remove the same watcher.
			var descriptor = DependencyPropertyDescriptor.FromProperty(FrameworkElement.DataContextProperty, typeof(VirtualCardCommands));
			// The handler is held in a variable rather than passed inline, because
			// RemoveValueChanged needs the same delegate instance that was added.
			EventHandler dataContextChanged = (o, e) =>
			                      	{
			                      		// A null DataContext, or one of any other type, leaves the
			                      		// view without a KeyStoreChanged subscription.
			                      		var model = DataContext as VirtualCardModel;
			                      		if (model == null)
			                      		{
			                      			return;
			                      		}

			                      		model.KeyStoreChanged += (sender, e2) =>
			                      		                         	{
			                      		                         		var keyStorecontrolKeyStore = _KeyStoreCtrlISOEA.Items.OfType<KeyStoreSWModel>().
			                      		                         			ToList();
			                      		                         		var keyStoreControlToKeyStore = e2.KeyStoreContainer.OfType<KeyStoreSWModel>().
			                      		                         			ToList();
			                      		                         		// Entries are paired by index, so unequal counts
			                      		                         		// stop the whole copy; for example, 4 shown items
			                      		                         		// against 5 incoming KeyStoreSWModel entries copies
			                      		                         		// nothing.
			                      		                         		if (keyStoreControlToKeyStore.Count != keyStorecontrolKeyStore.Count)
			                      		                         		{
			                      		                         			return;
			                      		                         		}
			                      		                         		for (var i = 0; i < keyStoreControlToKeyStore.Count; i++)
			                      		                         		{
			                      		                         			// Each of the four fields is assigned only when its
			                      		                         			// values differ, so matching items are left
			                      		                         			// untouched.
			                      		                         			if (!keyStorecontrolKeyStore[i].KeyNrAndName.Equals(keyStoreControlToKeyStore[i].KeyNrAndName))
			                      		                         			{
			                      		                         				keyStorecontrolKeyStore[i].KeyNrAndName = keyStoreControlToKeyStore[i].KeyNrAndName;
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
			                      	};
			descriptor.AddValueChanged(this, dataContextChanged);
			Loaded += (s, args) =>
			{
				// Removing the handler before adding it keeps a single registration when Loaded
				// fires again after an unload or more than once, since each AddValueChanged would
				// otherwise add another call.
				descriptor.RemoveValueChanged(this, dataContextChanged);
				descriptor.AddValueChanged(this, dataContextChanged);
			};
			// While the view is unloaded the descriptor no longer calls the handler, so
			// DataContext changes in that time create no subscription.
			Unloaded += (s, args) => descriptor.RemoveValueChanged(this, dataContextChanged);
			Title = "Virtual Card Commands";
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
			get { return "Virtual Card Commands"; }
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
