/*
 * Shows today's collected log for the logged-in user in an embedded browser. On load it builds the
 * page URL from the protocol, server address and Common.Instance.LoginID. It then copies the
 * server's cookies from the shared CookieContainer into the WinINet store for that URL and
 * navigates. Unlike the bulletin board window, it sends no explicit Cookie header and relies on
 * the WinINet store alone.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using System.Windows.Threading;

using GartaNo;
using GartaNo.Model;
using GartaNo.Util;
using System.Runtime.InteropServices;
using System.Net;
namespace Box
{
    /// <summary>
    /// CollectedLogWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CollectedLogWindow : Window
    {
        #region [  DLL INFORMATION  ]
        #region INTERNET SESSION
        [DllImport("wininet.dll", SetLastError = true, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern bool InternetSetCookie(string lpszUrlName, string lbszCookieName, string lpszCookieData);
        #endregion

        #endregion

        public CollectedLogWindow()
        {
            CyraVan.Trace2("Enter");
            InitializeComponent();

            CyraVan.Trace2("Leave");
        }

        private void setupObjectForScripting(object sender, RoutedEventArgs e)
        {
            CyraVan.Trace2("Enter");

            CyraVan.Trace2("Leave");
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            CyraVan.Trace2("Enter");

            // LoginID is inserted into the query string as is, without URL encoding.
            string url = string.Format("{0}{1}/collect/collectLogForm.jsp?term=TODAY&user_id={2}", Common.Instance.WebProtocal
                                                                                        , Common.Instance.RegConfig.WebServerIP
                                                                                        , Common.Instance.LoginID);
            
            // Cookies are looked up for the server root URI, so only cookies whose domain and path
            // match that root are returned.
            CookieCollection cols = Common.CookieContainer.GetCookies(new Uri(Common.Instance.WebProtocal + Common.Instance.RegConfig.WebServerIP));
            
            for(int i = 0; i < cols.Count; i++)
            {
                Cookie cook = cols[i];
                // This must run before Navigate so that the first request already carries the
                // session cookies.
                InternetSetCookie(url, cook.Name, cook.Value);
            }

            ColletedLogView.Navigate(url);

            CyraVan.Trace2("Leave");
        }
    }
}
