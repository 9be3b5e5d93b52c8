/*
 * Builds download links for a list of files and copies them to the clipboard. On construction it
 * reads a policy JSON and a files JSON from Common.Instance, filling Policy, the LinkCount choices
 * and Files. CreateLinkData checks the password when the policy requires one, takes the date and
 * count from the policy defaults or the user's choices, and hands them to Create_DownloadURL. That
 * method posts one request per file that maps to a share, on a background task, and then copies
 * Files into LinkList on the UI thread. CopyLinkData builds text from the selected LinkList
 * entries and the limits that the last creation stored in Policy; Loading blocks CloseWindow while
 * requests run.
 */
using Box.Model;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using GartaNo.Util;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using static Box.Model.CommandBase;

namespace Box.ViewModel
{
    public class DownloadLink_VeiwModel : ModelBase
    {
        /// <summary>
        /// Holds every file parsed from DownloadLinkFilesData, numbered from 1, and receives each
        /// file's LinkUrl once its link is created.
        /// </summary>
        private ObservableCollection<DownloadLinkFiles> _Files = null;
        public ObservableCollection<DownloadLinkFiles> Files
        {
            get
            {
                if (_Files == null)
                    _Files = new ObservableCollection<DownloadLinkFiles>();
                return _Files;
            }
        }

        /// <summary>
        /// Cleared at the start of each creation and refilled afterwards with every entry of Files,
        /// including files that got no URL; the copy command reads the user's selection from here.
        /// </summary>
        private ObservableCollection<DownloadLinkFiles> _LinkList = null;
        public ObservableCollection<DownloadLinkFiles> LinkList
        {
            get
            {
                if (_LinkList == null)
                    _LinkList = new ObservableCollection<DownloadLinkFiles>();
                return _LinkList;
            }
        }

        private DownloadLinkPolicy _Policy = null;
        public DownloadLinkPolicy Policy
        {
            get
            {
                if (_Policy == null)
                    _Policy = new DownloadLinkPolicy();
                return _Policy;
            }
        }

        /// <summary>
        /// Either one entry (the policy's fixed limitCount) or 31 entries ("1" to "30" plus the
        /// localized no-limit text); the position in this list is what SelectedItem indexes.
        /// </summary>
        private ObservableCollection<string> _LinkCount = new ObservableCollection<string>();
        public ObservableCollection<string> LinkCount
        {
            get { return _LinkCount; }
            set { _LinkCount = value; OnPropertyChanged("LinkCount"); }
        }

        /// <summary>
        /// Index into LinkCount; CreateLinkData turns it into a count of index + 1, so index 30
        /// (the no-limit entry) becomes 31 and is then replaced by 99999.
        /// </summary>
        int selectedItem = 0;
        public int SelectedItem
        {
            set
            {
                selectedItem = value;
                NotifyPropertyChanged(nameof(SelectedItem));
            }
            get
            {
                return selectedItem;
            }
        }

        /// <summary>
        /// Set to true by the background task only after every request has been attempted without
        /// an exception; nothing in this class sets it back to false.
        /// </summary>
        private bool _CreateLinkComplete = false;
        public bool CreateLinkComplete
        {
            get { return _CreateLinkComplete; }
            set { _CreateLinkComplete = value; OnPropertyChanged("CreateLinkComplete"); }
        }

        /// <summary>
        /// Set to true before the request task starts and to false when it ends, whether it
        /// succeeded or failed; it is written from the worker thread.
        /// </summary>
        private bool _Loading = false;
        public bool Loading
        {
            get { return _Loading; }
            set { _Loading = value; OnPropertyChanged("Loading"); }
        }

        /// <summary>
        /// Each setup step catches and logs its own parse errors, so a bad policy JSON still lets
        /// the file list load.
        /// </summary>
        public DownloadLink_VeiwModel()
        {
            SetPolicy();
            SetSelectedFiles();
        }

