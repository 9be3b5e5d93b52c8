/*
 * Adds an Explorer context menu and two lock-icon overlays for files on the drive that the HKCU
 * team key marks as mounted. Each FBTExt instance prepares the shared Common singleton on first
 * use: it registers a Newtonsoft.Json resolver and reads the log level. CreateMenu then builds
 * items by selection: the background or a drive root gets Setting (admins only) and Exit, a folder
 * gets Lock/Unlock over every file beneath it, one file gets items by its lock state, and several
 * files get Lock/Unlock. Clicks call GrpCtrl or send GET requests to the local agent. The two
 * overlay handlers both ask IsLocked and split locked files by whether the owner is the current
 * user.
 */
using System;
using System.Collections.Generic;
using System.IO.Pipes;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows;
using System.Windows.Forms;

using Microsoft.Win32;
using SharpShell.Attributes;
using SharpShell.SharpContextMenu;
using SharpShell.SharpIconOverlayHandler;
using SharpShell.Interop;
using FBTExt.Ctrl;
using FBTExt.Model;
using FBTExt.View;
using FBTExt.ViewModel;
using System.Net;
using System.IO;
using System.Drawing;

namespace FBTExt
{
    /// <summary>
    /// Registering for all files, directories and the directory background means CreateMenu sees
    /// either selected paths or, on a background click, an empty selection with FolderPath set.
    /// </summary>
    [ComVisible(true)]
    [COMServerAssociation(AssociationType.AllFiles)]
    [COMServerAssociation(AssociationType.Directory)]
    [COMServerAssociation(AssociationType.Class, @"Directory\Background")]

    public class FBTExt : SharpContextMenu
    {
        public Object sync = new object();
        public FBTExt()
        {
            lock (sync)
            {
                // An empty PluginBasePath marks the first construction in this process. Filling it
                // inside the same check keeps later instances from adding ResolvePluginAssembly to
                // AssemblyResolve again.
                if (String.IsNullOrWhiteSpace(Common.Instance.PluginBasePath))
                {
                    // The DLL path is the default value of the HKCU install key joined with
                    // Newtonsoft.Json.dll. It must be set before the resolver first fires, because
                    // the resolver loads exactly this file.
                    Common.Instance.PluginBasePath = Path.Combine(Common.Instance.RegEditCtrl.Reg_KeyReadValue(RegstrEditHelper.Reg_Type.HKCU_TYPE, "software\\EldaDex\\FilingBox", ""), @"Newtonsoft.Json.dll");
                    AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(Common.Instance.ResolvePluginAssembly);
                }
            }

            // LogLevel is static, so only the first instance reads log_level. If the registry
            // gives an empty string, it stays empty and the next instance reads it again.
            if (string.IsNullOrEmpty(Common.LogLevel))
            {
                Common.LogLevel = Common.Instance.RegEditCtrl.Reg_KeyReadValue(RegstrEditHelper.Reg_Type.HKCU_TYPE, "software\\EldaDex\\FilingBox Team", "log_level");
                Common.Instance.Log.SetLogLevel(Common.LogLevel);
                Common.Instance.Log.LogWrite(LogHelper.LogType.Info, string.Format("Log level : [{0}]", Common.LogLevel));
            }
        }

        /// <summary>
        /// Always shows the menu. The mount check happens in CreateMenu, which returns an empty
        /// menu instead.
        /// </summary>
        protected override bool CanShowMenu()
        {
            return true;
        }

        protected override ContextMenuStrip CreateMenu()
        {
            ContextMenuStrip menu = new ContextMenuStrip();
            // An empty copy of the selection means the folder background was clicked, so
            // FolderPath is checked for the mounted drive instead of the first item.
            List<string> list = new List<string>(this.SelectedItemPaths);

            bool ret;

            if (list.Count == 0)
                ret = Common.Instance.CheckClientMounted(this.FolderPath);
            else
                ret = Common.Instance.CheckClientMounted(list[0]);

            // Unmounted drive: the empty menu adds nothing to Explorer's menu.
            if (!ret)
                return menu;
            else
                return MINI_ContextMenu(list, menu);
        }

