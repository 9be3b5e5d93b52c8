/*
 * Hosts a WebBrowser that loads a server-side search page for the mounted shares and lets that
 * page open result files locally. Initialize stores the search text and registers the window in
 * Common.Instance.SearchWindow. Window_Loaded then builds the query URL from
 * Common.Instance.cifsInfos, copies the server cookies into WinINet and navigates. Later searches
 * arrive through Common.Instance.OnSearch_Refresh and are handed to the loaded page's script
 * instead of reloading it. The page calls back through HtmlInternalClass, which opens only paths
 * under a mounted share; for editing it first checks the lock, creates a revision and takes the
 * lock through GrpClient.BridgeWrapper.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Windows.Shapes;
using Microsoft.Win32;
using System.Net;
using System.IO;
using System.Security.Cryptography;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using GartaNo.Util;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Box.Model;
using System.Windows.Threading;
using System.Reflection;
using System.Windows.Controls.Primitives;
using System.Threading;

namespace Box
{
    /// <summary>
    /// Carries the replacement search text from the OnSearch_Refresh event to Refresh_Search.
    /// </summary>
    public class SearchTextEventArgs : EventArgs
    {
        public string _searchText { get; set; }
    }

    /// <summary>
    /// SearchWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SearchWindow : Window
    {
        /// <summary>
        /// Stores a cookie for a URL in the WinINet store, which the WebBrowser control reads, so
        /// requests the page makes send that cookie.
        /// </summary>
        [DllImport("wininet.dll", CharSet = CharSet.Auto, SetLastError = true)]       
        public static extern bool InternetSetCookie(string lpszUrlName, string lbszCookieName, string lpszCookieData);

        /// <summary>
        /// Initialize sets this and Window_Loaded reads it once as searchKey, so changes made after
        /// loading do not reach the page.
        /// </summary>
        public string InputText = "";
        private SearchViewModel SearchViewControl = new SearchViewModel();
        public SearchWindow()
        {
            CyraVan.Trace2("Enter", MethodBase.GetCurrentMethod().Name);
            InitializeComponent();
            this.DataContext = SearchViewControl;
            // Window_Closed removes this handler again; removal with a new delegate works because
            // delegates to the same method on the same instance compare equal.
            Common.Instance.OnSearch_Refresh += new EventHandler<SearchTextEventArgs>(Refresh_Search);
            // Reapplies script-error suppression after each navigation, because HideScriptErrors
            // does nothing while the underlying COM browser is still null.
            this.WebSearchBrowser.Navigated += new NavigatedEventHandler(WebSearchBrowser_Navigated);
            CyraVan.Trace2("Leave", MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Exposes HtmlInternalClass to page script as window.external, which is how the search
        /// page reaches LocalFileOpen and EditFileOpen.
        /// </summary>
        private void setupObjectForScripting(object sender, RoutedEventArgs e)
        {
            CyraVan.Trace2("Enter", MethodBase.GetCurrentMethod().Name);
            ((WebBrowser)sender).ObjectForScripting = new HtmlInternalClass();
            CyraVan.Trace2("Leave", MethodBase.GetCurrentMethod().Name);
        }

        public void WebSearchBrowser_Navigated(object sender, NavigationEventArgs e)
        {
            HideScriptErrors(WebSearchBrowser, true);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            CyraVan.Trace2("Enter", MethodBase.GetCurrentMethod().Name);

            string SearchUrlString = Common.Instance.WebProtocal + Common.Instance.RegConfig.WebServerIP + "/search/searchForm.jsp?";
            string SearchMountInfo = "";

            //CIFS Mount 정보
            int mountcount = Common.Instance.cifsInfos.Count();

            // Builds one path=<share>|<local root> pair per mount, joined by "&" with none after
            // the last. For share \\srv\docs on letter Z the pair is path=%2F%2Fsrv%2Fdocs|Z. With
            // WrapupDrivesMount the local root becomes "<wrap letter>:/<label>", e.g. W:/docs
            // encodes as W%3A%2Fdocs.
            for (int i = 0; i < mountcount; i++)
            {
                string getMountPath = Common.Instance.cifsInfos[i].Path;

                string mountWithSlashPath = getMountPath.Replace('\\', '/');

                string MountInfo = "";
                string realmountPath = string.Empty;

                if (Common.Instance.UIThema.WrapupDrivesMount)
                    realmountPath = Common.Instance.WrapupDriveMount_Letter + ":/" + Common.Instance.cifsInfos[i].Label;
                else
                    realmountPath = Common.Instance.cifsInfos[i].Letter;

                if (i == mountcount - 1)
                    MountInfo = "path=" + WebUtility.UrlEncode(mountWithSlashPath) + "|" + WebUtility.UrlEncode(realmountPath);
                else
                    MountInfo = "path=" + WebUtility.UrlEncode(mountWithSlashPath) + "|" + WebUtility.UrlEncode(realmountPath) + "&";

                SearchMountInfo += MountInfo;
            }

            // With no mounts SearchMountInfo is still empty here, so the query begins with
            // "&searchKey=".
            SearchMountInfo = SearchMountInfo + "&searchKey=" + WebUtility.UrlEncode(this.InputText);

            SearchMountInfo = SearchMountInfo + "&pageSize=10&pageNum=1&userId="+Common.Instance.LoginID;

            string UrlString = SearchUrlString + SearchMountInfo;

            CookieCollection SessionCookie;
            // Cookies are looked up for the server root but written against the full search URL,
            // so the browser's request for searchForm.jsp carries the cookies the app holds in
            // Common.CookieContainer.
            SessionCookie = Common.CookieContainer.GetCookies(new Uri(Common.Instance.WebProtocal + Common.Instance.RegConfig.WebServerIP));
            for (int i = 0; i < SessionCookie.Count; i++)
            {
                Cookie setCookie = SessionCookie[i];
                InternetSetCookie(UrlString, setCookie.Name, setCookie.Value);
            }

            CyraVan.Debug(UrlString);
            WebSearchBrowser.Navigate(UrlString);

            CyraVan.Trace2("Leave", MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Must run before the window loads, because Window_Loaded reads InputText.
        /// Common.Instance.SearchWindow then points at this window until Window_Closed clears it.
        /// </summary>
        public void Initialize(string text)
        {
            CyraVan.Trace2("Enter", MethodBase.GetCurrentMethod().Name);
            InputText = text;
            Common.Instance.SearchWindow = this;
            CyraVan.Trace2("Leave", MethodBase.GetCurrentMethod().Name);
        }

        private void Window_LocationChanged(object sender, EventArgs e)
        {
            CyraVan.Trace2("Enter", MethodBase.GetCurrentMethod().Name);
            CyraVan.Trace2("Leave", MethodBase.GetCurrentMethod().Name);
        }
        
        private void Window_Closed(object sender, EventArgs e)
        {
            CyraVan.Trace2("Enter", MethodBase.GetCurrentMethod().Name);
            try
            {
                // Exceptions here are only logged, so the trace and the rest of closing still run.
                Common.Instance.OnSearch_Refresh -= new EventHandler<SearchTextEventArgs>(Refresh_Search);
                Common.Instance.SearchWindow = null;
            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.ToString());
            }
            CyraVan.Trace2("Leave", MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Runs on each OnSearch_Refresh raise and passes the new text into the current page, which
        /// searches again without renavigating.
        /// </summary>
        private void Refresh_Search(object sender, SearchTextEventArgs arg)
        {
            CyraVan.Trace2("Enter", MethodBase.GetCurrentMethod().Name);
            
            try
            {
                SearchTextEventArgs eventArgs = new SearchTextEventArgs();
                eventArgs = arg;

                ExecJavascript(eventArgs._searchText);
            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.ToString());
            }

            CyraVan.Trace2("Leave", MethodBase.GetCurrentMethod().Name);
        }
        
        /// <summary>
        /// Calls the page's global searchFromCS with one string. If the page is not loaded or lacks
        /// that function, InvokeScript throws and the exception is only logged.
        /// </summary>
        private void ExecJavascript(string sValue1)
        {
            CyraVan.Trace2("Enter", MethodBase.GetCurrentMethod().Name);
            try
            {
                WebSearchBrowser.InvokeScript("searchFromCS", new object[] { sValue1 });

            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.ToString());
            }
            CyraVan.Trace2("Leave", MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Minimal COM declaration of the OLE service-provider interface, which SetSilent uses to
        /// ask the document for its hosting browser. PreserveSig makes QueryService return the raw
        /// HRESULT instead of throwing.
        /// </summary>
        [System.Runtime.InteropServices.ComImport, System.Runtime.InteropServices.Guid("6D5140C1-7436-11CE-8034-00AA006009FA"),
        System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
        interface IOleServiceProvider
        {
            [System.Runtime.InteropServices.PreserveSig]
            int QueryService(
            [System.Runtime.InteropServices.In] ref Guid guidService,
            [System.Runtime.InteropServices.In] ref Guid riid,
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)] out object ppvObject);
        }

        /// <summary>
        /// Error Message Handling
        /// </summary>
        /// <param name="wb"></param>
        /// <param name="Hide"></param>
        public void HideScriptErrors(WebBrowser wb, bool Hide)
        {
            // Reads the WPF WebBrowser's private ActiveX field by reflection and sets its Silent
            // property late-bound; true suppresses script error dialogs. The method quietly does
            // nothing if the field is absent or still null.
            FieldInfo fiComWebBrowser = typeof(WebBrowser).GetField("_axIWebBrowser2", BindingFlags.Instance | BindingFlags.NonPublic);
            if (fiComWebBrowser == null) return;
            object objComWebBrowser = fiComWebBrowser.GetValue(wb);
            if (objComWebBrowser == null) return;
            objComWebBrowser.GetType().InvokeMember("Silent", BindingFlags.SetProperty, null, objComWebBrowser, new object[] { Hide });
        }

        /// <summary>
        /// Error Message Handling
        /// </summary>
        /// <param name="browser"> The BrowserControl </param>
        /// <param name="silent"> true значивает ошибки скрыты </param>
        public static void SetSilent(WebBrowser browser, bool silent)
        {
            if (browser == null)
                throw new ArgumentNullException("browser");

            // get an IWebBrowser2 from the document
            IOleServiceProvider sp = browser.Document as IOleServiceProvider;
            // A document that does not implement the service provider, such as none loaded yet,
            // leaves the setting unchanged.
            if (sp != null)
            {
                Guid IID_IWebBrowserApp = new Guid("0002DF05-0000-0000-C000-000000000046");
                Guid IID_IWebBrowser2 = new Guid("D30C1661-CDAF-11d0-8A3E-00C04FC9E26E");

                object webBrowser;
                // The returned HRESULT is ignored; only a non-null result is used.
                sp.QueryService(ref IID_IWebBrowserApp, ref IID_IWebBrowser2, out webBrowser);
                if (webBrowser != null)
                {
                    // PutDispProperty assigns Silent through IDispatch on the returned browser
                    // object.
                    webBrowser.GetType().InvokeMember("Silent", BindingFlags.Instance | BindingFlags.Public | BindingFlags.PutDispProperty, null, webBrowser, new object[] { silent });
                }
            }
        }
    }

    /// <summary>
    /// ComVisible is required for an object assigned to ObjectForScripting, and every public method
    /// here becomes callable from page script.
    /// </summary>
    [ComVisibleAttribute(true)]
    public class HtmlInternalClass
    {
        public void LocalFileOpen(string title)
        {
            CyraVan.Trace2("Enter", MethodBase.GetCurrentMethod().Name);

            // Refuses paths outside the mounted shares, logging a warning instead of starting
            // anything.
            if (!IsInMountedShare(title))
            {
                CyraVan.Warrning(string.Format("Search file is not in a mounted share : {0}", title));
                CyraVan.Trace2("Leave", MethodBase.GetCurrentMethod().Name);
                return;
            }

            try
            {
                var processInfo = Process.Start(@title);

            }
            catch (Exception ex)
            {
                // Only start failures with this one HResult fall back to the shell's Open With
                // dialog for the same path; any other failure is swallowed without logging.
                if (ex.HResult == -2147467259)
                {
                    try
                    {
                        Process.Start("RUNDLL32.EXE", "shell32.dll,OpenAs_RunDLL " + title);
                    }
                    catch (Exception _ex)
                    {
                        CyraVan.Exception(_ex.ToString());
                    }
                }
            }
            CyraVan.Trace2("Leave", MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Resolves the path with GetFullPath, so relative paths count against the current
        /// directory. It accepts the path if it lies under any mount's local root or its share
        /// path. Null, empty or malformed paths, or an empty cifsInfos, give false.
        /// </summary>
        private static bool IsInMountedShare(string path)
        {
            if (string.IsNullOrEmpty(path)) return false;
            string fullPath;
            try { fullPath = System.IO.Path.GetFullPath(path); }
            catch (Exception) { return false; }

            foreach (var info in Common.Instance.cifsInfos)
            {
                string driveRoot = Common.Instance.UIThema.WrapupDrivesMount
                    ? Common.Instance.WrapupDriveMount_Letter + ":/" + info.Label
                    : info.Letter;
                if (IsUnderRoot(fullPath, driveRoot) || IsUnderRoot(fullPath, info.Path)) return true;
            }
            return false;
        }

        private static bool IsUnderRoot(string fullPath, string root)
        {
            if (string.IsNullOrEmpty(root)) return false;
            // Normalises the root to backslashes without a trailing one, and turns a bare letter
            // into a drive. "Z:/docs" becomes "Z:\docs", "Z" becomes "Z:" and "Z:\" becomes "Z:".
            string normalizedRoot = root.Replace('/', '\\').TrimEnd('\\');
            if (normalizedRoot.Length == 1) normalizedRoot += ":";
            // The appended backslash means "Z:\docs\a.txt" matches root Z:/docs while
            // "Z:\docsold\a.txt" and the root itself do not; the match ignores case.
            return fullPath.StartsWith(normalizedRoot + "\\", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Opens a search result for editing: it checks the path, asks the lock service whether the
        /// file is locked, creates a revision, takes the lock and only then starts the file.
        /// </summary>
        public void EditFileOpen(string WebData)
        {
            CyraVan.Trace2("Enter", MethodBase.GetCurrentMethod().Name);

            try
            {
                // Each doubled backslash becomes one, so C:\\dir\\f.txt becomes C:\dir\f.txt; a
                // leading \\ also collapses to a single backslash.
                string PensivePath = WebData.Replace(@"\\", @"\");
                if (!IsInMountedShare(PensivePath))
                {
                    CyraVan.Warrning(string.Format("Search file is not in a mounted share : {0}", PensivePath));
                    CyraVan.Trace2("Leave", MethodBase.GetCurrentMethod().Name);
                    return;
                }
                // IsLocked answers with JSON that is parsed into LockFileData. Unparsable JSON, or
                // a null Result or Locked, throws into the outer catch, which only logs.
                string Lock = GrpClient.BridgeWrapper.IsLocked(PensivePath);

                var jsonParse = JObject.Parse(Lock);
                var json = JsonConvert.DeserializeObject<LockFileData>(jsonParse.ToString());

                bool bLock = false;
                // The file counts as locked only when both Result and Locked are "TRUE" in any
                // case. A Result other than TRUE counts as unlocked, so editing proceeds.
                if (json.Result.ToUpper().Equals("TRUE"))
                {
                    if (json.Locked.ToUpper().Equals("TRUE")) bLock = true;
                }

                if (!bLock)
                {
                    string nCreateValue = "";
                    string res = "";
                    jsonParse = null;

                    // A return of 0 means failure, a negative value means the file matches its
                    // last revision and a positive value means a revision was made. The outcome is
                    // only logged; opening continues in every case.
                    int nRevisionCreateFlag = GrpClient.BridgeWrapper.CreateRevision(PensivePath, "");

                    if (nRevisionCreateFlag == 0) nCreateValue = "Fail Create revision";
                    else if (nRevisionCreateFlag < 0) nCreateValue = "Same as the last revision file";
                    else nCreateValue = "Create revision file";

                    CyraVan.Info(string.Format("Search file create revision : {0}", nCreateValue));

                    // The file is started only if this lock request's Result is TRUE in any case;
                    // otherwise a warning is logged.
                    string Editedyesorno = GrpClient.BridgeWrapper.OpenWithLock(PensivePath);
                    jsonParse = JObject.Parse(Editedyesorno);

                    var NewjsonParse = JsonConvert.DeserializeObject<LockFileData>(jsonParse.ToString());
                    res = NewjsonParse.Result;

                    if (res.ToUpper().Equals("TRUE"))
                    {
                        try
                        {
                            // Waits half a second, then starts the file and refreshes Explorer;
                            // the refresh is skipped if starting throws.
                            Thread.Sleep(500);

                            var processInfo = Process.Start(@PensivePath);
                            Common.RefreshWindowsExplorer();
                        }
                        catch (Exception ex)
                        {
                            // The same single-HResult fallback to Open With as in LocalFileOpen;
                            // other start failures are swallowed.
                            if (ex.HResult == -2147467259)
                            {
                                try
                                {
                                    Process.Start("RUNDLL32.EXE", "shell32.dll,OpenAs_RunDLL " + PensivePath);
                                }
                                catch (Exception eex)
                                {
                                    CyraVan.Exception(eex.ToString());
                                }
                            }
                        }
                    }
                    else
                    {
                        CyraVan.Warrning(string.Format("Search file openwithlock fail : {0}", PensivePath));
                    }
                }
                else
                {
                    // A locked file is never opened; only this warning is written.
                    CyraVan.Warrning(string.Format("파일 상태 잠금 : {0} ", PensivePath));

                }
            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.ToString());
            }
            CyraVan.Trace2("Leave", MethodBase.GetCurrentMethod().Name);
        }
    }
}
