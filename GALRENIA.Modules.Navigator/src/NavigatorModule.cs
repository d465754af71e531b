/*
 * Shows the navigator view and manages a per-user XML settings file through static members.
 * Initialize registers the view type with the container, resolves the presentation model and adds
 * its view to the navigator region. The static helpers share one XmlDocument, and
 * CreateXmlDocObjects reloads it from disk on every call, so an edit must be saved with
 * SaveUserConfigFile before the next call or it is lost.
 */
using GALRENIA.Modules.PageManager.Core;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.Regions;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.PageManager;
using System.Xml;
using System.IO;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;
using GALRENIA.Resources;

namespace GALRENIA.Modules.Navigator
{
    /// <summary>
    /// The dependency makes the module loader initialize PageManagerModule before this module.
    /// </summary>
    [Module(ModuleName = "NavigatorModule")]
    [ModuleDependency("PageManagerModule")]
    public class NavigatorModule : IModule
    {
        private readonly IUnityContainer m_container;
        private readonly IRegionManager m_regionManager;
        private readonly IEventAggregator m_eventAggregator;
        /// <summary>
        /// Every caller shares this document; the null resolver keeps Load from fetching external
        /// resources such as DTDs.
        /// </summary>
        public static XmlDocument xmlDoc = new XmlDocument { XmlResolver = null };
        public static XmlNode ParentNode;
        public static XmlNode MifareNode;
        /// <summary>
        /// The view sets this to the ID of the page the user last picked.
        /// </summary>
        public static string moduleName;
        

        public static string userConfigFilePath = Strings.APP_DATA_PATH + "\\" + "RFIDDiscoverUserConfiguration.xml";
        public NavigatorModule(IUnityContainer container, IRegionManager regionManager,
                                   IEventAggregator eventAggregator)
        {
            m_container = container;
            m_regionManager = regionManager;
            m_eventAggregator = eventAggregator;
        }

        public void Initialize()
        {
            RegisterViewsAndServices();
            // Registration runs first so that any INavigatorView requested while the container
            // builds the model resolves to NavigatorView.
            var navigatorPresModel = m_container.Resolve<NavigatorPresentationModel>();
            var navigatorRegion = m_regionManager.Regions["NavigatorRegion"];
            navigatorRegion.Add(navigatorPresModel.View);
            navigatorRegion.Activate(navigatorPresModel.View);
        }

        private void RegisterViewsAndServices()
        {
            
            m_container.RegisterType<INavigatorView, NavigatorView>();  
        }
        public static XmlNode CreateXmlDocObjects()
        {

            // A default file is written only when none exists. It holds a news section whose
            // start-up flag is yes and a product section with five entries, each marked selected.
            if (!File.Exists(userConfigFilePath))
            {
                using (XmlWriter writer = XmlWriter.Create(userConfigFilePath))
                {
                    {
                        writer.WriteStartElement("RFIDDiscover");


                        writer.WriteStartElement("NEWS");
                        writer.WriteElementString("ShowOnStartUp", "yes");
                        writer.WriteEndElement();

                        writer.WriteStartElement("MIFARE");
                        writer.WriteElementString("Ultralight", "selected");
                        writer.WriteElementString("Classic", "selected"); 
                        writer.WriteElementString("Plus", "selected");
                        writer.WriteElementString("IDentity", "selected"); 
                        writer.WriteElementString("DESFire", "selected"); 
                        writer.WriteEndElement();

                        writer.WriteEndElement();
                        writer.Flush();
                    }
                }
            }
            // Load replaces every node, so unsaved in-memory edits are dropped and nodes fetched
            // by an earlier call are no longer in the tree.
            xmlDoc.Load(userConfigFilePath);
            //Loading the user config file every time the CreateXmlDocObjects() function is called.
            ParentNode = xmlDoc.DocumentElement;
            return ParentNode;

        }

        /// <summary>
        /// Works only on the root's first child. If its name equals scenario, "read" returns its
        /// first child's text, and any other operation is stored there and "" is returned. If the
        /// name differs and that child has no next sibling, a scenario element with a ShowOnStartUp
        /// child is put in front, set to "yes" for a read or to the operation otherwise, and "yes"
        /// is returned. In every other case nothing changes and "" is returned. With the default
        /// file, ("NEWS", "read") returns "yes".
        /// </summary>
        public static string ReadUpdateXmlDocObjects(string scenario, string operation)
        {
            string messageWindowFlag = "";
            XmlNode UpdateNode = CreateXmlDocObjects().FirstChild;
            if (UpdateNode.Name == scenario)
            {
                if (operation == "read")
                {
                    messageWindowFlag = UpdateNode.FirstChild.InnerText;
                }
                else
                {
                    UpdateNode.FirstChild.InnerText = operation;
                    SaveUserConfigFile();
                }
            }
            else if (UpdateNode.NextSibling == null)
            {
                //Add "Scenario Name" as a child node to "NEWS" element.
                XmlNode scenarioNode = xmlDoc.CreateNode(XmlNodeType.Element, scenario, null);
                // Each step saves before the next CreateXmlDocObjects call, because that call
                // reloads the file and would otherwise drop the node just added.
                CreateXmlDocObjects().PrependChild(scenarioNode);
                NavigatorModule.SaveUserConfigFile();
                //Add "ShowOnStartUP" as a child node to "Scenario Name" element.
                XmlNode child = xmlDoc.CreateNode(XmlNodeType.Element, "ShowOnStartUp", null);
                // After the reload the prepended scenario element is the root's first child, so
                // the new flag goes under it.
                CreateXmlDocObjects().FirstChild.AppendChild(child);
                NavigatorModule.SaveUserConfigFile();
                //Update the element value
                if (operation == "read")
                {
                    CreateXmlDocObjects().FirstChild.FirstChild.InnerText = "yes";
                }
                else
                {
                    CreateXmlDocObjects().FirstChild.FirstChild.InnerText = operation;
                }
                SaveUserConfigFile();
                messageWindowFlag = "yes";
            }

            return messageWindowFlag;
        }

        public static void SaveUserConfigFile()
        {
            xmlDoc.Save(userConfigFilePath);
        }
        /// <summary>
        /// Builds a black Calibri TextBlock of size 12 with 20-unit margins that carries a fixed
        /// full-version notice.
        /// </summary>
        public static TextBlock CreateTxtBlockWithMsg(string moduleTreeNodeName)
        {

            var message = "This feature is supported in Full version of RFIDDiscover application. " +
                "\nFor more details, check https://www.vendor.example/en/products/tools/";

            var textblock = new TextBlock
            {
                Text = message,
                Foreground = new SolidColorBrush(Colors.Black),
                FontSize = 12,
                FontFamily = new FontFamily("Calibri"),
                Margin = new Thickness(20, 20, 20, 20)
            };
            return textblock;

        }

    }
}