        /// <summary>
        /// Background and folder branches return early without the closing Setting/Exit block;
        /// single-file and multi-file branches fall through to it. Any exception, such as
        /// File.GetAttributes on a vanished path, is logged and the menu is returned with only the
        /// items added so far.
        /// </summary>
        private System.Windows.Forms.ContextMenuStrip MINI_ContextMenu(List<string> list, ContextMenuStrip menu)
        {
            try
            {
                string closeText = LanguageResource.Edit_Close;

                string changeText = LanguageResource.Edit_Change;

                string openText = LanguageResource.Edit_Open;

                // An empty selection means the background was clicked. A single item with the
                // Device attribute, or a drive root, is treated the same way, and gets only Setting and Exit.
                if (list.Count == 0 || (list.Count == 1 && ((File.GetAttributes(list[0]) & FileAttributes.Device) == FileAttributes.Device || new DirectoryInfo(list[0]).Parent == null)))
                {
                    // bIsAdmin is set once when Common is built, from the agent's answer, so
                    // Setting appears only if that answer was exactly YES.
                    if(Common.Instance.bIsAdmin)
                    {
                        string settingText = LanguageResource.Setting;

                        ToolStripMenuItem toolStripSettingMenuItem = new ToolStripMenuItem
                        {
                            Text = settingText,
                            Image = global::FBTExt.Properties.Resources.Setting
                        };

                        toolStripSettingMenuItem.Click += (sender, args) =>
                        {
                            // Runs at click time, outside this method's try block. The response
                            // body is ignored.
                            RequestHttp(@"http://127.0.0.1:8282/show_setup");
                        };

                        menu.Items.Add(toolStripSettingMenuItem);
                    }

                    string exitText2 = LanguageResource.Exit;

                    ToolStripMenuItem toolStripCloseMenuItem2 = new ToolStripMenuItem
                    {
                        Text = exitText2,
                        Image = global::FBTExt.Properties.Resources.Exit
                    };

                    toolStripCloseMenuItem2.Click += (sender, args) =>
                    {
                        RequestHttp(@"http://127.0.0.1:8282/close_app");
                    };

                    menu.Items.Add(toolStripCloseMenuItem2);

                    return menu;
                }
                else if (list.Count == 1 && (File.GetAttributes(list[0]) & FileAttributes.Directory) == FileAttributes.Directory)
                {
                    // single directory
                    string[] selectedfiles = Common.Instance.GetFilesRecursively(list[0]);

                    // The file list above is gathered when the menu opens, not on click. Lock and
                    // Unlock act on that snapshot, and a large tree slows menu opening. If the
                    // walk throws, the catch returns the still-empty menu.
                    ToolStripMenuItem toolStripLockMenuItem = new ToolStripMenuItem
                    {
                        Text = changeText,
                        Image = global::FBTExt.Properties.Resources.Lock
                    };

                    toolStripLockMenuItem.Click += (sender, args) =>
                    {
                        Common.Instance.GrpCtrl.File_Lock(selectedfiles);
                    };

                    menu.Items.Add(toolStripLockMenuItem);

                    ToolStripMenuItem toolStripUnlockMenuItem = new ToolStripMenuItem
                    {
                        Text = closeText,
                        Image = global::FBTExt.Properties.Resources.Unlock
                    };

                    toolStripUnlockMenuItem.Click += (sender, args) =>
                    {
                        Common.Instance.GrpCtrl.File_UnLock(selectedfiles);
                    };

                    menu.Items.Add(toolStripUnlockMenuItem);

                    // Folder menus carry only Lock and Unlock; Setting and Exit are not added
                    // here.
                    return menu;
                }
                else if (list.Count == 1)
                {
                    // single file
                    FileInfoModel info = Common.Instance.GrpCtrl.IsLocked(list[0]);

                    // bResult false means the lock query itself failed. The empty menu is
                    // returned, so not even Setting or Exit appear.
                    if (info.bResult)
                    {
                        if (info.bLocked)
                        {
                            // The lock owner is compared with MiniSetInfo.UserID. A match means
                            // the current user holds the lock, so only Unlock is offered.
                            if (info.OwnerID == Common.Instance.MiniSetInfo.UserID)
                            {
                                // mine

                                ToolStripMenuItem toolCloseStripMenuItem = new ToolStripMenuItem
                                {
                                    Text = closeText,
                                    Image = global::FBTExt.Properties.Resources.Unlock
                                };
                                toolCloseStripMenuItem.Click += (sender, args) =>
                                {
                                    // SelectedItemPaths is the shell's selection, which here is
                                    // the same single file as list[0].
                                    Common.Instance.GrpCtrl.File_UnLock(this.SelectedItemPaths);
                                };

                                menu.Items.Add(toolCloseStripMenuItem);
                            }
                            else
                            {
                                // user
                                string text = LanguageResource.Edit_User + " : " + info.owner;

                                // Locked by someone else: this item only shows the owner's name
                                // and has no Click handler, so choosing it does nothing.
                                ToolStripMenuItem toolStripMenuItem1 = new ToolStripMenuItem
                                {
                                    Text = text,
                                    Image = global::FBTExt.Properties.Resources.Lock
                                };
                                menu.Items.Add(toolStripMenuItem1);
                            }
                        }
                        else
                        {
                            // Unlocked file: Lock and Open are offered.
                            ToolStripMenuItem toolChangeStripMenuItem = new ToolStripMenuItem
                            {
                                Text = changeText,
                                Image = global::FBTExt.Properties.Resources.Lock
                            };
                            toolChangeStripMenuItem.Click += (sender, args) =>
                            {
                                Common.Instance.GrpCtrl.File_Lock(this.SelectedItemPaths);
                            };
                            menu.Items.Add(toolChangeStripMenuItem);

                            ToolStripMenuItem toolOpenStripMenuItem = new ToolStripMenuItem
                            {
                                Text = openText,
                                Image = global::FBTExt.Properties.Resources.Openwithlock
                            };
                            toolOpenStripMenuItem.Click += (sender, args) =>
                            {
                                Common.Instance.GrpCtrl.File_Open(this.SelectedItemPaths);

                            };
                            menu.Items.Add(toolOpenStripMenuItem);
                        }
                    }
                    else
                    {
                        return menu;
                    }
                }
                else
                {
                    // multiple items
                    foreach (string path in list)
                    {
                        // One directory anywhere in a multi-selection returns the empty menu,
                        // before any items or Setting/Exit are added.
                        if ((File.GetAttributes(path) & FileAttributes.Directory) == FileAttributes.Directory)
                        {
                            return menu;
                        }
                    }

                    // No per-file lock query is made here, so Lock and Unlock are both offered
                    // whatever each file's state.
                    ToolStripMenuItem toolStripLockMenuItem = new ToolStripMenuItem
                    {
                        Text = changeText,
                        Image = global::FBTExt.Properties.Resources.Lock
                    };

                    toolStripLockMenuItem.Click += (sender, args) =>
                    {
                        Common.Instance.GrpCtrl.File_Lock(this.SelectedItemPaths);
                    };

                    menu.Items.Add(toolStripLockMenuItem);

                    ToolStripMenuItem toolStripUnlockMenuItem = new ToolStripMenuItem
                    {
                        Text = closeText,
                        Image = global::FBTExt.Properties.Resources.Unlock
                    };

                    toolStripUnlockMenuItem.Click += (sender, args) =>
                    {
                        Common.Instance.GrpCtrl.File_UnLock(this.SelectedItemPaths);
                    };

                    menu.Items.Add(toolStripUnlockMenuItem);
                }

                // 설정, 종료
                if (Common.Instance.bIsAdmin)
                {
                    string settingText = LanguageResource.Setting;

                    ToolStripMenuItem toolStripSettingMenuItem = new ToolStripMenuItem
                    {
                        Text = settingText,
                        Image = global::FBTExt.Properties.Resources.Setting
                    };

                    toolStripSettingMenuItem.Click += (sender, args) =>
                    {
                        RequestHttp(@"http://127.0.0.1:8282/show_setup");
                    };

                    menu.Items.Add(toolStripSettingMenuItem);
                }

                // Exit is added after every single-file or multi-file menu that reaches this
                // point, for admins and others alike.
                string exitText = LanguageResource.Exit;

                ToolStripMenuItem toolStripCloseMenuItem = new ToolStripMenuItem
                {
                    Text = exitText,
                    Image = global::FBTExt.Properties.Resources.Exit
                };

                toolStripCloseMenuItem.Click += (sender, args) =>
                {
                    RequestHttp(@"http://127.0.0.1:8282/close_app");
                };

                menu.Items.Add(toolStripCloseMenuItem);

            }
            catch (Exception e)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, e.ToString());
            }

