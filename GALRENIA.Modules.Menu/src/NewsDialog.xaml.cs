/*
 * A news window. On construction it restores the show-news checkbox from the NEWS entry in the
 * Navigator module's XML settings. It then sends a test GET to the news feed and shows the item
 * list only when the response status is OK; otherwise it shows an error message. Article links
 * open in the default browser only when they are absolute http or https URIs. Toggling the
 * checkbox writes "yes" or "no" back to the NEWS entry.
 */
using System;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Xml;
using System.Windows.Documents;
using System.Diagnostics;
using System.Net;
using System.Windows.Controls;
using System.IO;

namespace GALRENIA.Modules.Menu
{
	/// <summary>
	/// Interaction logic for NewsDialog.xaml
	/// </summary>
	public partial class NewsDialog : Window
	{
		private Uri m_image;
        
		public NewsDialog()
		{
			this.InitializeComponent();
            
            try
            {
                XmlNodeList root = Navigator.NavigatorModule.CreateXmlDocObjects().ChildNodes;
                
                foreach (XmlNode node in root)
                {
                    // Only the first NEWS node whose first child reads "yes" or "no" sets the
                    // checkbox. Any other value leaves the XAML default and scanning continues.
                    if (node.Name == "NEWS" && node.FirstChild.InnerText == "yes")
                    {
                        chkBoxNewsShowStatus.IsChecked = true;
                        break;
                    }
                    else
                    {
                        if (node.Name == "NEWS" && node.FirstChild.InnerText == "no")
                        {
                            chkBoxNewsShowStatus.IsChecked = false;
                            break;
                        }
                    }
                }

                // Any exception in this block, including one from reading the settings above,
                // jumps to the catch, which hides the list. HttpWebRequest throws WebException for
                // error statuses.
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create("https://news.example/en/feed/");
                request.Method = "GET";
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    HttpStatusCode status = response.StatusCode;
                    if (response != null && status.ToString() == "OK")
                    {
                        // The list appears only here; a non-OK status that does not throw leaves
                        // the XAML defaults.
                        lstItems.Visibility = Visibility.Visible;
                        NoInternetAccessMsg.Visibility = Visibility.Collapsed;
                    }
                }
            }
            catch(Exception ex)
            {
                Console.WriteLine("Exception in accessing the URL : " + ex.Message);
                lstItems.Visibility = Visibility.Collapsed;
                // The title shows the requested feed address, then the exception text.
                titleTxtBlock.Text = "For the requested URL : https://news.example/en/feed/ \n" + ex.Message;
                NoInternetAccessMsg.Visibility = Visibility.Visible;
            }
            
            
            // The icon is set after the try/catch, so it loads whether or not the feed was
            // reached.
            m_image = new Uri(@"pack://application:,,,/GALRENIA.Resources;component/Images/obsaria_lite.ico", UriKind.RelativeOrAbsolute);
            this.Icon = BitmapFrame.Create(m_image);
		}

        private void lnkToArticle_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The article address is stored in the Hyperlink's Tag. A non-Hyperlink sender
                // gives null, which throws and is caught below.
                string val = ((sender as Hyperlink).Tag as string);
                if (string.IsNullOrWhiteSpace(val))
                    return;

                Uri articleUri;
                // A value without a scheme, such as a bare host name, fails the absolute parse. A
                // file URI parses but fails the scheme check. Both are logged and ignored.
                if (!Uri.TryCreate(val.Trim(), UriKind.Absolute, out articleUri) ||
                    (articleUri.Scheme != Uri.UriSchemeHttp && articleUri.Scheme != Uri.UriSchemeHttps))
                {
                    Console.WriteLine("Error while opening the URL : unsupported link " + val);
                    return;
                }

                Process.Start(articleUri.AbsoluteUri);
            }
            catch(Exception ex)
            {
                Console.WriteLine("Error while opening the URL : " + ex.Message);
            }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void SetNewsShowStatus(object sender, RoutedEventArgs e)
        {
            string status = null;
            CheckBox chkbox = sender as CheckBox;
            // IsChecked is a nullable bool, so an indeterminate (null) state maps to "no", the
            // same as false.
            if(chkbox.IsChecked == true)
            {
                status = "yes";
            }
            else
            {
                status = "no";
            }

            try
            {
                // A failure here is only logged, so the checkbox keeps its new state even if the
                // value was not saved.
                Navigator.NavigatorModule.ReadUpdateXmlDocObjects("NEWS", status);
            }
            catch(Exception ex)
            {
                Console.WriteLine("Exception in Creating or Accessing XML file : " + ex.Message);
            }
        }
	}
}
