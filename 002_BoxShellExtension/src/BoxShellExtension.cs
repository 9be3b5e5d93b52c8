/*
 * Builds the Windows Explorer right-click menu for a file-sync client and runs its commands.
 * CreateMenu takes the selected paths, or the open folder when nothing is selected, and asks the
 * shared Common.Instance which client type owns the first path. It then hands the list and an
 * empty ContextMenuStrip to either the drive menu builder or the local-path builder. Each builder
 * fills the menu from Common.Instance.BoxSetInfo flags and from lock, co-author and tag state
 * looked up per path. Click handlers read SelectedItemPaths again when clicked and then open WPF
 * windows, call the GrpCtrl/SSOCtrl helpers, or post a JSON request to a local socket on a
 * background task.
 */
using BoxShellExtension.Ctrl;
using BoxShellExtension.Model;
using BoxShellExtension.ViewModel;
using Newtonsoft.Json.Linq;
using SharpShell.Attributes;
using SharpShell.SharpContextMenu;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows;

using System.Windows.Forms;

namespace BoxShellExtension
{
    /// <summary>
    /// Exposed to COM and associated with directory backgrounds, directories and all files, so the
    /// same handler builds the menu for background clicks, folder clicks and file clicks.
    /// </summary>
    [ComVisible(true)]
    [COMServerAssociation(AssociationType.DirectoryBackground)]
    [COMServerAssociation(AssociationType.Directory)]
    [COMServerAssociation(AssociationType.AllFiles, "Directory\\Background")]
    public class BoxShellExtension : SharpContextMenu
    {
        /// <summary>
        /// Lock object for the constructor's one-time plugin setup; being an instance field, each
        /// extension object locks its own object.
        /// </summary>
        public object sync = new object();

        /// <summary>
        /// Performs process-wide setup the first time it runs, storing results on the shared
        /// Common.Instance and Common.LogLevel so later instances skip it.
        /// </summary>
        public BoxShellExtension()
        {
            // The check and the handler registration happen under the same lock, so within this
            // instance the AssemblyResolve handler is added only once.
            lock (sync)
            {
                // PluginBasePath is never empty after this block: even when the registry value is
                // empty, Path.Combine("", "Newtonsoft.Json.dll") still yields
                // "Newtonsoft.Json.dll", so the handler is not registered twice.
                if (string.IsNullOrWhiteSpace(Common.Instance.PluginBasePath))
                {
                    // The path stored is the full path of the JSON library file, built from the
                    // install folder read from the current-user registry key.
                    Common.Instance.PluginBasePath = Path.Combine(Common.Instance.RegEditCtrl.Reg_KeyReadValue(Ctrl.RegstrEditHelper.Reg_Type.HKCU_TYPE, @"software\EldaDex\FilingBox", ""), "Newtonsoft.Json.dll");
                    // Registered before any JSON type is used, so the runtime can ask
                    // Common.Instance.ResolvePluginAssembly for assemblies it cannot find next to
                    // the host process.
                    AppDomain.CurrentDomain.AssemblyResolve += Common.Instance.ResolvePluginAssembly;
                }


            }

            
            // The log level is loaded only while Common.LogLevel is empty; if the registry read
            // returns an empty string, the next instance reads it again.
            if (string.IsNullOrEmpty(Common.LogLevel))
            {
                // Read from a different registry key than the plugin path.
                Common.LogLevel = Common.Instance.RegEditCtrl.Reg_KeyReadValue(Ctrl.RegstrEditHelper.Reg_Type.HKCU_TYPE, @"software\EldaDex\Box", "log_level");

                // Applied before the first log line below, so that line is filtered by the new
                // level.
                Common.Instance.Log.SetLogLevel(Common.LogLevel);

                Common.Instance.Log.LogWrite(Ctrl.LogHelper.LogType.Info, string.Format("Log level : [{0}]", Common.LogLevel));
            }
        }

        //  Determines whether this instance can show a context menu.
        protected override bool CanShowMenu()
        {
            // Always true: whether anything useful appears is decided in CreateMenu, which may
            // return a menu that holds only separators.
            return true;
        }


        //  Creates the context menu. This can be a single menu item or a tree of them.
        protected override System.Windows.Forms.ContextMenuStrip CreateMenu()
        {
            //  Create the menu strip.
            ContextMenuStrip menu = new ContextMenuStrip();

            // Copied into a list so the builders can index and count the selection; a right-click
            // on empty folder space gives zero items.
            List<string> list = new List<string>(base.SelectedItemPaths);

            // Default type, replaced below in both branches.
            Common.MountAgentType type = Common.MountAgentType.Unmount;

            // With nothing selected, the owning drive is looked up from the folder being viewed.
            if (list.Count == 0)
            {
                // FolderPath is the background folder the user clicked in.
                type = Common.Instance.GetClientType(FolderPath);
            }
            else
            {
                // Only the first selected path decides the type, so a mixed selection gets the
                // menu for whatever owns list[0].
                type = Common.Instance.GetClientType(list[0]);
            }

            Common.Instance.Log.LogWrite(Ctrl.LogHelper.LogType.Debug, string.Format("Client Type [{0}]", type.ToString()));


            // Box and BoxS drives share the drive menu, which adds the BoxS entries itself. Any
            // other type, such as Mini, gets an empty menu here.
            if (type == Common.MountAgentType.Unmount)
            {
                // Paths not on a mounted drive get only copy and internal-send entries.
                return UnMount_ContextMenu(list, menu);
            }
            else if (type == Common.MountAgentType.Box || type == Common.MountAgentType.BoxS)
            {
                // Both drive types share one builder, which checks for BoxS again where it
                // differs.
                return Box_ContextMenu(list, menu);
            }


            // Reached for any other type; the empty strip is returned unchanged.
            return menu;

        }

