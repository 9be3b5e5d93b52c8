/*
 * Shows an exported file as a PDF in an embedded browser. Initialize stores the file model and
 * sets the title, and it must run before Loaded, because Window_Loaded reads FileInfo to build the
 * requestFilePDF.jsp address from the takeout id and hash. The application's cookies for the web
 * server are copied into the WinINet cookie store, and then the browser navigates to that address.
 */
using Box.Model;
using GartaNo.Util;
using System;
using System.Net;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media.Animation;

namespace Box.PopupWindows
{
    /// <summary>
    /// FileOpenasPDFWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class FileOpenasPDFWindow : Window
    {
        /// <summary>
        /// WinINet import. Cookies set through it become visible to WinINet-based requests in this
        /// process, such as those of the WPF WebBrowser.
        /// </summary>
        [DllImport("wininet.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern bool InternetSetCookie(string lpszUrlName, string lbszCookieName, string lpszCookieData);

        private ExportFileModel FileInfo { get; set; } = null;
        public FileOpenasPDFWindow()
        {
            InitializeComponent();
        }

        public void Initialize(ExportFileModel Info)
        {
            CyraVan.Trace2("Enter");

            if (FileInfo != null)
                FileInfo = null;

            FileInfo = Info;
            Title = string.Format("{0} - {1}", Application.Current.Resources["MainTitle-BoxS"] as string, FileInfo.Filename);

            CyraVan.Trace2("Leave");
        }


        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            CyraVan.Trace2("Enter");

            try
            {
                // Query carries the takeout id and hash, for example
                // ...requestFilePDF.jsp?id=12&hash=ab.
                string url = Common.Instance.WebProtocal + Common.Instance.RegConfig.WebServerIP + "/export/requestFilePDF.jsp"
                                                                                                + "?id=" + FileInfo.Takeout_ID
                                                                                                + "&hash=" + FileInfo.Hash;

                // Cookies are taken for the server root address, which returns those whose domain
                // and path cover it.
                CookieCollection collection = Common.CookieContainer.GetCookies(new Uri(Common.Instance.WebProtocal + Common.Instance.RegConfig.WebServerIP));

                for (int i = 0; i < collection.Count; i++)
                {
                    Cookie item = collection[i];

                    // Only name and value are passed, with no expiry, so each cookie is set for
                    // the PDF address as a session cookie.
                    InternetSetCookie(url, item.Name, item.Value);
                }

                FileOpenasPDFBrowser.Navigate(url);
            }
            catch (System.Exception ex)
            {
                CyraVan.Exception(ex.ToString());
            }

            CyraVan.Trace2("Leave");
        }

        private void Window_LocationChanged(object sender, EventArgs e)
        {
            CyraVan.Trace2("Enter");

            try
            {
            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.ToString());
            }

            CyraVan.Trace2("Leave");
        }

        private void setupObjectForScripting(object sender, RoutedEventArgs e)
        {
            CyraVan.Trace2("Enter");

            try
            {
            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.ToString());
            }

            CyraVan.Trace2("Leave");
        }
    }
}
