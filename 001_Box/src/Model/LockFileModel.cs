/*
 * Finds the documents open through BridgeWrapperController that are locked by the logged-in user
 * and lets those locks be released. Each lookup takes a snapshot, walks the indexed document
 * names, parses the JSON lock report for each one and drops unlocked entries. It keeps only
 * entries whose owner, after the part inside the parentheses is extracted, equals
 * Common.Instance.LoginID. GetLockFiles() fills the bound LockFileList on the UI thread, while
 * GetLockFiles(out) returns a plain list that SetLockFiles can later append on the UI thread.
 * UnLockFiles and UnLockFile run on the thread pool; only UnLockFile removes its entry from the
 * list.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GartaNo.Util;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Box.Model
{
    public class LockFileModel: ModelBase
    {
        private int _LockFileCount = 0;
        /// <summary>
        /// Mirrors LockFileList.Count; every method that changes the list sets it again right after
        /// the change, on the same thread.
        /// </summary>
        public int LockFileCount
        {
            get { return _LockFileCount; }
            set { _LockFileCount = value; OnPropertyChanged("LockFileCount"); }
        }

        private ObservableCollection<LockFileData> _LockFileList = new ObservableCollection<LockFileData>();
        public ObservableCollection<LockFileData> LockFileList
        {
            get { return _LockFileList; }
            set { _LockFileList = value; OnPropertyChanged("LockFileList"); }
        }

        public LockFileModel() { }

        public void GetLockFiles()
        {
            try
            {
                // 연결되어있지 않으면 취소
                if (Common.Instance.cifsInfos.Count <= 0)
                    return;
                // Called before the count and before the lookups by index below, which run from 0
                // to count minus one.
                Common.Instance.BridgeWrapperController.SnapshotOpenedDocuments();
                var nCount = Common.Instance.BridgeWrapperController.GetOpenedDocumentCount();
                CyraVan.Info(string.Format("Lock file count : {0}", nCount.ToString()));

                // The list is cleared even when the count is zero, so stale entries do not stay.
                // Clear runs on the calling thread while the Adds are queued to the UI thread.
                LockFileList.Clear();
                LockFileCount = LockFileList.Count;
                if (nCount != 0)
                {
                    for (uint i = 0; i < nCount; i++)
                    {
                        var localname = Common.Instance.BridgeWrapperController.GetOpenedDocumentFileName(i);
                        // Empty names are skipped without ending the loop.
                        if(string.IsNullOrEmpty(localname)) continue;

                        string szinfo = Common.Instance.BridgeWrapperController.IsLocked(localname);
                        // A report that is not valid JSON throws here, and the outer catch then
                        // ends the whole scan, so documents after it are not checked.
                        JObject obj = JObject.Parse(szinfo);
                        LockFileData info = JsonConvert.DeserializeObject<LockFileData>(obj.ToString());

                        CyraVan.Info(string.Format("Lock file Info {0}", szinfo));
                        // Only the text "false", in any letter case, counts as unlocked; any other
                        // value, including empty text, is treated as locked.
                        if (info.Locked.ToUpper().Equals("FALSE"))
                            continue;
                        // (사용자이름)ID
                        int last = info.Owner.LastIndexOf(')');
                        // Example: Owner "(abc)u01" has ')' at index 4 and '(' at index 0, giving
                        // Substring(1, 3), which is "abc"; an Owner with no ')' after its first
                        // character is kept unchanged.
                        if(0 < last)
                        {
                            int first = info.Owner.IndexOf('(');
                            info.Owner = info.Owner.Substring(first + 1, (last-first)-1);
                        }
                        
                        // This is an ordinal, case-sensitive comparison, so locks held by other
                        // users, or with different letter case, are left out.
                        if (info.Owner.Equals(Common.Instance.LoginID))
                        {
                            info.Local_path = localname;

                            // Each match is queued to the UI thread as its own callback, so the
                            // list grows one entry at a time while the scan goes on.
                            Common.RunUI(() => {
                                LockFileList.Add(info);
                                LockFileCount = LockFileList.Count;
                            });
                        }
                    }
                }
            }
            catch (Exception e)
            {
                CyraVan.Exception(e.ToString());
            }
        }

        /// <summary>
        /// Appends without clearing, so calling it twice with the same data shows each entry twice;
        /// the whole batch is added in one UI callback.
        /// </summary>
        public void SetLockFiles(List<LockFileData> data)
        {
            Common.RunUI(() => {
                foreach(var item in data)
                {
                    LockFileList.Add(item);
                    LockFileCount = LockFileList.Count;
                }
            });
        }

        public bool GetLockFiles(out List<LockFileData> lockdata)
        {
            // Created before the try, so callers always get a list; after an exception it holds
            // the entries found before the failing document.
            lockdata = new List<LockFileData>();
            try
            {
                // 연결되어있지 않으면 취소
                if (Common.Instance.cifsInfos.Count <= 0)
                    return false;
                Common.Instance.BridgeWrapperController.SnapshotOpenedDocuments();
                var nCount = Common.Instance.BridgeWrapperController.GetOpenedDocumentCount();
                CyraVan.Info(string.Format("Lock file count : {0}", nCount.ToString()));

                if (nCount != 0)
                {
                    lockdata.Clear();
                    for (uint i = 0; i < nCount; i++)
                    {
                        var localname = Common.Instance.BridgeWrapperController.GetOpenedDocumentFileName(i);
                        if (string.IsNullOrEmpty(localname)) continue;

                        string szinfo = Common.Instance.BridgeWrapperController.IsLocked(localname);
                        JObject obj = JObject.Parse(szinfo);
                        LockFileData info = JsonConvert.DeserializeObject<LockFileData>(obj.ToString());

                        CyraVan.Info(string.Format("Lock file Info {0}", szinfo));
                        if (info.Locked.ToUpper().Equals("FALSE"))
                            continue;
                        // (사용자이름)ID
                        int last = info.Owner.LastIndexOf(')');
                        if (0 < last)
                        {
                            int first = info.Owner.IndexOf('(');
                            info.Owner = info.Owner.Substring(first + 1, (last - first) - 1);
                        }

                        if (info.Owner.Equals(Common.Instance.LoginID))
                        {
                            info.Local_path = localname;
                            lockdata.Add(info);
                        }
                    }
                }
                // True also covers a connected state with no open documents, which gives an empty
                // list; false means there is no connection info or an exception was caught.
                return true;
            }
            catch (Exception e)
            {
                CyraVan.Exception(e.ToString());
                return false;
            }
        }

        public void UnLockFiles()
        {
            // Runs on a worker thread over LockFileList and leaves the entries in place; an
            // exception from any Unlock call ends the remaining loop.
            Task.Run(() =>
            {
                try
                {
                    foreach (var item in LockFileList)
                    {
                        Common.Instance.BridgeWrapperController.Unlock(item.Local_path, false);
                    }
                }catch(Exception e)
                {
                    CyraVan.Exception(e.ToString());
                }
            });
        }

        /// <summary>
        /// If no entry matches, nPos equals the count and nothing is removed from the list.
        /// </summary>
        public void UnLockFile(LockFileData item)
        {
            Task.Run(() =>
            {
                try
                {
                    // Unlocks first, then finds the entry by Local_path: for listed paths a, b and
                    // c with item b, nPos stops at 1 and that entry is removed.
                    Common.Instance.BridgeWrapperController.Unlock(item.Local_path, false);
                    var nPos = 0;
                    foreach(var data in LockFileList)
                    {
                        if (data.Local_path.Equals(item.Local_path))
                            break;
                        nPos++;
                    }
                    // The index is found on the worker thread and used on the UI thread, where it
                    // is checked against the current count before RemoveAt.
                    Common.RunUI(() =>
                    {
                        if (nPos < LockFileList.Count)
                            LockFileList.RemoveAt(nPos);
                        LockFileCount = LockFileList.Count;
                    });
                }
                catch (Exception e)
                {
                    CyraVan.Exception(e.ToString());
                }
            });
        }
    }

    /// <summary>
    /// Shape of one lock report, filled by Json.NET by property name; this file reads only Locked
    /// and Owner from the report and sets Local_path itself from the opened document's name.
    /// </summary>
    public class LockFileData
    {
        public string Local_path { get; set; } = string.Empty;
        public string Result { get; set; } = string.Empty;
        public string Locked { get; set; } = string.Empty;
        public string Access_file { get; set; } = string.Empty;
        public string Type { get; set; } = string.Empty;
        public string Unlockable { get; set; } = string.Empty;
        public string Owner { get; set; } = string.Empty;
        public string Secure_doc { get; set; } = string.Empty;
        public string Secure_doc_accessible { get; set; } = string.Empty;
        public string Secure_doc_access_mode { get; set; } = string.Empty;
    }
}
