using BoxMegaGUI.Model;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using System.Reflection;
using Microsoft.Win32;
using System.IO;
using GartaNo.Util;

namespace BoxMegaGUI.ViewModel
{
    /// <summary>
    /// The parameterless constructor is private, so outside code must use the public one, which
    /// always runs SetInfo.
    /// </summary>
    public class ProductModule : ModelBase
    {
        #region enum
        /// <summary>
        /// Chooses how SetInfo finds the build date: DotNet tries the assembly version first, and
        /// every other value uses the file's creation date.
        /// </summary>
        public enum Type
        {
            None = 0,
            DotNet,
            Win32
        }
        #endregion
        #region field
        private string _fullPath = string.Empty;
        private ProductModule.Type _Type = ProductModule.Type.None;
        private string _description = string.Empty;
        private bool _isShowBuildInfo = false;
        private string _displayName = string.Empty;
        private string _displayVersion = string.Empty;
        private string _displayBuild = string.Empty;
        #endregion

        #region 생성자
        private ProductModule()
        {

        }
        public ProductModule(ProductModule.Type type,string module_full_path, string display_name,bool isShowBuildInfo = true)
        {
            IsShowBuildInfo = isShowBuildInfo;
            _Type = type;
            _fullPath = module_full_path;
            DisplayName = display_name;        
            // SetInfo runs last so it sees the type and path set above; any error inside it is
            // swallowed and leaves the version and build empty.
            SetInfo();
        }
        #endregion



        #region property
        public string Description
        {
            get { return _description; }
            set
            {
                _description = value;
                OnPropertyChanged(nameof(Description));
            }
        }

        public bool IsShowBuildInfo
        {
            get { return _isShowBuildInfo; }
            set
            {
                _isShowBuildInfo = value;
                OnPropertyChanged(nameof(IsShowBuildInfo));
            }
        }
        public string DisplayName
        {
            get { return _displayName; }
            set
            {
                _displayName = value;
                OnPropertyChanged(nameof(DisplayName));
            }
        }

        public string DisplayVersion
        {
            get { return _displayVersion; }
            set
            {
                _displayVersion = value;
                OnPropertyChanged(nameof(DisplayVersion));
            }
        }

        public string DisplayBuild
        {
            get { return _displayBuild; }
            set
            {
                _displayBuild = value;
                OnPropertyChanged(nameof(DisplayBuild));
            }
        }
        #endregion

        /// <summary>
        /// 파일이 없거나 오허시에 데이터 클리어
        /// </summary>
        /// <param name="msg"></param>
        public void SetException(string msg)
        {
            // Shows the message in place of the version, empties the build text and hides the
            // build line.
            DisplayVersion = msg;
            DisplayBuild = string.Empty;
            IsShowBuildInfo = false;
        }

        /// <summary>
        /// 윈클 버전 파일 에서 표시 하는 루틴 추가 
        /// </summary>
        public void SetVersionInfo()
        {
            // These defaults remain when version.txt is missing.
            DisplayVersion = "v2.0.0";
            DisplayBuild = string.Empty;
            IsShowBuildInfo = false;

            string filePath = @"C:\Program Files\FilingBox MEGA2 v2\version.txt";

            // Only the first line of the file is used, because the loop breaks after it; an empty
            // file keeps "v2.0.0" while the build date below is still set. A first line of "2.1.3"
            // yields "Version: v2.1.3" under the "Windows Client" line.
            if (File.Exists(filePath))
            {
                string[] readText = File.ReadAllLines(filePath);

                foreach (string s in readText)
                {
                    DisplayVersion = $"Windows Client \r\n " +
                                     $"            Version: v{s}";
                    break;
                }
               
                // The date shown is the file's creation time formatted as yyyy-MM-dd, not anything
                // read from its content.
                System.DateTime creationTime = File.GetCreationTime(@"C:\\Program Files\\FilingBox MEGA2 v2\\version.txt");

                string formattedDate = creationTime.ToString("yyyy-MM-dd");

                DisplayBuild = $"Date : {formattedDate}";

                // The build line stays hidden even though DisplayBuild now holds a date.
                IsShowBuildInfo = false;
            }

            
        }

