using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Regions;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ModuleDESFire;
using GALRENIA.Modules.ModuleDESFire.Core;
using GALRENIA.Modules.PageManager.Core;


namespace GALRENIA.Modules.ModuleDESFire
{
	/// <summary>
	/// Class handling the "Commands Menu".
	/// </summary>
	public class ModuleDESFireMenuPresenterModel : IModuleDESFireMenuPresenterModel,
													   IMenu
	{
		#region Private Members

		readonly IUnityContainer m_container;
		readonly IEventAggregator m_eventAggregator;
		readonly IModuleDESFireMenuView m_view;
		readonly IMenuManager m_menuManager;
		private readonly IDESFireMenuModel m_desMenuModel;
        
        #endregion Private Members

		#region Constructor

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="container">The unity container to use.</param>
		public ModuleDESFireMenuPresenterModel(IUnityContainer container, IEventAggregator eventAggregator,
		                               IModuleDESFireMenuView view, IMenuManager menuManager, IDESFireMenuModel desMenuModel)
		{
			// The view gets this object as its model before the menu is registered, so the view
			// has a model as soon as the menu manager can reach it.
			m_container = container;
			m_eventAggregator = eventAggregator;
			m_desMenuModel = desMenuModel;
			m_view = view;
			m_view.Model = this;
			m_menuManager = menuManager;
			// The presenter adds itself to the shared menu list; each instance created adds one
			// more entry, and nothing here removes it.
			m_menuManager.Menus.Add(this);
		}

		#endregion Constructor

        public IDESFireMenuModel DESFireMenuModel
        {
            get { return m_desMenuModel; }
        }

		#region IModule Members

		/// <summary>
		/// Gets the ID for the module.
		/// </summary>
		public string ID
		{
			// Fixed identifier returned for this menu; changing it changes how the menu is
			// identified to callers of ID.
			get { return "DESFire"; }
		}

		/// <summary>
		/// Gets the View for the module.
		/// </summary>
		public object View
		{
			get { return m_view; }
		}

		/// <summary>
		/// Gets the Product to be used for this module.
		/// </summary>
		/// <returns>Returns a string containg the Product.</returns>
		public string Product
		{
			get { return "MIFARE"; }
		}
        
        #endregion IModule Members

	}
}
