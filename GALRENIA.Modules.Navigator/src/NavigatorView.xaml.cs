/*
 * Shows the navigator's page lists and product check boxes, and turns the user's picks into page,
 * menu and toolbar change-request events. A pick in theListView, theListView1 or theListView3
 * stores the page ID in NavigatorModule.moduleName and raises the page request, then the matching
 * menu and toolbar requests, and clears the other lists. A pick in theListView2 raises only the
 * page request and then deselects itself. The product check boxes write their state to the shared
 * user configuration file and hide or show the matching page entry. A size change of the main list
 * applies the saved states again to both the check boxes and the entries.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GALRENIA.Modules.PageManager.Core;
using GALRENIA.Modules.PageManager;
using Microsoft.Practices.Composite;
using GALRENIA.Resources;
using GALRENIA.Modules.Navigator;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Xml;
using System.IO;
using System.Windows.Markup;
namespace GALRENIA.Modules.Navigator
{
    /// <summary>
    /// Interaction logic for NavigatorView.xaml
    /// </summary>
    public partial class NavigatorView : UserControl , INavigatorView
    {
        private IPage m_selectedPage;
        private INavigatorPresentationModel m_model;
        Uri m_image;
        public event EventHandler<PageEventArgs> ItemChangeRequest;
        /// <summary>
        /// The getter reads the main list's current selection, not the stored field; the setter
        /// selects the given page in the main list.
        /// </summary>
        public IPage SelectedItem
        {
            get
            {
                return theListView.SelectedItem as IPage;
            }
            set
            {
                m_selectedPage = value;
                SetListViewItemWithoutEvent(m_selectedPage);
            }
        }

        public event EventHandler<MenuEventArgs> MenuChangeRequest;
        public IMenu SelectedMenu
        {
            set { }
        }

        /// <summary>
        /// Setting the model also makes it the DataContext, so bindings in this view resolve
        /// against it.
        /// </summary>
        public INavigatorPresentationModel Model
        {

            get { return m_model; }
            set
            {
                m_model = value;
                DataContext = value;
            }
        }

        public event EventHandler<ToolBarEventArgs> ToolBarChangedRequest;
        public IToolBar SelectedToolBar
        {
            set { }
        }

        public NavigatorView()
        {
            this.InitializeComponent();
           
            // InitializeComponent must run first so that RFIDMainLogo exists; the image is then
            // loaded from a pack URI that points into a resource assembly.
            m_image = new Uri("pack://application:,,,/GALRENIA.Resources;component/Images/RFIDDiscoverLiteRight.png", UriKind.RelativeOrAbsolute);
            RFIDMainLogo.Source = BitmapFrame.Create(m_image);
        }
        
       
        /// <summary>
        /// Raises the event only when a handler is attached, which avoids invoking a null delegate;
        /// the two raisers below follow the same pattern.
        /// </summary>
        private void OnItemChangeRequest(IPage page)
        {
            if (ItemChangeRequest != null)
                ItemChangeRequest(this, new PageEventArgs(page));
        }

        private void OnMenuChangedRequest(IMenu menu)
        {
            if (MenuChangeRequest != null)
                MenuChangeRequest(this, new MenuEventArgs(menu));
        }

        private void OnToolBarChangedRequest(IToolBar toolBar)
        {
            if (ToolBarChangedRequest != null)
                ToolBarChangedRequest(this, new ToolBarEventArgs(toolBar));
        }

        private void SetListViewItemWithoutEvent(IPage selectedPage)
        {
            theListView.SelectedItem = selectedPage;
        }
        /// <summary>
        /// The page request is raised even for a null page. Menus and toolbars are looked up only
        /// for a non-null page, each by an ID equal to the page's ID, and only the first match of
        /// each is announced. Example: a page with ID A causes a request for the first menu with ID
        /// A and the first toolbar with ID A, if either exists.
        /// </summary>
        public void ItemMenuToolBarChangeRequest(IPage listBoxSelectedItem)
        {

            OnItemChangeRequest(listBoxSelectedItem);

            if (listBoxSelectedItem != null)
            {
                IMenu menu = (from menus in Model.Menus.ToList().OfType<IMenu>()
                              where (menus.ID == listBoxSelectedItem.ID)
                              select menus).FirstOrDefault();
                if (menu != null)
                    OnMenuChangedRequest(menu);

                IToolBar toolBar = (from toolbars in Model.ToolBars.ToList().OfType<IToolBar>()
                                    where (toolbars.ID == listBoxSelectedItem.ID)
                                    select toolbars).FirstOrDefault();
                if (toolBar != null)
                    OnToolBarChangedRequest(toolBar);
            }
        }
        private void theListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // sender is cast to ListBox below, so a null sender is turned away first.
            if (sender == null)
            {
                return;
            
            }
            IPage selectedPage = null;

            // Each branch acts only for the list that raised the event and only while that list
            // has a selection. The SelectionChanged raised by clearing another list finds that
            // list empty, so it does nothing.
            if ((sender as ListBox).Name.Equals("theListView") && theListView.SelectedItem != null)
            {
                selectedPage = theListView.SelectedItem as IPage;
                NavigatorModule.moduleName = selectedPage.ID;

                ItemMenuToolBarChangeRequest(selectedPage);
                // Clearing the other three lists keeps one highlighted page across all four lists.
                if (theListView1.SelectedItems.Count > 0 || theListView2.SelectedItems.Count > 0 || theListView3.SelectedItems.Count > 0)
                {
                    this.theListView1.SelectedIndex = -1;
                    this.theListView2.SelectedIndex = -1;
                    this.theListView3.SelectedIndex = -1;

                }
                
            }

            else if ((sender as ListBox).Name.Equals("theListView1") && theListView1.SelectedItem != null)
            {
                selectedPage = theListView1.SelectedItem as IPage;
                NavigatorModule.moduleName = selectedPage.ID;

                ItemMenuToolBarChangeRequest(selectedPage);

                if (theListView.SelectedItems.Count > 0 || theListView2.SelectedItems.Count > 0 || theListView3.SelectedItems.Count > 0)
                {
                    this.theListView.SelectedIndex = -1;
                    this.theListView2.SelectedIndex = -1;
                    this.theListView3.SelectedIndex = -1;

                }
            }
            else if ((sender as ListBox).Name.Equals("theListView3") && theListView3.SelectedItem != null)
            {
                selectedPage = theListView3.SelectedItem as IPage;
                NavigatorModule.moduleName = selectedPage.ID;

                ItemMenuToolBarChangeRequest(selectedPage);
                if (theListView.SelectedItems.Count > 0 || theListView1.SelectedItems.Count > 0 || theListView2.SelectedItems.Count > 0)
                {
                    this.theListView.SelectedIndex = -1;
                    this.theListView1.SelectedIndex = -1;
                    this.theListView2.SelectedIndex = -1;

                }
            }
            else if ((sender as ListBox).Name.Equals("theListView2") && theListView2.SelectedItem != null)
            {
                // AddedItems is empty when the event comes from a deselection, so only new picks
                // go on.
                if (e.AddedItems.Count > 0)
                {
                    selectedPage = theListView2.SelectedItem as IPage;
                    NavigatorModule.moduleName = selectedPage.ID;

                    // Unlike the other lists, this one raises no menu or toolbar request.
                    OnItemChangeRequest(selectedPage);
                    // Clearing the selection lets the same entry raise the request again when it
                    // is picked next. The SelectionChanged this causes has no selected item, so it
                    // falls through every branch.
                    theListView2.SelectedItem = null;
                }
                
            }

        }
        /// <summary>
        /// Whatever the image source, the ContentPresenter that holds the image is sized to 75 by
        /// 44.
        /// </summary>
        private void MenuItemImage_Loaded(object sender, RoutedEventArgs e)
        {
            Image menuImage = sender as Image;
            ContentPresenter ContentPre = VisualTreeHelper.GetParent(menuImage) as ContentPresenter;
            if (menuImage.Source != null)
            {
                ContentPre.Width = 75;
                ContentPre.Height = 44;
            }
            else
            {
                ContentPre.Width = 75;
                ContentPre.Height = 44;
            }
        }


        /// <summary>
        /// Matches element names by substring in every section under the root, so every element
        /// whose name contains elementName gets the new text. If reading or editing throws, the
        /// save is skipped and the error is only written to the console.
        /// </summary>
        public void updateUserConfigFile(string elementName, string elementInnerText)
        {
            try
            {
                foreach (XmlNode childNode in NavigatorModule.CreateXmlDocObjects().ChildNodes)
                {

                    foreach (XmlElement element in childNode)
                    {
                        
                        if (element.Name.Contains(elementName))
                        {
                            element.InnerText = elementInnerText;
                        }
                    }
                }
                NavigatorModule.SaveUserConfigFile();

            }
            catch (Exception ex)
            {
                Console.WriteLine("Error in Accessing or updating User Config file : " + ex.Message);
            }

        }
        /// <summary>
        /// Maps the product names used for config elements and check boxes to the page-ID fragments
        /// found in their list entries. Any other name, including the fifth product element of the
        /// default file, yields null.
        /// </summary>
        public string getModuleNameForGivenProduct(string productName)
        {
            string moduleName = null;
            switch (productName)
            {
                case "Ultralight":
                    moduleName = "ModuleUlc";
                    break;
                case "Classic":
                    moduleName = "ModuleMfc";
                    break;
                case "Plus":
                    moduleName = "ModuleMfp";
                    break;
                case "DESFire":
                    moduleName = "ModuleDESFire";
                    break;
            }
            return moduleName;
        }
        /// <summary>
        /// Finds the first main-list entry whose ToString contains the mapped ID, then stops. For
        /// "selected" the entry is made visible and selected, which starts the usual selection
        /// handling. For any other status the entry is hidden and theListView3's SelectedIndex is
        /// set to 1. Hidden keeps the entry's layout space, unlike Collapsed. A name with no
        /// mapping changes nothing.
        /// </summary>
        public void listBox_HideOrShow(String productName, string selectionStatus)
        {
            foreach (var listBoxItem in this.theListView.Items)
            {
                if (getModuleNameForGivenProduct(productName) != null && (listBoxItem.ToString().Contains(getModuleNameForGivenProduct(productName))))
                {
                    // ContainerFromItem returns the generated ListBoxItem that wraps the data
                    // item, and its Visibility and IsSelected are set here.
                    ListBoxItem lsBoxItem = (ListBoxItem)this.theListView.ItemContainerGenerator.ContainerFromItem(listBoxItem);

                    if (selectionStatus.Equals("selected"))
                    {
                        lsBoxItem.Visibility = Visibility.Visible;
                        lsBoxItem.IsSelected = true;
                        break;

                    }
                    else
                    {
                        lsBoxItem.Visibility = Visibility.Hidden;
                        this.theListView3.SelectedIndex = 1;
                        break;

                    }

                }
            }
        }
        /// <summary>
        /// The check box's Name is passed as both the config element name and the product name, so
        /// it must equal a product element name in the file. Example: unchecking a box stores
        /// "deselected" in the matching element and hides the page entry mapped from its name.
        /// </summary>
        private void MIFARE_Product_Select(object sender, RoutedEventArgs e)
        {
            string elementInnerText = null;
            CheckBox checkboxes = sender as CheckBox;
            if (checkboxes.IsChecked.Value == true)
            {
                elementInnerText = "selected";
            }
            else
            {
                elementInnerText = "deselected";
            }
          
            updateUserConfigFile(checkboxes.Name, elementInnerText);
            listBox_HideOrShow(checkboxes.Name, elementInnerText);

        }


        /// <summary>
        /// Runs only once the main list has items, and then walks every element of every section of
        /// a freshly loaded config file. Elements named after one of the four check boxes set that
        /// box. For each element with a mapped ID, the first matching entry is shown for "selected"
        /// and hidden otherwise. Elements such as the start-up flag match no check box and map to
        /// no ID, so they are passed over.
        /// </summary>
        private void theListView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (this.theListView.Items.Count > 0)
            {
                //Read the updated user configuration file and set the list box items visibility.
                
                foreach (XmlNode childNode in NavigatorModule.CreateXmlDocObjects().ChildNodes)
                {

                    foreach (XmlElement element in childNode)
                    {
                        if (element.Name.Equals("Ultralight"))
                        {
                            if (element.InnerText.Equals("selected"))
                            {
                                this.Ultralight.IsChecked = true;
                            }
                            else
                            {
                                this.Ultralight.IsChecked = false;
                            }
                        }
                        else if (element.Name.Equals("Plus"))
                        {
                            if (element.InnerText.Equals("selected"))
                            {
                                this.Plus.IsChecked = true;
                            }
                            else
                            {
                                this.Plus.IsChecked = false;
                            }
                        }
                        else if (element.Name.Equals("DESFire"))
                        {
                            if (element.InnerText.Equals("selected"))
                            {
                                this.DESFire.IsChecked = true;
                            }
                            else
                            {
                                this.DESFire.IsChecked = false;
                            }
                        }
                        else if (element.Name.Equals("Classic"))
                        {
                            if (element.InnerText.Equals("selected"))
                            {
                                this.Classic.IsChecked = true;
                            }
                            else
                            {
                                this.Classic.IsChecked = false;
                            }
                        }

                        // The loop breaks at the first entry whose text contains the mapped ID, so
                        // each element changes at most one entry.
                        foreach (var listBoxItem in this.theListView.Items)
                        {
                            //This is to find out whether the product list item "classic" or "DESFire" are selected or not in the application
                            //configuration dailog.
                            if (getModuleNameForGivenProduct(element.Name) != null && (listBoxItem.ToString().Contains(getModuleNameForGivenProduct(element.Name))))
                            {
                                ListBoxItem lsBoxItem = (ListBoxItem)this.theListView.ItemContainerGenerator.ContainerFromItem(listBoxItem);

                                if (element.InnerText.Equals("selected"))
                                {
                                    lsBoxItem.Visibility = Visibility.Visible;
                                    break;

                                }
                                else
                                {
                                    lsBoxItem.Visibility = Visibility.Hidden;
                                    break;

                                }

                            }
                        }
                    }
                }

            }
        }
    }
}
