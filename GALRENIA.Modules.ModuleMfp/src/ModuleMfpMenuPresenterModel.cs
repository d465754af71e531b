/*
 * Registers a module menu as a side effect of construction: the constructor stores the injected
 * services, makes itself the view's model and adds itself to the menu manager's Menus collection.
 * ID and Product return fixed strings, View returns the injected view, and MfpMenuModel exposes
 * the injected menu model.
 */
using System;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;

using GALRENIA.Modules.PageManager.Core;
using GALRENIA.Modules.ModuleMfp.Core;

namespace GALRENIA.Modules.ModuleMfp
{
  public class ModuleMfpMenuPresenterModel : IModuleMfpMenuPresenterModel, IMenu
  {
    public ModuleMfpMenuPresenterModel(
      IUnityContainer container,
      IEventAggregator eventAggregator,
      IModuleMfpMenuView view,
      IMenuManager menuManager,
      IMfpMenuModel mfpMenuModel)
    {
      m_container = container;
      m_eventAggregator = eventAggregator;

      m_mfpMenuModel = mfpMenuModel;

      m_view = view;
      // The view points back to this presenter before the presenter is added to Menus, so it is
      // already wired when registration happens.
      m_view.Model = this;
      m_menuManager = menuManager;
      m_menuManager.Menus.Add(this);
    }

    public IMfpMenuModel MfpMenuModel
    {
        get { return this.m_mfpMenuModel; }
    }

    public string ID
    {
      get
      {
        return "Plus";
      }
    }

    public Object View
    {
      get
      {
        return m_view;
      }
    }

    public string Product
    {
      get
      {
        return "MIFARE";
      }
    }

    private readonly IUnityContainer m_container;
    private readonly IEventAggregator m_eventAggregator;
    private readonly IModuleMfpMenuView m_view;
    private readonly IMenuManager m_menuManager;
    private readonly IMfpMenuModel m_mfpMenuModel;

  }

}