        /// <summary>
        /// Set Download Link Policy
        /// </summary>
        private void SetPolicy()
        {
            try
            {
                // Fields are read through dynamic access under data.downLinkPolicy; a missing
                // member throws, is logged below, and can leave Policy partly filled and LinkCount
                // empty.
                dynamic jsonRequest = JObject.Parse(Common.Instance.DownloadLinkWebPolicy);
                Policy.useDefault = (bool)jsonRequest.data.downLinkPolicy.useDefault;
                Policy.limitCount = jsonRequest.data.downLinkPolicy.limitCount;
                Policy.limitDate = jsonRequest.data.downLinkPolicy.limitDate;
                Policy.approveNotice = jsonRequest.data.downLinkPolicy.approveNotice;
                // Password checking is switched on exactly when the default policy applies.
                Policy.PwdChecked = (bool)jsonRequest.data.downLinkPolicy.useDefault;

                if (Policy.useDefault)
                {
                    // Under the default policy the count cannot be chosen, so the list offers only
                    // the fixed value.
                    LinkCount.Add(Policy.limitCount);
                }
                else
                {
                    // Runs for i = 1 to 31: positions 0 to 29 hold "1" to "30", and position 30
                    // holds the no-limit text.
                    for (int i = 1; i < 32; i++)
                    {
                        if (i == 31)
                            LinkCount.Add(Common.Instance.GetString("Nolimit"));
                        else
                            LinkCount.Add(i.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.ToString());
            }
        }

        /// <summary>
        /// Set the file selected
        /// </summary>
        private void SetSelectedFiles()
        {
            try
            {
                var jsonRequest = JObject.Parse(Common.Instance.DownloadLinkFilesData);
                // Expects a top-level "files" array of objects that each carry a "file" path; if
                // the key is missing the loop throws, and files added before a bad entry stay in
                // the list.
                var jsonArray = (JArray)jsonRequest["files"];
                int num = 0;
                foreach (JToken token in jsonArray)
                {
                    JObject jsonFile = (JObject)token;
                    num++;
                    string filePath = (string)jsonFile["file"];
                    string str = filePath;
                    // The name is the text after the last backslash. For "C:\a\b.txt", num1 = 4
                    // and Substring(5, 5) gives "b.txt"; with no backslash, num1 = -1 and the
                    // whole path is kept.
                    int num1 = str.LastIndexOf('\\');
                    string nText = str.Substring(num1 + 1, str.Length - num1 - 1);
                    Files.Add(new DownloadLinkFiles
                    {
                        Num = num.ToString(),
                        FilePath = filePath,
                        FileName = nText,
                    });
                }
            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.ToString());
            }
        }

        /// <summary>
        /// Each get returns a new CommandBase that wraps the handler.
        /// </summary>
        public ICommand CopyLinkCommand
        {
            get
            {
                return new CommandBase(CopyLinkData);
            }
        }

        public ICommand CloseCommand
        {
            get { return new CommandBase(CloseWindow); }
        }

        public ICommand CreateLinkDataCommand
        {
            get { return new CommandBase(CreateLinkData); }
        }

        private void CloseWindow(object obj)
        {
            // A close request is ignored while links are being created, so the window cannot close
            // while the task is still writing to this view model.
            if (!Loading)
            {
                Window window = obj as Window;
                window.Close();
            }
        }

        public void CreateLinkData(object obj)
        {
            // Expects an array holding the password box, the confirmation box and the window, in
            // that order.
            object[] param = obj as object[];
            PasswordBox passWordBox = param[0] as PasswordBox;
            PasswordBox passWordReBox = param[1] as PasswordBox;

            Window window = param[2] as Window;

            String pwd = passWordBox.Password.ToString();
            String repwd = passWordReBox.Password.ToString();

            // When checking is off, whatever was typed, including an empty string, is sent as the
            // link password.
            if (Policy.PwdChecked)
            {
                string ErrorMsg = string.Empty;
                if (!ValidatePassword(pwd, out ErrorMsg))
                {
                    Common.Instance.ShowMessageBox(ErrorMsg, window, Message_ViewModel.ButtonType.TYPE_OK, "");
                    return;
                }

                // The strength check runs before the match check, so a weak password reports the
                // rule message even when the two boxes differ.
                if (!pwd.Equals(repwd))
                {
                    Common.Instance.ShowMessageBox(Common.Instance.GetString("Msg_ErrorInputPassword"), window, Message_ViewModel.ButtonType.TYPE_OK, "");
                    return;
                }
            }

            if (Policy.useDefault)
            {
                Create_DownloadURL(pwd, Policy.limitDate, Policy.limitCount, window);
            }
            else
            {
                // Example: SelectedItem 4 gives a count of 5; SelectedItem 30 gives 31, which
                // becomes 99999, the value CopyLinkData treats as no limit.
                int count = SelectedItem + 1;
                if (count == 31)
                    count = 99999;

                // Keeps the text before the first space of StartDate's string form; a no-limit
                // date is replaced by a fixed far-future date.
                string[] dateList = Policy.StartDate.ToString().Split(' ');
                string startDate = dateList[0];
                if (Policy.NolimitDate)
                    startDate = "2050-1-1";

                Create_DownloadURL(pwd, startDate, count.ToString(), window);
            }
        }

        /// <summary>
        /// The work runs on Task.Run, so this returns before any request finishes; results arrive
        /// through item.LinkUrl, LinkList and CreateLinkComplete.
        /// </summary>
        private string Create_DownloadURL(string pwd, string date, string count, Window win)
        {
            CyraVan.Info("Try Create download URL");
            LinkList.Clear();
            string resultString = "";
            string comment = Policy.Reason;

            Loading = true;
            // Storing the limits in Policy lets the request body and the later clipboard text use
            // the same values.
            Policy.LinkLimitDate = date;
            Policy.LinklimitCount = count.ToString();

            Task.Run(() =>
            {
                try
                {                    
                    // A file whose path maps to no share gets no request and keeps whatever
                    // LinkUrl it already had.
                    foreach (var item in Files)
                    {
                        StringBuilder sb = new StringBuilder();
                        var str = item.FilePath.Replace('\\', '/');
                        bool isNotBox = false;
                        bool isMount = false;
                        string[] param = null;

                        string drivename = string.Empty;
                        string path = string.Empty;
                        string Parent = string.Empty;
                        string Target = string.Empty;
                        string LinkUrl = string.Empty;

                        int num = 0;
                        // With wrapped mounts, every share sits under one drive letter with its
                        // label as the first folder: for "X:/Docs/a.txt", IndexOf("/", 3) returns
                        // 7, so the share part is "X:/Docs". Otherwise each share has its own
                        // letter: "D:/a/b.txt" splits into "D" and "/a/b.txt".
                        if (Common.Instance.UIThema.WrapupDrivesMount)
                        {
                            num = str.IndexOf("/", 3);
                            // A path with no slash after the label gives -1, so it is not treated
                            // as a share and gets no request.
                            if (0 < num) isNotBox = true;
                        }
                        else
                        {
                            param = str.Split(':');
                            if (param.Length == 2)
                            {
                                isNotBox = true;
                                drivename = param[0].ToUpper();
                                path = param[1];
                            }                            
                        }
                            
                        if (isNotBox)
                        {
                            // The first share that matches wins, because the loop breaks on a
                            // match.
                            foreach (var info in Common.Instance.cifsInfos)
                            {
                                if (Common.Instance.UIThema.WrapupDrivesMount)
                                {
                                    var cifs = str.Substring(0, num);
                                    var lab = $"{Common.Instance.WrapupDriveMount_Letter}:/{info.Label}";

                                    // Whole-label match, so a label that starts with another
                                    // label's name matches only its own share.
                                    if (lab.Equals(cifs))
                                    {
                                        var path2 = Common.Instance.ExtractPath(str, num);
                                        isMount = true;
                                        Parent = info.Parent;
                                        // The server-side target is the share's original path
                                        // followed by the rest of the local path.
                                        Target = info.OriginalPath + path2;
                                        break;
                                    }
                                }
                                else
                                {
                                    if (info.Letter.ToUpper().Equals(drivename))
                                    {
                                        isMount = true;
                                        Parent = info.Parent;
                                        Target = info.OriginalPath + path;
                                        break;
                                    }
                                }
                            } 

                            if (isMount)
                            {
                                // The form-encoded body escapes every value, so a password or
                                // comment containing & or = cannot break the field boundaries.
                                sb.Append("Object=" + WebUtility.UrlEncode("1048576"));
                                sb.Append("&Parent=" + WebUtility.UrlEncode(Parent));
                                sb.Append("&Target=" + WebUtility.UrlEncode(Target));
                                sb.Append("&Type=" + WebUtility.UrlEncode("0"));
                                sb.Append("&Weblink=" + WebUtility.UrlEncode("Y"));
                                sb.Append("&pw=" + WebUtility.UrlEncode(pwd));
                                sb.Append("&date=" + WebUtility.UrlEncode(Policy.LinkLimitDate));
                                sb.Append("&cnt=" + WebUtility.UrlEncode(Policy.LinklimitCount));
                                sb.Append("&comment=" + WebUtility.UrlEncode(comment));
                            }
                           
                            if (sb.Length > 0)
                            {
                                Common.Instance.HttpRequester.HttpRequestFuncTimeout(string.Format("{0}{1}/cifsClientWebLinkList.jsp", Common.Instance.WebProtocal, Common.Instance.RegConfig.WebServerIP),
                                                                                sb.ToString(),1800000, out LinkUrl);
                                // An empty reply leaves the file's earlier LinkUrl in place.
                                if (!string.IsNullOrEmpty(LinkUrl))
                                    item.LinkUrl = LinkUrl;
                            }
                        }
                    }
                    // LinkList is filled through RunUI because it is a bound collection and this
                    // code runs on the worker thread.
                    Common.RunUI(() =>
                    {
                        foreach (var item in Files)
                        {
                            LinkList.Add(item);
                        }
                    });

                    // The approval notice is shown only when it has non-blank text, after all
                    // links are made.
                    if (!string.IsNullOrEmpty(Policy.approveNotice.Trim()))
                        Common.Instance.ShowMessageBox(Policy.approveNotice.Trim(), win, Message_ViewModel.ButtonType.TYPE_OK, "");
                    CreateLinkComplete = true;
                }
                catch (Exception ex)
                {
                    // An exception stops the remaining files; LinkList stays empty because it was
                    // cleared before the task and the exception skips the refill.
                    Common.Instance.ShowMessageBox(Common.Instance.GetString("LinkURL_Error"), win, Message_ViewModel.ButtonType.TYPE_OK, "");
                    CyraVan.Exception(ex.ToString());
                }
                // Placed after the try/catch so Loading clears on both success and failure.
                Loading = false;

                CyraVan.Debug($"Create download URL [{resultString}]");
                CyraVan.Trace2("Leave");
            });
            return resultString;
        }

        private void CopyLinkData(object obj)
        {
            Window window = obj as Window;
            try
            {
                bool selected = false;
                StringBuilder builder = new StringBuilder();
                // Each selected entry adds two lines: the file name, then its trimmed URL.
                for (int i = 0; i < LinkList.Count; i++)
                {
                    if (LinkList[i].IsSelected)
                    {
                        selected = true;
                        builder.AppendLine(LinkList[i].FileName);
                        builder.AppendLine(LinkList[i].LinkUrl.Trim());
                    }
                }

                if (!selected)
                {
                    Common.Instance.ShowMessageBox(Common.Instance.GetString("Msg_NoSelectFile"), window, Message_ViewModel.ButtonType.TYPE_OK, "");
                    return;
                }

                // The footer is a blank line and a creator line, then optional lines for password
                // use, date and count.
                builder.AppendLine("");
                builder.AppendLine(string.Format("- {0} :{1}({2})", Common.Instance.GetString("Created_by"), Common.Instance.WebPolicy.Name,Common.Instance.LoginID));

                if (Policy.PwdChecked)
                {
                    builder.AppendLine(string.Format("- {0} : {1}", Common.Instance.GetString("Password"), Common.Instance.GetString("Password_Used")));
                }

                // The date line is left out for no-limit dates, and the count line for the 99999
                // sentinel; the last line uses Append, so the text has no trailing newline.
                if (!Policy.NolimitDate)
                    builder.AppendLine(string.Format("- {0} :{1}", Common.Instance.GetString("DownloadDate"), Policy.LinkLimitDate));

                if (!Policy.LinklimitCount.Equals("99999"))
                    builder.Append(string.Format("- {0} :{1}", Common.Instance.GetString("DownloadCount"), Policy.LinklimitCount));

                Clipboard.SetDataObject(builder.ToString());
                Common.Instance.ShowMessageBox(Common.Instance.GetString("Msg_CopyCompleted"), window, Message_ViewModel.ButtonType.TYPE_OK, "");
            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.ToString());
            }
        }