        /// <summary>
        /// Fills the menu for paths on a mounted drive. The single file, single folder and
        /// multi-selection cases add their own entries; then BoxS take-out, the file-operation
        /// block and a closing separator follow. Any exception is logged and the items added so far
        /// are returned, so a failure gives a shorter menu, not an error.
        /// </summary>
        private ContextMenuStrip Box_ContextMenu(List<string> list, ContextMenuStrip menu)
        {
            try
            {

                Common.Instance.Log.LogWrite(Ctrl.LogHelper.LogType.Debug, "Smartupdate : Version 3.6.0.0");
                string caption_close_menu;
                string caption_change_menu;
                string caption_open_menu;

                // Controls whether lock, unlock and open-with-lock entries appear: false only in
                // edit mode with manual locking off, true in access mode whatever the manual lock
                // flag.
                bool bmenuView = true;

                // Access mode and edit mode differ only in the captions of the same three actions,
                // plus the visibility rule above.
                if (Common.Instance.BoxSetInfo.AccessMode)
                {
                    caption_close_menu = LanguageResource.Access_Close;
                    caption_change_menu = LanguageResource.Access_Change;
                    caption_open_menu = LanguageResource.Access_Open;
                }
                else
                {
                    caption_close_menu = LanguageResource.Edit_Close;
                    caption_change_menu = LanguageResource.Edit_Change;
                    caption_open_menu = LanguageResource.Edit_Open;

                    if (!Common.Instance.BoxSetInfo.ManualLockMode)
                    {
                        bmenuView = false;
                    }
                }

                // A default config is stored back on the shared settings so the XmlInfo flag reads
                // below, and in later menus, do not dereference null.
                if (Common.Instance.BoxSetInfo.XmlInfo == null)
                {
                    Common.Instance.BoxSetInfo.XmlInfo = new XmlInfoConfig();
                }

                // Leading separator that keeps these entries apart from Explorer's own items.
                menu.Items.Add(new ToolStripSeparator());

                
                // Exactly one selected item gets state-specific entries; two or more are handled
                // in the else-if below, and zero (background) skips both.
                if (list.Count == 1)
                {
                    // Uses the attribute bit rather than the extension to tell files from folders.
                    if ((File.GetAttributes(list[0]) & FileAttributes.Directory) != FileAttributes.Directory)
                    {
                        // The lock owner, owner ID and access_file flag all come from this single
                        // lookup.
                        FileInfoModel fileinfo = Common.Instance.GrpCtrl.IsLocked(list[0]);

                        // Co-author state is queried only when that menu is enabled; otherwise
                        // CoauthorInfo keeps whatever IsLocked returned.
                        if (Common.Instance.BoxSetInfo.XmlInfo.CoAuthorMenu)
                        {
                            fileinfo.CoauthorInfo = Common.Instance.GrpCtrl.IsCoauthorFile(list[0]);
                        }

                        if (fileinfo.bLocked == true) // 파일이 Lock 일 경우 
                        { 

                            string caption_lockuser = LanguageResource.Edit_User + " : " + fileinfo.owner;
                            // Label-only item: it has no Click handler and just shows who holds
                            // the lock.
                            ToolStripMenuItem lockuser = new ToolStripMenuItem { Text = caption_lockuser, Image = global::BoxShellExtension.Properties.Resources.Owner };
                            menu.Items.Add(lockuser);

                            // Unlock is offered to the lock owner, or to anyone when access_file
                            // equals "true" in any letter case, since ToUpper makes "True" and
                            // "TRUE" match.
                            if (fileinfo.OwnerID == Common.Instance.BoxSetInfo.UserID || fileinfo.access_file.ToUpper().Equals("TRUE"))     //  LockUser가 자신일 경우
                            {
                                ToolStripMenuItem unLockMenu = new ToolStripMenuItem { Text = caption_close_menu, Image = global::BoxShellExtension.Properties.Resources.Unlock };
                                // The handler reads SelectedItemPaths at click time rather than
                                // the list captured here.
                                unLockMenu.Click += (sender, args) =>
                                {
                                    Common.Instance.GrpCtrl.File_UnLock(base.SelectedItemPaths);
                                };

                                // Built first but added only when the lock menus are visible, so
                                // in edit mode without manual locking the owner sees just the
                                // label.
                                if (bmenuView)
                                {
                                    menu.Items.Add(unLockMenu);
                                }

                            }
                            else
                            {
                                // A file locked by someone else offers lock and open only in
                                // access mode; in edit mode only the owner label and the entries
                                // after this block appear.
                                if (Common.Instance.BoxSetInfo.AccessMode) // Access mode
                                {
                                    ToolStripMenuItem LockMenu = new ToolStripMenuItem { Text = caption_change_menu, Image = global::BoxShellExtension.Properties.Resources.Lock };
                                    LockMenu.Click += (sender, args) =>
                                    {
                                        Common.Instance.GrpCtrl.File_Lock(base.SelectedItemPaths);
                                    };

                                    menu.Items.Add(LockMenu);

                                    ToolStripMenuItem openLockMenu = new ToolStripMenuItem { Text = caption_open_menu, Image = global::BoxShellExtension.Properties.Resources.Openwithlock };
                                    openLockMenu.Click += (sender, args) =>
                                    {
                                        Common.Instance.GrpCtrl.File_Open(base.SelectedItemPaths);
                                    };

                                    menu.Items.Add(openLockMenu);
                                }
                            }                           
                        }
                        else 
                        {
                            // Only reached for files that are not locked; a co-authored file shows
                            // its owner and a release entry instead of lock entries.
                            if (fileinfo.CoauthorInfo.bCoauthorfile == true)
                            {
                                //  현재 파일은 Coauthor로 작업 중이라서 lock을 걸 수가 업다.
                                string caption_lockuser = LanguageResource.CoAuthor_Owner + " : " + fileinfo.CoauthorInfo.Owner;
                                ToolStripMenuItem lockuser = new ToolStripMenuItem { Text = caption_lockuser, Image = global::BoxShellExtension.Properties.Resources.Owner };
                                menu.Items.Add(lockuser);

                                // Release is shown whether or not bmenuView is set.
                                ToolStripMenuItem unLockMenu = new ToolStripMenuItem { Text = LanguageResource.CoAuthor_Release, Image = global::BoxShellExtension.Properties.Resources.Coauthor };
                                unLockMenu.Click += (sender, args) =>
                                {
                                    // Unlike the lock handlers, co-author handlers use list[0]
                                    // captured when the menu was built.
                                    Common.Instance.GrpCtrl.File_ReleaseCoauthor(list[0]);
                                };
                                menu.Items.Add(unLockMenu);
                            }
                            else
                            {
                                // Unlocked, non-co-authored file: lock and open-with-lock, with
                                // plain Open first on BoxS drives and unlock last when access_file
                                // is true.
                                if (bmenuView)
                                {
                                    // BoxS drives also get the plain Open entry.
                                    if(Common.Instance.GetClientType(list[0]) == Common.MountAgentType.BoxS)
                                    {
                                        ToolStripMenuItem openMenu = new ToolStripMenuItem { Text = LanguageResource.Open, Image = global::BoxShellExtension.Properties.Resources.OpenFile };
                                        openMenu.Click += (sender, args) =>
                                        {
                                            Common.Instance.GrpCtrl.FileOpen_BoxS(base.SelectedItemPaths);
                                        };
                                        menu.Items.Add(openMenu);
                                    }

                                    ToolStripMenuItem LockMenu = new ToolStripMenuItem { Text = caption_change_menu, Image = global::BoxShellExtension.Properties.Resources.Lock };
                                    LockMenu.Click += (sender, args) =>
                                    {
                                        Common.Instance.GrpCtrl.File_Lock(base.SelectedItemPaths);
                                    };
                                    menu.Items.Add(LockMenu);

                                    ToolStripMenuItem openLockMenu = new ToolStripMenuItem { Text = caption_open_menu, Image = global::BoxShellExtension.Properties.Resources.Openwithlock };
                                    openLockMenu.Click += (sender, args) =>
                                    {
                                        Common.Instance.GrpCtrl.File_Open(base.SelectedItemPaths);
                                    };

                                    menu.Items.Add(openLockMenu);

                                    // Unlock is added for an unlocked file only under the
                                    // access_file flag, using the same case-insensitive "TRUE"
                                    // test as above.
                                    if (fileinfo.access_file.ToUpper().Equals("TRUE"))
                                    {
                                        ToolStripMenuItem unLockMenu = new ToolStripMenuItem { Text = caption_close_menu, Image = global::BoxShellExtension.Properties.Resources.Unlock };
                                        unLockMenu.Click += (sender, args) =>
                                        {
                                            Common.Instance.GrpCtrl.File_UnLock(base.SelectedItemPaths);
                                        };

                                        menu.Items.Add(unLockMenu);
                                    }
                                }

                                // Co-author setup is offered only for files that are neither
                                // locked nor already co-authored, and only when the config enables
                                // it; it is not gated by bmenuView.
                                if (Common.Instance.BoxSetInfo.XmlInfo.CoAuthorMenu)
                                {
                                    ToolStripMenuItem LockMenu = new ToolStripMenuItem { Text = LanguageResource.CoAuthor_Set, Image = global::BoxShellExtension.Properties.Resources.Coauthor };
                                    LockMenu.Click += (sender, args) =>
                                    {
                                        Common.Instance.GrpCtrl.File_Coauthor(list[0]);
                                    };

                                    menu.Items.Add(LockMenu);
                                }
                            }
                        }

                        // From here on every single selected file gets the two revision entries,
                        // whatever its lock state, followed by the optional entries switched on by
                        // settings flags.
                        menu.Items.Add(new ToolStripSeparator());
                        ToolStripMenuItem CreateRevision = new ToolStripMenuItem { Text = LanguageResource.Revision_Create, Image = global::BoxShellExtension.Properties.Resources.CreateRevision };
                        // Opening the window is deferred to click time; ShowCreateRevision
                        // re-reads the selection then.
                        CreateRevision.Click += (sender, args) =>
                        {
                            ShowCreateRevision();
                        };
                        menu.Items.Add(CreateRevision);

                        ToolStripMenuItem RevisionView = new ToolStripMenuItem { Text = LanguageResource.Revision_History,  Image = global::BoxShellExtension.Properties.Resources.RevisionView };
                        RevisionView.Click += (sender, args) =>
                        {
                            ShowRevisionView();
                        };
                        menu.Items.Add(RevisionView);

                        // The same three send entries appear in the multi-file branch, each mapped
                        // to a request type in SendInfotoBox.
                        if (  Common.Instance.BoxSetInfo.WebDownLoadLinkMenu )
                        {
                            ToolStripMenuItem webUrlLLink = new ToolStripMenuItem { Text = LanguageResource.WebUrlLink, Image = global::BoxShellExtension.Properties.Resources.Downloadlink };
                            webUrlLLink.Click += (sender, args) =>
                            {
                                SendInfotoBox(Common.RequestType.Weblink);
                            };

                            menu.Items.Add(webUrlLLink);
                        }

                        if (Common.Instance.BoxSetInfo.SendFileMenu)
                        {
                            ToolStripMenuItem sendUrlLink = new ToolStripMenuItem { Text = LanguageResource.SendFileExternal, Image = global::BoxShellExtension.Properties.Resources.SendFile };
                            sendUrlLink.Click += (sender, args) =>
                            {
                                SendInfotoBox(Common.RequestType.SendFileExternal);
                            };

                            menu.Items.Add(sendUrlLink);
                        }

                        if (Common.Instance.BoxSetInfo.SendFileInternalMenu)
                        {
                            ToolStripMenuItem sendUrlLink = new ToolStripMenuItem { Text = LanguageResource.SendFileInternal, Image = Properties.Resources.SendFile };
                            sendUrlLink.Click += (sender, args) =>
                            {
                                SendInfotoBox(Common.RequestType.SendFileInternal);
                            };

                            menu.Items.Add(sendUrlLink);
                        }

                        if (Common.Instance.BoxSetInfo.XmlInfo.FileHistoryMenu)
                        {
                            ToolStripMenuItem fileHistory = new ToolStripMenuItem { Text = LanguageResource.FileHistory, Image = Properties.Resources.FileHistory };
                            fileHistory.Click += (sender, args) =>
                            {
                                ShowFileHistory();
                            };

                            menu.Items.Add(fileHistory);
                        }
                    }
                    else //  Folder
                    {
                        // A single folder: the tag lookup returns whether it is tagged, the
                        // comma-separated tags and the matching tag users.
                        TagInfoModel TagInfo = Common.Instance.GrpCtrl.GetTagUserInfo(list[0]);

                        #region
                        // An untagged folder gets only an Add entry, with the (possibly empty)
                        // tags string passed through to the dialog.
                        if (TagInfo.bTaged == false)
                        {
                            ToolStripMenuItem TagAddMenu = new ToolStripMenuItem { Text = LanguageResource.Tag_Add, Image = global::BoxShellExtension.Properties.Resources.TagAdd };
                            TagAddMenu.Click += (sender, args) =>
                            {
                                SetTagUserInfo(TagInfo.tags);
                            };

                            menu.Items.Add(TagAddMenu);
                        }
                        else
                        {
                            Common.Instance.Log.LogWrite(Ctrl.LogHelper.LogType.Debug, string.Format("GetFindTagUser 1111 = {0}, BoxSetInfo.UserID={1}", TagInfo, Common.Instance.BoxSetInfo.UserID));

                            // Finds the tag entry whose user list carries the current user's ID in
                            // parentheses; returns null when none matches.
                            string[] mytaguser = GetFindTagUser(TagInfo.tags, TagInfo.tagusers, Common.Instance.BoxSetInfo.UserID);

                            // The user's own tag gets a label and a delete entry; a folder tagged
                            // only by others falls back to Add.
                            if (mytaguser != null)
                            {
                                // Index 1 is the full tag-user entry, index 0 the tag at the same
                                // position.
                                string caption_lockuser = LanguageResource.Tag_User + " : " + mytaguser[1];
                                ToolStripMenuItem lockuser = new ToolStripMenuItem { Text = caption_lockuser, Image = global::BoxShellExtension.Properties.Resources.Owner };
                                menu.Items.Add(lockuser);

                                string caption_DeleteMenu = LanguageResource.Tag_Delete + " : " + mytaguser[0];
                                ToolStripMenuItem DeleteMenu = new ToolStripMenuItem { Text = caption_DeleteMenu, Image = global::BoxShellExtension.Properties.Resources.TagDelete };
                                DeleteMenu.Click += (sender, args) =>
                                {
                                    DeleteTagUserInfo(mytaguser[0]);
                                };

                                menu.Items.Add(DeleteMenu);
                            }
                            else
                            {
                                ToolStripMenuItem TagAddMenu = new ToolStripMenuItem { Text = LanguageResource.Tag_Add, Image = global::BoxShellExtension.Properties.Resources.TagAdd };
                                TagAddMenu.Click += (sender, args) =>
                                {
                                    SetTagUserInfo(TagInfo.tags);
                                };

                                menu.Items.Add(TagAddMenu);
                            }
                        }

                        #endregion

                        // 폴더 이름 변경 방지
                        int nProhibitsionDepth = Common.Instance.GrpCtrl.GetOrgFolderProhibitionDepth();

                        // A depth of zero turns the folder-name rule off, so no rename entry is
                        // built.
                        if (nProhibitsionDepth != 0)
                        {
                            // The local named Path shadows System.IO.Path inside this block; a
                            // trailing backslash is added and forward slashes become backslashes
                            // before conversion.
                            string Path = list[0] + "\\";
                            Path = Path.Replace('/', '\\');
                            // The local path is converted to a server path, which the checks below
                            // read as '/'-separated.
                            string converpath = GrpClient.GrpClientNetWrapper.getConvertServerToPath(1, Path);

                            // Only server paths under "/.organized/" are subject to the rename
                            // rule; other folders skip it.
                            int i = converpath.IndexOf("/.organized/");

                            if (0 <= i)
                            {

                                // Segment 4 holds the organization ID after its first character,
                                // and the segment count gives the folder's depth.
                                string[] parentfolder = converpath.Split('/');

                                // Substring(1, Length - 1) drops only the first character, e.g. a
                                // segment "g123" gives "123"; an empty segment would throw and be
                                // caught by the outer handler.
                                string orgid = parentfolder[4].Substring(1, parentfolder[4].Length - 1);


                                bool bMyOrganization = false;

                                // Rename is limited to folders of the user's own organization.
                                if (Common.Instance.OrgID.Equals(orgid))
                                {
                                    bMyOrganization = true;
                                }

                                Common.Instance.Log.LogWrite(LogHelper.LogType.Debug, string.Format("Server path : {0}, MyOrgID={1}, orgid={2}, isMyOrganizationDrive={3}", converpath, Common.Instance.OrgID, orgid, bMyOrganization));

                                // A selected folder qualifies when segment count minus 6 equals
                                // depth plus 1; with depth 2 the path must split into exactly 9
                                // segments.
                                if ((parentfolder.Count() - 6) == (nProhibitsionDepth + 1) && bMyOrganization)
                                {
                                    ToolStripMenuItem RenameFolder = new ToolStripMenuItem { Text = LanguageResource.RenameFolder, Image = global::BoxShellExtension.Properties.Resources.CreateFolder, Enabled = true };

                                    RenameFolder.Click += (sender, args) =>
                                    {
                                        // Path is captured with its trailing backslash, and the
                                        // dialog is opened in Rename mode for that folder.
                                        CreateEditFolder(Common.FolderCtrlType.Rename, Path);
                                    };

                                    menu.Items.Add(RenameFolder);
                                }
                            }
                        }
                    }                        
                }
                else if (1 < list.Count)
                {
                    // One folder anywhere in the selection is enough to suppress every entry in
                    // this branch.
                    bool bFolder = false;

                    foreach (string path in list)
                    {
                        if ((File.GetAttributes(path) & FileAttributes.Directory) == FileAttributes.Directory)
                        {
                            bFolder = true;
                            break;
                        }
                    }

                    // Only all-file selections get lock, unlock and send entries; unlike the
                    // single-file case, lock and unlock are both offered without checking lock
                    // state.
                    if (bFolder == false)
                    {
                        if (bmenuView)
                        {
                            ToolStripMenuItem LockMenu = new ToolStripMenuItem { Text = caption_change_menu, Image = global::BoxShellExtension.Properties.Resources.Lock };
                            LockMenu.Click += (sender, args) =>
                            {
                                Common.Instance.GrpCtrl.File_Lock(base.SelectedItemPaths);
                            };
                            menu.Items.Add(LockMenu);

                            ToolStripMenuItem unLockMenu = new ToolStripMenuItem { Text = caption_close_menu, Image = global::BoxShellExtension.Properties.Resources.Unlock };
                            unLockMenu.Click += (sender, args) =>
                            {
                                Common.Instance.GrpCtrl.File_UnLock(base.SelectedItemPaths);
                            };

                            menu.Items.Add(unLockMenu);
                        }

                        menu.Items.Add(new ToolStripSeparator());
                        if (Common.Instance.BoxSetInfo.WebDownLoadLinkMenu)
                        {
                            ToolStripMenuItem webUrlLLink = new ToolStripMenuItem { Text = LanguageResource.WebUrlLink, Image = global::BoxShellExtension.Properties.Resources.Downloadlink };
                            webUrlLLink.Click += (sender, args) =>
                            {
                                SendInfotoBox(Common.RequestType.Weblink);
                            };

                            menu.Items.Add(webUrlLLink);
                        }

                        if (Common.Instance.BoxSetInfo.SendFileMenu)
                        {
                            ToolStripMenuItem sendUrlLink = new ToolStripMenuItem { Text = LanguageResource.SendFileExternal, Image = global::BoxShellExtension.Properties.Resources.SendFile };
                            sendUrlLink.Click += (sender, args) =>
                            {
                                SendInfotoBox(Common.RequestType.SendFileExternal);
                            };

                            menu.Items.Add(sendUrlLink);
                        }

                        if (Common.Instance.BoxSetInfo.SendFileInternalMenu)
                        {
                            ToolStripMenuItem sendUrlLink = new ToolStripMenuItem { Text = LanguageResource.SendFileInternal, Image = Properties.Resources.SendFile };
                            sendUrlLink.Click += (sender, args) =>
                            {
                                SendInfotoBox(Common.RequestType.SendFileInternal);
                            };

                            menu.Items.Add(sendUrlLink);
                        }
                    }
                }

                // The take-out request is BoxS-only, decided again from the first selected path.
                if (1 <= list.Count && Common.Instance.GetClientType(list[0]) == Common.MountAgentType.BoxS)
                {
                    bool bMenuEnable = false;

                    // The whole list is scanned without stopping at the first hit, though one
                    // existing file is enough.
                    list.ForEach(file =>
                    {
                        if (File.Exists(file))
                        {
                            bMenuEnable = true;
                        }
                    });

                    // Shown even for folder-only selections, but disabled there because
                    // File.Exists is false for directories.
                    ToolStripMenuItem TakeOutMenu = new ToolStripMenuItem { Text = LanguageResource.RequestTakeOut, Image = global::BoxShellExtension.Properties.Resources.Downloadlink, Enabled = bMenuEnable };
                    TakeOutMenu.Click += (sender, args) =>
                    {
                        // All selected paths are passed, including any folders.
                        Common.Instance.GrpCtrl.RequestTakeOut(base.SelectedItemPaths);
                    };

                    menu.Items.Add(TakeOutMenu);
                }


                // The file-operation block below applies to every selection size, including the
                // empty background case.
                menu.Items.Add(new ToolStripSeparator());

                // While the shared SendingFile flag is set, compress, copy, cut, delete and paste
                // are shown but disabled.
                bool bEnable = !Common.Instance.BoxSetInfo.SendingFile;

                // Any selection gets compress, copy, cut and delete; a background click gets paste
                // and possibly create-folder instead.
                if (list.Count != 0)
                {
                    int nProhibitsionDepth = Common.Instance.GrpCtrl.GetOrgFolderProhibitionDepth();

                    // Compress runs on the full selection, files and folders alike.
                    ToolStripMenuItem CompressMenu = new ToolStripMenuItem { Text = LanguageResource.Compress, Image = global::BoxShellExtension.Properties.Resources.zip, Enabled = bEnable };
                    CompressMenu.Click += (sender, args) =>
                    {
                        Common.Instance.SSOCtrl.Compress(base.SelectedItemPaths);
                    };
                    menu.Items.Add(CompressMenu);


                    // Decompress is offered only for a single selected item.
                    if (list.Count == 1)
                    {
                        // A separate copy whose first element the click handler keeps.
                        List<string> slist = new List<string>(base.SelectedItemPaths);

                        string ext = Path.GetExtension(slist[0]);

                        // Extension match ignores case, so both "a.zip" and "A.Zip" qualify; a
                        // name with no extension gives "" and fails.
                        if (ext.ToUpper().Equals(".ZIP"))
                        {
                            // The caption is a fixed literal, not a LanguageResource entry, so it
                            // does not follow the language setting.
                            ToolStripMenuItem DeCompressMenu = new ToolStripMenuItem { Text = "압축해제", Image = global::BoxShellExtension.Properties.Resources.zip, Enabled = bEnable };
                            DeCompressMenu.Click += (sender, args) =>
                            {
                                Common.Instance.SSOCtrl.DeCompress(slist[0]);
                            };
                            menu.Items.Add(DeCompressMenu);
                        }
                    }

                    // Copy and cut take the paths at click time, as compress does.
                    ToolStripMenuItem CopyMenu = new ToolStripMenuItem { Text = LanguageResource.Copy, Image = global::BoxShellExtension.Properties.Resources.copy, Enabled = bEnable };
                    CopyMenu.Click += (sender, args) =>
                    {
                        Common.Instance.SSOCtrl.Copy(base.SelectedItemPaths);
                    };

                    menu.Items.Add(CopyMenu);

                    ToolStripMenuItem CutMenu = new ToolStripMenuItem { Text = LanguageResource.Cut, Image = global::BoxShellExtension.Properties.Resources.cut, Enabled = bEnable };
                    CutMenu.Click += (sender, args) =>
                    {
                        Common.Instance.SSOCtrl.Cut(base.SelectedItemPaths);
                    };

                    menu.Items.Add(CutMenu);

                    // Delete is also disabled while a send is in progress.
                    ToolStripMenuItem DeleteMenu = new ToolStripMenuItem { Text = LanguageResource.Delete, Image = global::BoxShellExtension.Properties.Resources.Delete, Enabled = bEnable };
                    DeleteMenu.Click += (sender, args) =>
                    {
                        Common.Instance.SSOCtrl.Delete(base.SelectedItemPaths);
                    };
                    menu.Items.Add(DeleteMenu);
                }
                else
                {
                    // The paste target is the folder being viewed, not a selected item.
                    ToolStripMenuItem PasteMenu = new ToolStripMenuItem { Text = LanguageResource.Paste, Image = global::BoxShellExtension.Properties.Resources.paste, Enabled = bEnable };
                    PasteMenu.Click += (sender, args) =>
                    {
                        // Both the (empty) selection and the background folder are passed to the
                        // paste routine.
                        Common.Instance.SSOCtrl.Paste(base.SelectedItemPaths, base.FolderPath);

                    };
                    menu.Items.Add(PasteMenu);



                    // 폴더 이름 변경 방지
                    int nProhibitsionDepth = Common.Instance.GrpCtrl.GetOrgFolderProhibitionDepth();

                    // Same organization rule as the single-folder case, applied here to the folder
                    // being viewed.
                    if (nProhibitsionDepth != 0)
                    {
                        // Path again shadows System.IO.Path; the captured value keeps its trailing
                        // backslash for the dialog.
                        string Path = base.FolderPath + "\\";
                        Path = Path.Replace('/', '\\');
                        string converpath = GrpClient.GrpClientNetWrapper.getConvertServerToPath(1, Path);


                        int i = converpath.IndexOf("/.organized/");

                        if (0 <= i)
                        {
                            // Split the same way as for a selected folder, but the depth test
                            // below uses a different offset.
                            string[] parentfolder = converpath.Split('/');

                            string orgid = parentfolder[4].Substring(1, parentfolder[4].Length - 1);

                            bool bMyOrganization = false;

                            if (Common.Instance.OrgID.Equals(orgid))
                            {
                                bMyOrganization = true;
                            }

                            Common.Instance.Log.LogWrite(LogHelper.LogType.Debug, string.Format("Server path : {0}, MyOrgID={1}, orgid={2}, isMyOrganizationDrive={3}", converpath, Common.Instance.OrgID, orgid, bMyOrganization));


                            // The background folder qualifies when segment count minus 5 equals
                            // depth plus 1; with depth 2 that means 8 segments, one fewer than the
                            // rename rule needs.
                            if ((parentfolder.Count() - 5) == (nProhibitsionDepth + 1) && bMyOrganization)
                            {
                                // Despite the variable name, this entry opens the dialog in Create
                                // mode with the create-folder caption.
                                ToolStripMenuItem RenameFolder = new ToolStripMenuItem { Text = LanguageResource.CreateFolder, Image = global::BoxShellExtension.Properties.Resources.CreateFolder, Enabled = true };

                                RenameFolder.Click += (sender, args) =>
                                {
                                    CreateEditFolder(Common.FolderCtrlType.Create, Path);

                                };

                                menu.Items.Add(RenameFolder);

                            }
                        }
                    }
                }
                                
                // Also skipped when an exception aborts the block above.
                menu.Items.Add(new ToolStripSeparator());// 마지막 메뉴 구분선

            }
            catch (Exception ex)
            {
                // The error is logged and the partly built menu is still returned below.
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, ex.ToString());
            }

