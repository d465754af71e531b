/*
 * Defines the contract between the navigator's presentation model and its view. The model exposes
 * the view and observable collections of pages, menus and toolbars for binding. The view raises
 * change-request events and receives the current selection and the model.
 */
using System.Collections.ObjectModel;
using Microsoft.Practices.Composite;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Regions;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.PageManager;
using GALRENIA.Modules.PageManager.Core;
using System.Linq.Expressions;
using System;
using System.Windows.Controls;
using System.Windows;

namespace GALRENIA.Modules.Navigator
{
    public interface INavigatorPresentationModel
    {
        INavigatorView View { get; }
        ObservableCollection<IPage> Pages { get; }
        ObservableCollection<IPage> PagesSet2 { get; }
        ObservableCollection<IPage> PageSam { get; }
        ObservableCollection<IPage> SpecialPages { get; }
        ObservableCollection<IMenu> Menus { get; }
        ObservableCollection<IToolBar> ToolBars { get; }
    }

    /// <summary>
    /// SelectedItem is the only selection property that can be read back; SelectedMenu,
    /// SelectedToolBar and Model can only be set through this interface.
    /// </summary>
    public interface INavigatorView
    {
        event EventHandler<PageEventArgs> ItemChangeRequest;
        IPage SelectedItem { get; set; }
        event EventHandler<MenuEventArgs> MenuChangeRequest;
        IMenu SelectedMenu { set; }
        event EventHandler<ToolBarEventArgs> ToolBarChangedRequest;
        IToolBar SelectedToolBar { set; }
        INavigatorPresentationModel Model { set; }
    }
}