        /// <summary>
        /// Checks the rules in order and reports only the first one that fails: not blank, length 9
        /// to 16, at least one letter, one digit and one listed symbol. It returns true only when
        /// every rule passes.
        /// </summary>
        public bool ValidatePassword(string password, out string ErrorMsg)
        {
            var input = password;
            ErrorMsg = string.Empty;
            bool returnValue = false;

            try
            {
                var hasNumber = new Regex(@"[0-9]+");
                var hasLetters = new Regex(@"[a-zA-Z]+");

                // Space, tilde, backtick, quotes and backslash are not in this set, so
                // "Abcdef12~x" fails the symbol rule.
                var hasSymbols = new Regex(@"[!@#$%^&*()_+=\[{\]};:<>|./?,-]");

                if (string.IsNullOrWhiteSpace(input))
                    ErrorMsg = Common.Instance.GetString("Msg_NonPassword");
                else if (!(password.Length > 8 && 17 > password.Length))
                    ErrorMsg = Common.Instance.GetString("LinkURL_Digits_Password");
                else if (!hasLetters.IsMatch(input))
                    ErrorMsg = Common.Instance.GetString("Combination_Password");
                else if (!hasNumber.IsMatch(input))
                    ErrorMsg = Common.Instance.GetString("Combination_Password");
                else if (!hasSymbols.IsMatch(input))
                    ErrorMsg = Common.Instance.GetString("Combination_Password");
                else
                    returnValue = true;
            }
            catch (Exception ex)
            {
                // Any exception returns false with a general notice instead of a rule message.
                ErrorMsg = Common.Instance.GetString("LinkURL_PwdChange_Notice");
                CyraVan.Exception(ex.ToString());
            }

            return returnValue;
        }
    }
}