            // Returned whether building finished or stopped early on an exception.
            return menu;
        }

        /// <summary>
        /// Pairs tags and tag users by position and returns {tag, taguser} for the first user entry
        /// whose text between the first '(' and the first ')' equals userID, or null when none
        /// does. E.g. tags "a,b", tagusers "x(u1),y(u2)", userID "u2": index 1 matches and the
        /// result is {"b", "y(u2)"}.
        /// </summary>
        private string[] GetFindTagUser(string tags, string tagusers, string userID)
        {
            // Both lists are split on commas without trimming, so " y(u2)" still matches but a tag
            // keeps any leading space.
            string[] taglist = tags.Split(',');
            string[] taguserlist = tagusers.Split(',');

            // Loops over users, not tags, so surplus tags with no user entry are never returned.
            for (int i = 0; i < taguserlist.Length; i++)
            {
                string item = taguserlist[i];

                // Only the first pair of parentheses counts; "x(u1)(u2)" yields "u1".
                int lidx = item.IndexOf('(');
                int ridx = item.IndexOf(')');

                // An entry with no '(' gives -1 and is skipped, as is one whose ')' comes before
                // '('; "x()" gives an empty ID that matches only an empty userID.
                if(0 <= lidx && ridx > lidx && item.Substring(lidx+1, ridx - lidx -1) == userID)
                {
                    // A user entry with no tag at the same index is passed over and the search
                    // continues.
                    if (i < taglist.Length)
                    {
                        return new string[] { taglist[i], item };
                    }
                }

                
            }

            // Null tells the caller to show the Add entry instead of the user's tag.
            return null; 
        }


