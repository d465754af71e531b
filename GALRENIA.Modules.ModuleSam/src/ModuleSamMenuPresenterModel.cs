/*
 * Menu entry for the SAM module. The constructor sets itself as its view's model and adds itself
 * to the menu manager's Menus, so the entry is registered as soon as the container builds it. It
 * exposes the view, the SAM menu model, the fixed ID "SAM" and the product "MIFARE".
 */
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ModuleSam.Core;
using GALRENIA.Modules.PageManager.Core;

namespace GALRENIA.Modules.ModuleSam
{
	public class ModuleSamMenuPresenterModel : IModuleSamMenuPresenterModel, IMenu
	{
		private readonly IUnityContainer m_container;
		private readonly IEventAggregator m_eventAggregator;
		private readonly IMenuManager m_menuManager;
		private readonly ISamMenuModel m_samMenuModel;
		private readonly IModuleSamMenuView m_view;

		public ModuleSamMenuPresenterModel(IUnityContainer container, IEventAggregator eventAggregator, IModuleSamMenuView view, IMenuManager menuManager, ISamMenuModel samMenuModel)
		{
			m_container = container;
			m_eventAggregator = eventAggregator;
			m_samMenuModel = samMenuModel;

			m_view = view;
			m_view.Model = this;

			m_menuManager = menuManager;
			m_menuManager.Menus.Add(this);
		}

		public ISamMenuModel SamMenuModel
		{
			get { return m_samMenuModel; }
		}

		public string ID
		{
			get { return "SAM"; }
		}

		public object View
		{
			get { return m_view; }
		}

		public string Product
		{
			get { return "MIFARE"; }
		}
	}
}
