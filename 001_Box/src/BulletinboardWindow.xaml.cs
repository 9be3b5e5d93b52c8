/*
 * Shows the server's bulletin board page inside a WPF WebBrowser. On load, it takes the cookies
 * held in the shared Common.CookieContainer for the web server and uses them twice: it writes each
 * one to the WinINet cookie store, and it joins them into a Cookie request header for the first
 * request. While open, the window registers itself in Common.Instance.BulletinboardWindow, and it
 * clears that reference when closed. After every navigation it puts the underlying browser control
 * into silent mode so script error dialogs stay hidden.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

using System.Windows.Threading;

using GartaNo;
using GartaNo.Model;
using GartaNo.Util;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Net;

namespace Box
{
    /// <summary>
    /// BulletinboardWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class BulletinboardWindow : Window
    {
        /// <summary>
        /// Writes to the WinINet cookie store that the WebBrowser control reads, which is separate
        /// from the .NET CookieContainer.
        /// </summary>
        [DllImport("wininet.dll", SetLastError = true, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern bool InternetSetCookie(string lpszUrlName, string lbszCookieName, string lpszCookieData);
        [DllImport("kernel32.dll")]
        public static extern uint GetLastError();
        public BulletinboardWindow()
        {
            InitializeComponent();

            Common.Instance.BulletinboardWindow = this;

            BulletinboardBrowser.Navigated += BulletinboardBrowser_Navigated;            

            Title = string.Format("{0} {1}", Application.Current.Resources["MainTitle"] as string, Application.Current.Resources["Bulletinboard_title"] as string);
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // WebProtocal is joined directly to the server address with no separator, so it must
            // carry its own scheme separator; the query asks for page 0 with 10 entries.
            string strURL = Common.Instance.WebProtocal + Common.Instance.RegConfig.WebServerIP + "/notice/bulletinboard.jsp?page=0&count=10";
            CookieCollection col = Common.CookieContainer.GetCookies(new Uri(Common.Instance.WebProtocal + Common.Instance.RegConfig.WebServerIP));
            string strheader = string.Empty;
            // Each cookie is both stored in WinINet for the URL and appended to the header string
            // as its ToString() text followed by ';'.
            foreach (Cookie cook in col)
            {
                strheader += cook.ToString() + ";";

                InternetSetCookie(strURL, cook.Name, cook.Value);

                CyraVan.Debug(string.Format("$$$$$$$$$$$$$$$$$$$$$ name : {0}", cook.Name));
            }

            CyraVan.Debug(strURL);
            // The extra headers string must end with a newline; the empty target name and null
            // post data make this a plain GET in this browser.
            BulletinboardBrowser.Navigate(strURL, "", null, "Cookie: " + strheader + System.Environment.NewLine);
        }

        public void BulletinboardBrowser_Navigated(object sender, NavigationEventArgs e)
        {
            // Navigated fires after each page load, so silent mode is applied again on every
            // navigation.
            HideScriptErrors(this.BulletinboardBrowser, true);
        }

        // 스크립트 오류 표시 방지
        public void HideScriptErrors(WebBrowser wb, bool Hide)
        {
            // Reads the private COM browser field of WPF's WebBrowser by reflection; if the field
            // is absent or not yet created, the method returns without effect.
            FieldInfo fiComWebBrowser = typeof(WebBrowser).GetField("_axIWebBrowser2", BindingFlags.Instance | BindingFlags.NonPublic);
            if (fiComWebBrowser == null) return;
            object objComWebBrowser = fiComWebBrowser.GetValue(wb);
            if (objComWebBrowser == null) return;
            objComWebBrowser.GetType().InvokeMember("Silent", BindingFlags.SetProperty, null, objComWebBrowser, new object[] { Hide });
        }

        private void Window_LocationChanged(object sender, EventArgs e)
        {
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Clearing the shared reference tells other code that the window is gone.
            Common.Instance.BulletinboardWindow = null;
        }

        private void setupObjectForScripting(object sender, RoutedEventArgs e)
        {

        }
    }
}