        /// <summary>
        /// Menu for paths outside a mounted drive: copy and internal send only, and only when files
        /// alone are selected (no folder, not the background).
        /// </summary>
        private ContextMenuStrip UnMount_ContextMenu(List<string> list, ContextMenuStrip menu)
        {
            // A default config is stored so the LocalFileUpload read below does not dereference
            // null.
            if (Common.Instance.BoxSetInfo.XmlInfo == null)
            {
                Common.Instance.BoxSetInfo.XmlInfo = new XmlInfoConfig();
            }

            // The menu starts and ends with separators, so a background click still yields a strip
            // with two separators.
            menu.Items.Add(new ToolStripSeparator());
            if (Common.Instance.BoxSetInfo.XmlInfo != null && list.Count > 0)
            {
                if (Common.Instance.BoxSetInfo.XmlInfo.LocalFileUpload)
                {
                    //  Local 폴더에서도 파일 복사 기능 활성화
                    foreach (string path in list)
                    {
                        // A single folder in the selection returns at once, with no copy, send or
                        // closing separator.
                        if ((File.GetAttributes(path) & FileAttributes.Directory) == FileAttributes.Directory)
                        {
                            return menu;
                        }
                    }

                    bool bEnable = !Common.Instance.BoxSetInfo.SendingFile;

                    ToolStripMenuItem CopyMenu = new ToolStripMenuItem { Text = LanguageResource.Copy, Image = global::BoxShellExtension.Properties.Resources.copy, Enabled = bEnable };
                    CopyMenu.Click += (sender, args) =>
                    {
                        Common.Instance.SSOCtrl.Copy(base.SelectedItemPaths);
                    };

                    menu.Items.Add(CopyMenu);
                }


                // Evaluated independently of LocalFileUpload, so either entry can appear alone.
                if (Common.Instance.BoxSetInfo.SendFileInternalMenu)
                {
                    //  Local 폴더에서도 파일 복사 기능 활성화
                    foreach (string path in list)
                    {
                        // Same folder check; returning here keeps any Copy entry already added but
                        // drops the closing separator.
                        if ((File.GetAttributes(path) & FileAttributes.Directory) == FileAttributes.Directory)
                        {
                            return menu;
                        }
                    }

                    ToolStripMenuItem sendUrlLink = new ToolStripMenuItem { Text = LanguageResource.SendFileInternal, Image = Properties.Resources.SendFile };
                    sendUrlLink.Click += (sender, args) =>
                    {
                        SendInfotoBox(Common.RequestType.SendFileInternal);
                    };

                    menu.Items.Add(sendUrlLink);
                }
            }
            // Closing separator, reached only when no early return occurred.
            menu.Items.Add(new ToolStripSeparator());

            return menu;
        }

