/*
 * Builds and registers the ICODE menu. The constructor stores its collaborators, makes itself the
 * view's Model and adds itself to the menu manager's Menus, so creating an instance is what
 * registers it. Through IMenu it hands out the view and fixed "ICODE" ID and Product values, and
 * it exposes the injected menu model unchanged.
 */
using System.Collections.Generic;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ModuleICode.Core;
using GALRENIA.Modules.PageManager.Core;

namespace GALRENIA.Modules.ModuleICode
{
	public class ModuleICodeMenuPresenterModel : IModuleICodeMenuPresenterModel, IMenu
	{
		private readonly IUnityContainer m_container;
		private readonly IEventAggregator m_eventAggregator;
		private readonly IModuleICodeMenuView m_view;
		private readonly IMenuManager m_menuManager;
		private readonly Dictionary<string, object> m_icodeModels = new Dictionary<string, object>();

		private readonly IICodeMenuModel m_ICodeMenuModel;

		public ModuleICodeMenuPresenterModel(IUnityContainer container, IEventAggregator eventAggregator, IModuleICodeMenuView view, IMenuManager menuManager, IICodeMenuModel ICodeMenuModel)
		{
			m_container = container;
			m_eventAggregator = eventAggregator;
			m_ICodeMenuModel = ICodeMenuModel;

			m_view = view;
			// This is set before the Menus.Add call below, so the view already refers to this
			// presenter by the time the manager holds it.
			m_view.Model = this;

			m_menuManager = menuManager;
			// Registration runs once per construction, so each new instance adds another entry.
			m_menuManager.Menus.Add(this);

		}


		public IICodeMenuModel ICodeMenuModel
		{
			get { return m_ICodeMenuModel; }
		}

		#region IMenu implementation

		public string ID
		{
			get { return "ICODE"; }
		}

		public object View
		{
			get { return m_view; }
		}

		


		public string Product
		{
			get { return "ICODE"; }
		}

		#endregion
	}
}