        /// <summary>
        /// 모듈 정보 HOT
        /// </summary>
        public void SetInfo()
        {
           
                try
                {
                    // An empty or missing path makes these calls throw, so SetInfo ends in the
                    // catch with nothing set; for the service module built with an empty
                    // serverPath, the SetVersionInfo call that follows supplies the text.
                    FileInfo fi = new FileInfo(_fullPath);
                    FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(_fullPath);
                    DateTime dt = fi.CreationTime;

                    if(_Type == Type.DotNet)
                    {
                        // Assembly.LoadFrom loads the file into the current process; a file that
                        // is not a .NET assembly throws BadImageFormatException and ends in the
                        // catch.
                        string imageRuntimeVersion = Assembly.LoadFrom(_fullPath).ImageRuntimeVersion;
                        System.Version imageVersion = Assembly.LoadFrom(_fullPath).GetName().Version;
                        DateTime buildDate = DateTime.Now;
                        DateTime basDt = new DateTime(2000, 1, 1);
                        TimeSpan ts = dt - basDt;
                        // The version's Build number is decoded as days after 2000-01-01 only if
                        // it is at least the file's age in such days minus 10. For a file created
                        // 8776 days after that base, days is 8766: Build 8770 is decoded, while
                        // Build 3 falls back to the creation date.
                        int days = ts.Days - 10;
                        bool result = false;
                        if (imageVersion.Build < days) result = false;
                        else
                            result = Get_BuildDateTime(imageVersion, out buildDate);

                        if (result == true)
                        {
                            string strDisplayBuild = string.Format("{0:0000}-{1:00}-{2:00}", buildDate.Year, buildDate.Month, buildDate.Day);
                            DisplayBuild = strDisplayBuild;
                        }
                        else
                        {
                            string strDisplayBuild = string.Format("{0:0000}-{1:00}-{2:00}", dt.Year, dt.Month, dt.Day);
                            DisplayBuild = strDisplayBuild;
                        }
                        // In both branches the version text comes from the file's version resource
                        // and is null when the file has none.
                        DisplayVersion = fvi.FileVersion;
                    }
                    else
                    {
                        DisplayBuild = string.Format("{0:0000}-{1:00}-{2:00}", dt.Year, dt.Month, dt.Day);
                        DisplayVersion = fvi.FileVersion;
                    }
                   
                }
                catch(Exception)
                {

                }
           

        }

        /// <summary>
        /// Build gives the days after 2000-01-01 and Revision gives the seconds after midnight
        /// divided by two. Build 8770 with Revision 21600 gives 8770 days after the base at
        /// 12:00:00; a null version returns false with buildDateTime left at the current time.
        /// </summary>
        public bool Get_BuildDateTime(System.Version version, out DateTime buildDateTime)
        {
            buildDateTime = DateTime.Now;

            if (version == null)
            {
                return false;
            }

            int addDays = version.Build;
            DateTime buildDate = new DateTime(2000, 1, 1).AddDays(addDays);

            int addSeconds = version.Revision;
            addSeconds = addSeconds * 2;
            buildDate = buildDate.AddSeconds(addSeconds);

            // GMT(+9) 시간 -> GMT (+9) + Daylith Saving Time(Br)
            DaylightTime daylgihtTime = TimeZone.CurrentTimeZone.GetDaylightChanges(buildDate.Year);
            // When the decoded time falls inside the local daylight-saving period, its delta is
            // added; in a zone without daylight saving nothing is added.
            if (TimeZone.IsDaylightSavingTime(buildDate, daylgihtTime))
                buildDate = buildDate.Add(daylgihtTime.Delta);

            buildDateTime = buildDate;

            return true;
        }
        /// <summary>
        /// Reads the link time stamp from a PE header: the 32-bit value at offset 60 is the header
        /// offset, and the stamp lies 8 bytes past it as seconds since the 1970 UTC epoch. Only
        /// 2048 bytes are read, so a header offset above 2036 makes ToInt32 throw. The result is
        /// converted to target, or to the local zone when target is null.
        /// </summary>
        public DateTime GetLinkerTime(string full_path, TimeZoneInfo target = null)
        {

            var filePath = full_path;
            var buffer = new byte[2048];

            using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                stream.Read(buffer, 0, 2048);

            var i = System.BitConverter.ToInt32(buffer, 60);
            var secondsSince1970 = System.BitConverter.ToInt32(buffer, i + 8);
            var epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

            var linkTimeUtc = epoch.AddSeconds(secondsSince1970);
            var tz = target ?? TimeZoneInfo.Local;
            var localTime = TimeZoneInfo.ConvertTimeFromUtc(linkTimeUtc, tz);

            return localTime;
        }
    }

    /// <summary>
    /// 제품 정보 창 뷰모델
    /// </summary>
    public class ProductInformationWindowViewModel : ViewModelBase
    {
        #region reg
        /// <summary>
        /// Key under HKEY_LOCAL_MACHINE that GetRegValue opens read-only to find the service
        /// executable.
        /// </summary>
        readonly string reg_ServiceRoot = @"SYSTEM\CurrentControlSet\Services\FBMEGAS";
        #endregion

        #region field
        
        private ObservableCollection<ProductModule> _moduleList = new ObservableCollection<ProductModule>();
        public ObservableCollection<ProductModule> ModuleList
        {
            get { return _moduleList; }
        }
        private string _captionTitle = string.Empty;
        public string CaptionTitle
        {
            get { return _captionTitle; }
            set
            {
                _captionTitle = value;
                OnPropertyChanged(nameof(CaptionTitle));
            }
        }
        private string _productFullName = string.Empty;
        public string ProductFullName
        {
            get { return _productFullName; }
            set
            {
                _productFullName = value;
                OnPropertyChanged(nameof(ProductFullName));
            }
        }