        /// <summary>
        /// Opens the create-revision window for the first selected file after passing the license
        /// check and the folder-prohibition check on its parent folder; either check failing
        /// returns without a window. Errors, such as an empty selection at list[0], are logged.
        /// </summary>
        private void ShowCreateRevision()
        {
            try
            {
                List<string> list = new List<string>(base.SelectedItemPaths);

                // The license check is run against the first selected path.
                if (Common.Instance.GrpCtrl.ValidLicenseKey(list[0]) == false)
                {
                    return;
                }
                
                // The prohibition check uses the file's containing folder, not the file itself.
                string fpath = Path.GetDirectoryName(list[0]);

                // A true result stops here; the resource passed in is the prohibition message
                // text.
                if (Common.Instance.CheckOrgFolderProhibition(fpath, LanguageResource.Prohibition_folder))
                {
                    return;
                }

                CreateRevisionViewModel viewmodel = new CreateRevisionViewModel();

                viewmodel.SelectedFile = list[0];

                View.CreateRevisionWindow Add = new View.CreateRevisionWindow
                {
                    DataContext = viewmodel,
                };

                // Show returns without waiting, so the method finishes while the window stays
                // open.
                Add.Show();
            }
            catch(Exception ex)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, ex.ToString());
            }
        }

        /// <summary>
        /// Same checks and flow as ShowCreateRevision, opening the revision history window for the
        /// first selected file instead.
        /// </summary>
        private void ShowRevisionView()
        {
            try
            {
                List<string> list = new List<string>(base.SelectedItemPaths);

                if (Common.Instance.GrpCtrl.ValidLicenseKey(list[0]) == false)
                {
                    return;
                }

                string fpath = Path.GetDirectoryName(list[0]);

                if (Common.Instance.CheckOrgFolderProhibition(fpath, LanguageResource.Prohibition_folder))
                {
                    return;
                }

                RevisionViewModel viewmodel = new RevisionViewModel();

                viewmodel.SelectedFile = list[0];

                View.RevisionWindow Add = new View.RevisionWindow
                {
                    DataContext = viewmodel,
                };

                Add.Show();
            }
            catch (Exception ex)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, ex.ToString());
            }
        }

        /// <summary>
        /// Opens the file history window for the first selected file; unlike the revision windows
        /// it does no license or prohibition check.
        /// </summary>
        private void ShowFileHistory()
        {
            try
            {
                List<string> list = new List<string>(base.SelectedItemPaths);

                FilehistoryViewModel viewmodel = new FilehistoryViewModel();

                viewmodel.SelectedFile = list[0];

                View.FilehistoryWindow Add = new View.FilehistoryWindow
                {
                    DataContext = viewmodel,
                };

                Add.Show();
            }
            catch (Exception ex)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, ex.ToString());
            }
        }

        /// <summary>
        /// Opens the add-tag window for the first selected folder after the license check,
        /// pre-filling it with the folder's current comma-separated tags.
        /// </summary>
        private void SetTagUserInfo(string tags)
        {
            try
            {
                List<string> list = new List<string>(base.SelectedItemPaths);

                if (Common.Instance.GrpCtrl.ValidLicenseKey(list[0]) == false)
                {
                    return;
                }

                Common.Instance.Log.LogWrite(LogHelper.LogType.Debug, string.Format("SetTagUserInfo : {0}", list[0]));

                CreateTagViewModel viewmodel = new CreateTagViewModel();

                viewmodel.SelectedFile = list[0];
                // The existing tags go to the dialog so it can show or extend them.
                viewmodel.Tags = tags;

                View.CreateTagWindow Add = new View.CreateTagWindow
                {
                    DataContext = viewmodel,
                };

                Add.Show();
            }
            catch (Exception ex)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, ex.ToString());
            }
        }

        /// <summary>
        /// Removes the given tag from the first selected folder through the client wrapper after
        /// the license check, then reports success or failure in a message box.
        /// </summary>
        private void DeleteTagUserInfo(string tags)
        {

            try
            {
                List<string> list = new List<string>(base.SelectedItemPaths);

                if (Common.Instance.GrpCtrl.ValidLicenseKey(list[0]) == false)
                {
                    return;
                }

                Common.Instance.Log.LogWrite(LogHelper.LogType.Debug, string.Format("DeleteTagUserInfo : {0}, {1}", list[0], tags));


                // The client type enum is passed as its integer value along with the folder path
                // and the tag text.
                bool bret = GrpClient.GrpClientNetWrapper.DeleteTagUserInfo((int)Common.Instance.GetClientType(list[0]), list[0], tags);

                string deleteret = "";
                if (bret)
                {
                    deleteret = string.Format("{0}", LanguageResource.Tag_Delete_Success);
                }
                else
                {
                    deleteret = string.Format("{0}", LanguageResource.Tag_Delete_Error);
                }

                // The result is shown in a message box; a thrown exception is only logged, with no
                // message.
                Common.Instance.ShowMessageBox(null, Common.Instance.MainTitle, deleteret, MessageViewModel.ButtonType.TYPE_OK);
            }
            catch (Exception ex)
            {
                Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, ex.ToString());
            }

        }

        /// <summary>
        /// Sends the selected paths to the local client as a JSON request of the given type. The
        /// license check and the count limits run on the calling thread and may show a message; the
        /// socket exchange runs on a background task that is not awaited, so this returns before
        /// the request is sent.
        /// </summary>
        private void SendInfotoBox(Common.RequestType type)
        {
            // Get the collection of selected files from SelectedItemPaths
            List<string> list = new List<string>(base.SelectedItemPaths);

            bool result = false;

            // Internal sends use a separate license check; web links and external sends share the
            // general one.
            if(type == Common.RequestType.SendFileInternal)
            {
                result = Common.Instance.GrpCtrl.ValidLicenseKey_Internal(list[0]);
            }
            else
            {
                result = Common.Instance.GrpCtrl.ValidLicenseKey(list[0]);
            }

            if (result == false)
            {
                return;
            }


            Common.Instance.Log.LogWrite(LogHelper.LogType.Debug, string.Format("SendInfotoBox start Common.RequestType={0}, SelectedItemPaths Count={1}", type, list.Count));

            // A second copy of the selection; its count is what the limits below test.
            List<string> listCount = new List<string>(base.SelectedItemPaths);
            int fileCount = listCount.Count;

            string RequestType = string.Empty;
            string ret = string.Empty;

            // Internal sends allow at most 5 files: 6 shows the five-file message and sends
            // nothing.
            if(type == Common.RequestType.SendFileInternal && 5 < fileCount)
            {
                Common.Instance.ShowMessageBox(null, Common.Instance.MainTitle, LanguageResource.LimintFileCount5, MessageViewModel.ButtonType.TYPE_OK);

                return;
            }

            // Every request type is capped at 20 files: 21 shows the limit message, so internal
            // sends never reach this test with more than 5.
            if (20 < fileCount)
            {
                Common.Instance.ShowMessageBox(null, Common.Instance.MainTitle, LanguageResource.LimintFileCount, MessageViewModel.ButtonType.TYPE_OK);

                return;
            }

            // Builds [{"file": path}, ...] in selection order, one object per path.
            JArray jary = new JArray();

            for (int i = 0; i < listCount.Count; i++)
            {
                JObject jobObject = new JObject();
                jobObject["file"] = listCount[i];
                jary.Add(jobObject);
            }


            // Maps the menu type to the request name the client expects.
            switch (type)
            {
                case Common.RequestType.Weblink:
                    RequestType = "DownUrl_Policy";
                    break;
                case Common.RequestType.SendFileExternal:
                    RequestType = "Send_Files";
                    break;
                case Common.RequestType.SendFileInternal:
                    RequestType = "sendfileinternal";
                    break;
                // An unmapped type is logged, leaves request_type empty and is still sent.
                default:
                    Common.Instance.Log.Log_Warnning("type 설정 값 오류");
                    break;
            }


            // Runs off the shell thread; a failure inside is only logged, with no message to the
            // user.
            Task.Run(() =>
            {
                try
                {
                    SocketHelper scoket = new SocketHelper();

                    // If the connection fails, nothing is sent and the task ends silently.
                    if (scoket.connectsoket() == true)
                    {

                        var jsonString = new JObject
                        {
                            ["request_type"] = RequestType,
                            ["files"] = jary
                        };

                        // Frames the message as its UTF-8 byte count right-aligned in 10
                        // characters followed by the JSON, e.g. a 57-byte body becomes "
                        // 57" then the JSON; counting bytes rather than characters keeps the
                        // prefix right for non-ASCII paths.
                        string jsonlength = string.Format("{0,10}{1}", Encoding.UTF8.GetByteCount(jsonString.ToString()), jsonString);

                        Common.Instance.Log.LogWrite(LogHelper.LogType.Debug, string.Format("SendInfotoBox jsonString = {0}", jsonString.ToString()));

                        // The reply is stored in ret, which nothing reads afterwards.
                        ret = scoket.createListener(jsonlength); //Listen sends data from server

                        // Disconnects after the reply; an exception before this line skips it.
                        scoket.DisConnectSocket();
                    }
                }
                catch (Exception ex)
                {
                    // Catches failures from connect, send and disconnect alike.
                    Common.Instance.Log.LogWrite(LogHelper.LogType.Exception, ex.ToString());
                }

            });
        }


        //  { type=Create, Rename }
        private void CreateEditFolder(Common.FolderCtrlType type, string path)
        {
            // The same naming-rules window serves Create and Rename; the title follows the type,
            // and the path keeps the trailing backslash added by the callers.
            FolderNamingRulesViewModel vm = new FolderNamingRulesViewModel
            {
                Title = (type == Common.FolderCtrlType.Create) ? LanguageResource.CreateFolder : LanguageResource.RenameFolder,
                Type = type,
                FolderPath = path,
            };

            global::BoxShellExtension.View.FolderNamingRulesView wd = new global::BoxShellExtension.View.FolderNamingRulesView
            {
                DataContext = vm,
            };

            wd.Show();
        }


    }
}