            return menu;
        }


        /// <summary>
        /// Sends a GET with a 3-second timeout. GetResponse throws a WebException for a timeout or
        /// an error status, so the status code is never checked and failures go to the caller.
        /// </summary>
        private string RequestHttp(string url)
        {
            string ret = "";

            string reqURI = string.Empty;

            HttpWebRequest httpRequest = (HttpWebRequest)HttpWebRequest.Create(url);
            httpRequest.Method = "GET";
            httpRequest.Timeout = 3000;

            httpRequest.Headers.Add("Authorization", "BASIC YOUR_AUTH_TOKEN");

            using (HttpWebResponse httpResponse = (HttpWebResponse)httpRequest.GetResponse())
            {
                HttpStatusCode status = httpResponse.StatusCode;

                using (StreamReader sr = new StreamReader(httpResponse.GetResponseStream()))
                {
                    // The whole body is returned as text, read with StreamReader's default UTF-8
                    // decoding.
                    ret = sr.ReadToEnd();
                }
            }

            return ret;
        }
    }



    /// <summary>
    /// Shows the LockFile overlay on files locked by a user other than the current one.
    /// </summary>
    [ComVisible(true)]
    public class FBT_Lock : SharpIconOverlayHandler
    {
        protected override int GetPriority()
        {
            return 90;
        }

        protected override bool CanShowOverlay(string path, FILE_ATTRIBUTE attributes)
        {
            bool ret = false;

            try
            {
                // Paths shorter than five characters are skipped, so "D:\" (3) and "D:\a" (4) get
                // no icon but "D:\ab" (5) goes on. Directories are also skipped, so only files get
                // overlays.
                if ((path == null) || (path.Length < 5))
                    return false;
                if ((attributes & FILE_ATTRIBUTE.FILE_ATTRIBUTE_DIRECTORY) == FILE_ATTRIBUTE.FILE_ATTRIBUTE_DIRECTORY)
                    return false;
                // The mounted-drive check runs before the lock query, so files on other drives
                // never reach IsLocked.
                if (!Common.Instance.CheckClientMounted(path))
                    return false;

                // Each file that passes the filters is logged at Debug level and queried for its
                // lock on every overlay request Explorer makes.
                Common.Instance.Log.LogWrite(LogHelper.LogType.Debug, path);
                // lock icon
                FileInfoModel info = Common.Instance.GrpCtrl.IsLocked(path);

                // Only another user's lock returns true. Own locks and unlocked files return
                // false; own locks are left to FBT_MineLock.
                if (info.bLocked && Common.Instance.MiniSetInfo.UserID != info.OwnerID)
                {
                    // first, show lock icon
                    ret = true;
                }
                else
                {
                    // second, cancel mine lock icon
                    ret = false;
                }

                return ret;
            }
            catch (Exception e)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, e.ToString());
                // Any error means no overlay, so a failed lock query never stops Explorer from
                // drawing the file.
                return false;
            }
        }

        protected override Icon GetOverlayIcon()
        {
            return global::FBTExt.Properties.Resources.LockFile;
        }
    }

    /// <summary>
    /// Mirror of FBT_Lock with the owner test reversed. For one IsLocked result, at most one of the
    /// two handlers returns true.
    /// </summary>
    [ComVisible(true)]
    public class FBT_MineLock : SharpIconOverlayHandler
    {
        protected override int GetPriority()
        {
            return 90;
        }

        protected override bool CanShowOverlay(string path, FILE_ATTRIBUTE attributes)
        {
            try
            {
                if ((path == null) || (path.Length < 5))
                    return false;
                if ((attributes & FILE_ATTRIBUTE.FILE_ATTRIBUTE_DIRECTORY) == FILE_ATTRIBUTE.FILE_ATTRIBUTE_DIRECTORY)
                    return false;
                if (!Common.Instance.CheckClientMounted(path))
                    return false;

                Common.Instance.Log.LogWrite(LogHelper.LogType.Debug, path);
                // lock icon
                FileInfoModel info = Common.Instance.GrpCtrl.IsLocked(path);

                // True only when the file is locked and its OwnerID equals MiniSetInfo.UserID.
                if (info.bLocked && Common.Instance.MiniSetInfo.UserID == info.OwnerID)
                {
                    // first, show mine lock icon
                    return true;
                }

                return false;
            }
            catch (Exception e)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, e.ToString());
                return false;
            }
        }

        protected override Icon GetOverlayIcon()
        {
            return global::FBTExt.Properties.Resources.MineLockFile;
        }
    }
}