        private string _copyRight = string.Empty;
        public string CopyRight
        {
            get { return _copyRight; }
            set
            {
                _copyRight = value;
                OnPropertyChanged(nameof(CopyRight));
            }
        }
        #endregion

        #region 생성자
        public ProductInformationWindowViewModel()
        {
            CaptionTitle = string.Format("{0}", Common.GetResString("Mega_DisplayName"));

            CopyRight = Common.GetResString("CopyRight_Info");

            // SetModulesInfo runs in the constructor, so the registry and file lookups happen when
            // the view model is created.
            SetModulesInfo();
        }

        /// <summary>
        ///  레지스트리 값 가져오기
        /// </summary>
        /// <returns>result</returns>
        public bool GetRegValue(string regPath,string regKey,out string value)
        {
            // Returns true whenever the key opens, even if the value is missing or not a string;
            // value is then null, so callers must test it. Errors are logged and give false.
            bool result = false;
            value = string.Empty;
            Microsoft.Win32.RegistryKey optKey = null;
            try
            {
                optKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(regPath);

                if (optKey != null)
                {
                    value = optKey.GetValue(regKey) as string;
                    result = true;
                    optKey.Close();
                    // Nulling the reference stops the finally block from closing the key a second
                    // time.
                    optKey = null;
                }
            }
            catch (Exception e)
            {
                result = false;
                CyraVan.Exception(e.Message);
            }
            finally
            {
                if (optKey != null) optKey.Close();
            }

            return result;
        }

        /// <summary>
        /// 모듈 정보 세팅
        /// </summary>    
        private void SetModulesInfo()
        {
            // Clearing first stops repeated calls from adding duplicate rows.
            ModuleList.Clear();
            try
            {
                // 본체
                Process curProcess = Process.GetCurrentProcess();
                string fbMegaGUIPath = curProcess.MainModule.FileName;
                bool getRegResult = false;
                string serverPath = string.Empty;

                string regresult = string.Empty;
                // ImagePath is tried first; the fbmega value is read only when ImagePath is
                // absent, blank or names a path that NMFile.Exist rejects.
                bool result = GetRegValue(reg_ServiceRoot, "ImagePath", out regresult);
                if (result)
                {
                    if (!string.IsNullOrWhiteSpace(regresult))
                    {
                        if (NMFile.Exist(regresult))
                        {
                            getRegResult = true;
                            serverPath = regresult;
                        }
                    }
                }

                // 이전 버전 레지스트리값으로 재시도
                if(getRegResult==false)
                {
                    regresult = string.Empty;
                    if (GetRegValue(reg_ServiceRoot, "fbmega", out regresult)) // 이전 버전에서 사용함
                    {
                        if (!string.IsNullOrWhiteSpace(regresult))
                        {
                            if (NMFile.Exist(regresult))
                            {
                                getRegResult = true;
                                serverPath = regresult;
                            }
                        }
                    }
                }
                // When both lookups fail, serverPath stays empty, SetInfo fails silently and
                // SetVersionInfo below fills in the version text; the build line starts hidden.
                ProductModule megaModule = new ProductModule(ProductModule.Type.Win32,serverPath, Common.GetResString("Mega_DisplayName"),false);
                megaModule.SetVersionInfo();
                ModuleList.Add(megaModule);
            }
            catch (Exception e)
            {
                // Any exception is only logged, and the list can stay empty.
                CyraVan.Debug(e.Message);

            }
            finally
            {

            }
           
        }
        #endregion

        #region Command 바인딩

        private void close(Window win)
        {
            try
            {
                // Closes the window held in Common.Engine.MegaInfoWindow rather than the argument;
                // the reference is cleared only if Close does not throw.
                if (Common.Engine.MegaInfoWindow != null) Common.Engine.MegaInfoWindow.Close();
                Common.Engine.MegaInfoWindow = null;
            }
            catch (Exception e)
            {
                CyraVan.Exception(e.ToString());

            }
            finally
            {
            }
        }

        public ICommand CmdCloseWindows
        {
            get
            {
                return new CommandBase(new Action<object>(OnCloseWindows));
            }
        }

        private void OnCloseWindows(object obj)
        {
            try
            {

                // Runs the close on the UI thread and waits for it to finish.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    close((Window)obj);
                }));
            }

            catch (Exception e)
            {
                CyraVan.Exception(e.ToString());

            }
            finally
            {
            }        
        }

        public ICommand Cmd_OK
        {
            get
            {
                return new CommandBase(new Action<object>(OnOK));
            }
        }
        private void OnOK(object obj)
        {
            try
            {

                // OK does the same as the close button: it only closes the window.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    close((Window)obj);
                }));
            }

            catch (Exception e)
            {
                CyraVan.Exception(e.ToString());

            }
            finally
            {
            }
        }

        #endregion
    }
}
