/*
 * Turns raw push text into typed events and acts on them in the desktop client. DoReceiveMsg sorts
 * each JSON message into one of two shapes, depending on whether the raw text contains
 * "internal_push", and raises OnReceiveMsg. Push_OnReceiveMsg handles that event. For the web
 * shape (TYPE_0) it branches on a numeric header command: it can log the user off, exit the
 * program, unmount or remount drives, notify about folder changes, or rewrite the machine name in
 * the registry. For the collector shape (TYPE_1) it branches on a string command: it shows
 * deduplicated messages, opens the transfer folder, re-registers the session, or drives a progress
 * window. Both handlers share state through Common.Instance (cifsInfos, MessageBoxData,
 * ProgressInfo) and marshal window work through Common.RunUI.
 */
using System;
using System.Windows;
using Newtonsoft.Json;
using System.Diagnostics;
using Newtonsoft.Json.Linq;
using GartaNo.Util;
using System.Threading.Tasks;
using Box.ViewModel;
using Box.defines;
using Box.View;

namespace Box.Model
{
    /// <summary>
    /// Parses incoming push messages and reacts to them; the two halves are joined only through the
    /// OnReceiveMsg event, so nothing past parsing happens unless Push_OnReceiveMsg is subscribed
    /// to it.
    /// </summary>
    public class PushModelCtrl
    {
        /// <summary>
        /// Values of Header.cmd in TYPE_0 messages. They are grouped by meaning rather than by
        /// number, and any value not listed here falls through to the do-nothing branch of
        /// Push_OnReceiveMsg.
        /// </summary>
        const int PUSH_STOP_ACCOUNT = 21;
        const int PUSH_EXPIRE_ACCOUNT = 22;
        const int PUSH_CHANGE_PASSWORD = 23;
        const int PUSH_DELETE_ACCOUNT = 27;
        const int PUSH_SHAREFOLDER_REMOVAL = 24;
        const int PUSH_CHANGE_SHARE_AUTHORITY = 25;
        const int PUSH_SHAREFOLDER_PRODUCE = 26;

        const int PUSH_TF_REMOVAL = 28;
        const int PUSH_CHANGE_TF_AUTHORITY = 29;
        const int PUSH_TF_PRODUCE = 30;

        const int PUSH_SECRETFOLDER_REMOVAL = 31;
        const int PUSH_CHANGE_SECRETFOLDER_AUTHORITY = 32;
        const int PUSH_SECRETFOLDER_PRODUCE = 33;

        const int PUSH_ORG_REMOVAL = 38;
        const int PUSH_ORG_SHARE_AUTHORITY = 39;
        const int PUSH_ORG_PRODUCE = 40;

        const int PUSH_CHANGE_MACHINE_NAME = 34;
        const int PUSH_FORCED_TERMINATION = 35;
        const int PUSH_CHANGED_SECURE_PERMISSIONS = 37;

        /// <summary>
        /// The shape is chosen by a plain substring search over the whole raw text, so
        /// "internal_push" anywhere in the message, even inside a value, selects TYPE_1. Exactly
        /// one of GrpNetData or BoxWebData is filled; the other is set to null.
        /// </summary>
        public void DoReceiveMsg(string msg)
        {
            int index = msg.IndexOf("internal_push", 0);

            PushJsonData data = new PushJsonData();
            try
            {
                // Parsing first rejects text that is not a JSON object. The exception is logged
                // together with the raw message, and the event is not raised.
                JObject obj = JObject.Parse(msg);

                CyraVan.Info("Push message received: " + msg);

                if (index >= 0)
                {
                    data.Type = MSG_TYPE.TYPE_1;                        // JSON TYPE 1
                    // Deserializes from the re-serialized JObject rather than from msg, so the
                    // payload is the text that passed validation.
                    data.GrpNetData = JsonConvert.DeserializeObject<PushGrpClientNetData>(obj.ToString());
                    data.BoxWebData = null;
                }
                else
                {
                    data.Type = MSG_TYPE.TYPE_0;                        // JSON TYPE 0
                    data.BoxWebData = JsonConvert.DeserializeObject<PushPacket>(obj.ToString());
                    data.GrpNetData = null;
                }

                // Raised synchronously on the caller's thread; with no subscriber the
                // null-conditional call does nothing.
                OnReceiveMsg?.Invoke(this, new NMEventArg { Data = data });
            }
            catch (Exception ex)
            {
                CyraVan.Exception(string.Format("{0}\n   Push message received :{1}", ex.ToString(), msg));
            }
        }

        public event EventHandler<NMEventArg> OnReceiveMsg;

        /// <summary>
        /// Dispatches one parsed push. Any exception, such as a missing Header, Body or string
        /// field, is caught once at the bottom and logged, and the rest of that message's handling
        /// is skipped.
        /// </summary>
        public void Push_OnReceiveMsg(object sender, NMEventArg e)
        {
            CyraVan.Trace2("Enter");
            try
            {
                PushJsonData jsonRecv = new PushJsonData();
                jsonRecv = e.Data;
                if (jsonRecv.Type == MSG_TYPE.TYPE_0)                                   // BOX
                {
                    PushPacket recvData = new PushPacket();
                    recvData = jsonRecv.BoxWebData;

                    // Numeric command from the TYPE_0 header; it decides every branch below.
                    int cmd = recvData.Header.cmd;
                    string set_msg = string.Empty;

                    // The four account events share one outcome: log off on the UI thread, showing
                    // the localized reason chosen by cmd.
                    if (cmd == PUSH_STOP_ACCOUNT || cmd == PUSH_EXPIRE_ACCOUNT || cmd == PUSH_CHANGE_PASSWORD || cmd == PUSH_DELETE_ACCOUNT)
                    {
                        if (cmd == PUSH_STOP_ACCOUNT)
                        {
                            set_msg = Application.Current.Resources["push stop account"] as string;
                        }
                        else if (cmd == PUSH_EXPIRE_ACCOUNT)
                        {
                            set_msg = Application.Current.Resources["push Expire account"] as string;
                        }
                        else if (cmd == PUSH_CHANGE_PASSWORD)
                        {
                            set_msg = Application.Current.Resources["push Change password"] as string;
                        }
                        else if (cmd == PUSH_DELETE_ACCOUNT)
                        {
                            set_msg = Application.Current.Resources["push Delete account"] as string;
                        }
                        else
                        {

                        }
                        Common.RunUI(() =>
                        {
                            ((MainWindow)Common.Main_Window).Logoff_MainWindow(false, false, set_msg);
                        });

                    }
                    else if (cmd == PUSH_FORCED_TERMINATION)
                    {
                        // 강제 종료
                        Common.Instance.Forced_Termination_State = Forced_Terminat_Box.Push_Forced_Termination;
                        set_msg = Application.Current.Resources["push_forced_termination"] as string;

                        Common.Instance.ShowMessageBox(set_msg, Common.Main_Window, Message_ViewModel.ButtonType.TYPE_OK, "", false);

                        Common.RunUI(() =>
                        {
                            ((MainWindow)Common.Main_Window).ExitClick(null, null);
                        });
                    }
                    else if (cmd == PUSH_SHAREFOLDER_REMOVAL || cmd == PUSH_TF_REMOVAL || cmd == PUSH_SECRETFOLDER_REMOVAL || cmd == PUSH_ORG_REMOVAL)
                    {
                        string set_msg2 = "";
                        if (recvData.Body.userid != Common.Instance.LoginID)
                        {
                            // Every mounted entry whose OriginalPath matches the removed path is
                            // unmounted on its own background task. A failure there is logged and
                            // does not stop the message or the refresh.
                            foreach (CIFSInfo cifsInfo in Common.Instance.cifsInfos)
                            {
                                if (cifsInfo.OriginalPath.Equals(recvData.Body.path))
                                {
                                    Task.Run(() =>
                                    {
                                        try
                                        {
                                            ((MainWindow)Common.Main_Window)._MountListWindow.UnMountDrive(cifsInfo);
                                        }
                                        catch (Exception ex)
                                        {
                                            CyraVan.Exception(ex.ToString());
                                        }
                                    });
                                }
                            }

                            // Each message is "[display]" followed by one or two localized lines,
                            // for example "[Docs]" + text1 + "\n" + text2. Secret-folder removal
                            // is the remaining case among the four removal commands.
                            if (cmd == PUSH_SHAREFOLDER_REMOVAL)
                            {
                                set_msg = $"[{recvData.Body.display}]{Application.Current.Resources["push_ShareRemoval1"] as string}\n{Application.Current.Resources["push_ShareRemoval2"] as string}";
                            }
                            else if (cmd == PUSH_TF_REMOVAL)
                            {
                                set_msg = $"[{recvData.Body.display}]{Application.Current.Resources["push_TFShareRemoval1"] as string}\n{Application.Current.Resources["push_TFShareRemoval2"] as string}";
                            }
                            else if (cmd == PUSH_ORG_REMOVAL)
                            {
                                set_msg = $"[{recvData.Body.display}]{Application.Current.Resources["push_org_removall"] as string}";
                            }
                            else
                            {
                                set_msg = $"[{recvData.Body.display}]{Application.Current.Resources["push_SecretFolderRemoval1"] as string}\n{Application.Current.Resources["push_SecretFolderRemoval2"] as string}";
                            }

                            Common.Instance.ShowMessageBox(set_msg, Common.Main_Window, Message_ViewModel.ButtonType.TYPE_OK, "", false);

                            // The folder list is refreshed on the UI thread after the message box
                            // call, so it reflects the removal.
                            Common.RunUI(() =>
                            {
                                ((MainWindow)Common.Main_Window)._FolderListWindow.Refresh_BtnClick(null, null);
                            });

                        }

                    }
                    else if (cmd == PUSH_CHANGE_SHARE_AUTHORITY || cmd == PUSH_CHANGE_TF_AUTHORITY || cmd == PUSH_CHANGE_SECRETFOLDER_AUTHORITY || cmd == PUSH_ORG_SHARE_AUTHORITY)
                    {
                        foreach (CIFSInfo cifsInfo in Common.Instance.cifsInfos)
                        {
                            if (cifsInfo.OriginalPath.Equals(recvData.Body.path) && !cifsInfo.ReadOnly.Equals(recvData.Body.Readonly))
                            {
                                cifsInfo.ReadOnly = recvData.Body.Readonly;

                                // Remounting runs off the calling thread: detach the old mount,
                                // then attach again. When WrapupDrivesMount is on it uses the
                                // named-folder calls instead of drive letters, and it reports to
                                // the main view only after a successful add.
                                Task.Run(() =>
                                {
                                    try
                                    {
                                        CyraVan.Info($"Disconnect the drive#1. Unmount({cifsInfo.Letter})");
                                        if(Common.Instance.UIThema.WrapupDrivesMount)
                                            Common.Instance.BridgeWrapperController.RemoveNamedFolder(cifsInfo.Label);
                                        else
                                            Common.Instance.BridgeWrapperController.Unmount(cifsInfo.Letter);
                                        Common.Instance.nLoginMountCount--;

                                        bool bRes = false;
                                        if (Common.Instance.UIThema.WrapupDrivesMount)
                                        {
                                            bRes = Common.Instance.BridgeWrapperController.AddNamedFolder(cifsInfo);
                                            if (bRes)
                                                ((MainWindow)Common.Main_Window).Report_MainviewEvent(null, null);
                                        }
                                        else
                                        {
                                            bRes = Common.Instance.BridgeWrapperController.Mount(cifsInfo);
                                        }
                                        // A failed mount or add is logged and marks the entry
                                        // STATUS_ERROR; no retry is made here.
                                        if (!bRes)
                                        {
                                            CyraVan.Error($"Fail Drive Mount [{cifsInfo.Letter}]");

                                            cifsInfo.Status = CIFSInfo.MountStatus.STATUS_ERROR;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        CyraVan.Exception(ex.ToString());
                                    }
                                    
                                });
                            }
                        }

                        // Readonly is compared case-insensitively with "N", so "n" also counts as
                        // writable and every other value takes the read-only wording. Each message
                        // has the form "[orgname userName]text1 [display]text2" plus a common
                        // second line.
                        if (cmd == PUSH_CHANGE_SHARE_AUTHORITY)
                        {
                            if (recvData.Body.Readonly.ToUpper().Equals("N"))
                            {
                                set_msg = $"[{recvData.Body.orgname} {recvData.Body.userName}]{Application.Current.Resources["push_Share_ChangeAuthority1"] as string} [{recvData.Body.display}]{Application.Current.Resources["push_Share_ChangeAuthority2"] as string}\n{Application.Current.Resources["push_Share_CommonString2"] as string}";
                            }
                            else
                            {
                                set_msg = $"[{recvData.Body.orgname} {recvData.Body.userName}]{Application.Current.Resources["push_Share_ChangeAuthority1"] as string} [{recvData.Body.display}]{Application.Current.Resources["push_Share_ChangeAuthority3"] as string}\n{Application.Current.Resources["push_Share_CommonString1"] as string}";
                            }
                        }
                        else if (cmd == PUSH_CHANGE_TF_AUTHORITY)
                        {
                            if (recvData.Body.Readonly.ToUpper().Equals("N"))
                            {
                                set_msg = $"[{recvData.Body.orgname} {recvData.Body.userName}]{Application.Current.Resources["push_TFShare_ChangeAuthority1"] as string} [{recvData.Body.display}]{Application.Current.Resources["push_TFShare_ChangeAuthority2"] as string}\n{Application.Current.Resources["push_Share_CommonString2"] as string}";
                            }
                            else
                            {
                                set_msg = $"[{recvData.Body.orgname} {recvData.Body.userName}]{Application.Current.Resources["push_TFShare_ChangeAuthority1"] as string} [{recvData.Body.display}]{Application.Current.Resources["push_TFShare_ChangeAuthority3"] as string}\n{Application.Current.Resources["push_Share_CommonString1"] as string}";
                            }
                        }
                        else if (cmd == PUSH_ORG_SHARE_AUTHORITY)
                        {
                            // Organization permission changes use a short "[display]text" form
                            // without the org or user name.
                            if (recvData.Body.Readonly.ToUpper().Equals("N"))
                            {
                                set_msg = $"[{recvData.Body.display}]{Application.Current.Resources["push_org_ChangeAuthority1"] as string}";
                            }
                            else
                            {
                                set_msg = $"[{recvData.Body.display}]{Application.Current.Resources["push_org_ChangeAuthority2"] as string}";
                            }
                        }
                        else
                        {
                            if (recvData.Body.Readonly.ToUpper().Equals("N"))
                            {
                                set_msg = $"[{recvData.Body.orgname} {recvData.Body.userName}]{Application.Current.Resources["push_SecretFolder_ChangeAuthority1"] as string} [{recvData.Body.display}]{Application.Current.Resources["push_SecretFolder_ChangeAuthority2"] as string}\n{Application.Current.Resources["push_Share_CommonString2"] as string}";
                            }
                            else
                            {
                                set_msg = $"[{recvData.Body.orgname} {recvData.Body.userName}]{Application.Current.Resources["push_SecretFolder_ChangeAuthority1"] as string} [{recvData.Body.display}]{Application.Current.Resources["push_SecretFolder_ChangeAuthority3"] as string}\n{Application.Current.Resources["push_Share_CommonString1"] as string}";
                            }
                        }

                        Common.Instance.ShowMessageBox(set_msg, Common.Main_Window, Message_ViewModel.ButtonType.TYPE_OK, "", false);

                        Common.RunUI(() =>
                        {
                            ((MainWindow)Common.Main_Window)._FolderListWindow.Refresh_BtnClick(null, null);
                        });
                    }
                    else if (cmd == PUSH_SHAREFOLDER_PRODUCE || cmd == PUSH_TF_PRODUCE || cmd == PUSH_SECRETFOLDER_PRODUCE || cmd == PUSH_ORG_PRODUCE)
                    {
                        // Creation notices follow the same "N" versus other Readonly split as
                        // permission changes, except for organization creation, which has a single
                        // wording and does not read Readonly.
                        if (cmd == PUSH_SHAREFOLDER_PRODUCE)
                        {
                            if (recvData.Body.Readonly.ToUpper().Equals("N"))
                            {
                                set_msg = $"[{recvData.Body.orgname} {recvData.Body.userName}]{Application.Current.Resources["push_ShareFolder_Create1"] as string} [{recvData.Body.display}] {Application.Current.Resources["push_ShareFolder_Create2"] as string}";
                            }
                            else
                            {
                                set_msg = $"[{recvData.Body.orgname} {recvData.Body.userName}]{Application.Current.Resources["push_ShareFolder_Create1"] as string} [{recvData.Body.display}] {Application.Current.Resources["push_ShareFolder_Create3"] as string}";
                            }
                        }
                        else if (cmd == PUSH_TF_PRODUCE)
                        {
                            if (recvData.Body.Readonly.ToUpper().Equals("N"))
                            {
                                set_msg = $"[{recvData.Body.orgname} {recvData.Body.userName}]{Application.Current.Resources["push_TFShareFolder_Create1"] as string} [{recvData.Body.display}] {Application.Current.Resources["push_TFShareFolder_Create2"] as string}";
                            }
                            else
                            {
                                set_msg = $"[{recvData.Body.orgname} {recvData.Body.userName}]{Application.Current.Resources["push_TFShareFolder_Create1"] as string} [{recvData.Body.display}] {Application.Current.Resources["push_TFShareFolder_Create3"] as string}";
                            }
                        }
                        else if (cmd == PUSH_ORG_PRODUCE)
                        {
                            set_msg = $"[{recvData.Body.display}]{Application.Current.Resources["push_org_produce"] as string}";
                        }
                        else
                        {
                            if (recvData.Body.Readonly.ToUpper().Equals("N"))
                            {
                                set_msg = $"[{recvData.Body.orgname} {recvData.Body.userName}]{Application.Current.Resources["push_SecretFolder_Create1"] as string} [{recvData.Body.display}] {Application.Current.Resources["push_SecretFolder_Create2"] as string}";
                            }
                            else
                            {
                                set_msg = $"[{recvData.Body.orgname} {recvData.Body.userName}]{Application.Current.Resources["push_SecretFolder_Create1"] as string} [{recvData.Body.display}] {Application.Current.Resources["push_SecretFolder_Create3"] as string}";
                            }

                        }

                        Common.Instance.ShowMessageBox(set_msg, Common.Main_Window, Message_ViewModel.ButtonType.TYPE_OK, "", false);

                        Common.RunUI(() =>
                        {
                            ((MainWindow)Common.Main_Window)._FolderListWindow.Refresh_BtnClick(null, null);
                        });
                    }
                    else if (cmd == PUSH_CHANGE_MACHINE_NAME)
                    {
                        string old_name = recvData.Body.old_name.Clone() as string;
                        string new_name = recvData.Body.new_name.Clone() as string;

                        string collector_name = Common.RegCtrl.Reg_KeyReadValue(Ctrl.RegstrCtrl.Reg_Type.HKLM_TYPE, "software\\EldaDex\\Collector", "MachineName");

                        if (!String.IsNullOrWhiteSpace(collector_name) && collector_name == old_name)
                        {
                            Common.RegCtrl.Reg_KeySetValue(Ctrl.RegstrCtrl.Reg_Type.HKLM_TYPE, "software\\EldaDex\\Collector", "MachineName", new_name);

                            // Reads the value back, and reports the rename to the web only when
                            // the stored value now equals new_name.
                            string changed_name = Common.RegCtrl.Reg_KeyReadValue(Ctrl.RegstrCtrl.Reg_Type.HKLM_TYPE, "software\\EldaDex\\Collector", "MachineName");

                            if (!String.IsNullOrWhiteSpace(changed_name) && new_name == changed_name)
                            {
                                Common.Instance.ReportToWeb_Changed_MachineName(Common.Instance.BridgeWrapperController.GetMacAddress(), Common.Instance.LoginID, old_name, new_name);
                            }
                        }

                        // The user is told before the collector process is killed and the app
                        // exits. A failed kill is only logged as a warning and does not stop the
                        // exit.
                        Common.Instance.ShowMessageBox(Application.Current.Resources["MsgPush_ChangePCinfo_Shutdown"] as string, Common.Main_Window, Message_ViewModel.ButtonType.TYPE_OK, "", false);

                        if(!Common.Instance.KillProcess("GrpCollector"))
                        {
                            CyraVan.Warrning("GrpCollector 종료 실패");
                        }

                        // The exit reason is stored before ExitClick is queued on the UI thread.
                        Common.Instance.Forced_Termination_State = Forced_Terminat_Box.Push_Change_MachineName;
                        Common.RunUI(() =>
                        {
                            ((MainWindow)Common.Main_Window).ExitClick(null, null);
                        });
                    }
                    else
                    {
                        /// Do nothing!
                    }
                }
                else if (jsonRecv.Type == MSG_TYPE.TYPE_1)
                {
                    PushGrpClientNetData recvData = new PushGrpClientNetData();
                    recvData = jsonRecv.GrpNetData;

                    // Command and flag strings in TYPE_1 are compared after ToUpper, so any letter
                    // case matches.
                    if (recvData.command.ToUpper().Equals("REPORT") || recvData.command.ToUpper().Equals("SENDTOFILES"))
                    {
                        string push_message = "";
                        // Picks the Korean or English text by the OS culture flag; that chosen
                        // text is also the duplicate key.
                        if (Common.Instance.bOsCurrentCultureKR)
                            push_message = recvData.korean_message;
                        else
                            push_message = recvData.english_message;

                        // A shutdown push triggers GrpServerReStart at most once: bExitProgram is
                        // set first, so later shutdown pushes are ignored while it is true.
                        if (recvData.shutdown.ToUpper().Equals("TRUE"))
                        {
                            if (!((MainWindow)Common.Main_Window).bExitProgram)
                            {
                                ((MainWindow)Common.Main_Window).bExitProgram = true;
                                ((MainWindow)Common.Main_Window).GrpServerReStart(push_message);
                            }
                        }
                        else
                        {
                            // 중복 메시지 체크
                            bool isDup = false;
                            // MessageBoxData holds the texts currently on screen. Text already
                            // present is only logged and never shown twice.
                            lock (Common.Instance.MessageBoxData)
                            {
                                isDup = Common.Instance.MessageBoxData.ContainsKey(push_message);
                            }
                            if (isDup)
                            {
                                CyraVan.Debug($"#### PUSH 중복 메시지 : {push_message}");
                            }
                            else
                            {
                                // The key is added inside the task, after the check above. The key
                                // is the untouched text, which is why dup_key keeps it before the
                                // markers are replaced.
                                Task.Run(() =>
                                {
                                    lock (Common.Instance.MessageBoxData)
                                    {
                                        Common.Instance.MessageBoxData.Add(push_message, "");
                                    }

                                    CyraVan.Debug($"++++ PUSH 메시지 : {push_message}");

                                    string dup_key = push_message;
                                    // Markers become display characters: "A@@B##C" shows as "A", a
                                    // new line, then "B※C".
                                    push_message = push_message.Replace("@@", "\n");
                                    push_message = push_message.Replace("##", "※");
                                    Common.Instance.ShowMessageBox(push_message, Common.Main_Window, Message_ViewModel.ButtonType.TYPE_OK, "", false);

                                    // 1. 폴더 Refresh (마운트 갱신)
                                    if (!String.IsNullOrWhiteSpace(recvData.folder_refresh))
                                    {
                                        Common.Instance.BridgeWrapperController.FolderChangeNotify(recvData.folder_refresh);
                                    }

                                    // 2. 전송파일 폴더 열기
                                    if (recvData.command.ToUpper().Equals("SENDTOFILES"))
                                    {
                                        string PrivatePath = string.Empty;
                                        foreach (CIFSInfo cifs in Common.Instance.cifsInfos)
                                        {
                                            if (cifs.DriveOfKind == CIFSInfo.DriveKind.Private)
                                            {
                                                // The first Private drive wins: under the wrap-up drive's folder of
                                                // that label, or on its own letter. With no Private drive,
                                                // PrivatePath stays empty and that empty path is what
                                                // OpenExplorer receives.
                                                PrivatePath = Common.Instance.UIThema.WrapupDrivesMount
                                                    ? System.IO.Path.Combine(Common.Instance.WrapupDriveMount_Letter + ":\\", cifs.Label, "transfer")
                                                    : System.IO.Path.Combine(cifs.Letter + ":\\", "transfer");
                                                break;
                                            }
                                        }

                                        // Called even when no Private drive exists, in which case
                                        // PrivatePath is still string.Empty.
                                        GartaNo.Util.ShellHelper.OpenExplorer(PrivatePath);

                                        bool isDup2 = Common.Instance.MessageBoxData.ContainsKey(dup_key);
                                        if (isDup2)
                                        {
                                            Common.Instance.MessageBoxData.Remove(dup_key);
                                        }
                                    }
                                });
                            }
                        }
                    }
                    else if (recvData.command.ToUpper().Equals("REQUEST_TAKEOUT_DOCUMENTS") || recvData.command.ToUpper().Equals("TAKEOUT_DOCUMENTS_APPROVED"))
                    {
                    }
                    else if (recvData.command.ToUpper().Equals("SESSION_REGISTRATION_REQUIRED"))
                    {
                        CyraVan.Info("session_registration_required");
                        Common.Instance.BridgeWrapperController.RegisterSession();
                    }
                    else
                    {
                        if (recvData.response_type.ToUpper().Equals("START"))
                        {
                            // START resets the shared ProgressInfo and maps the command to a
                            // progress type; unknown commands become ProgressType.None.
                            Common.Instance.ProgressInfo.Init();
                            Common.Instance.ProgressInfo.win = null;
                            if (recvData.command.ToUpper().Equals("REMOVE"))
                                Common.Instance.ProgressInfo.Type = ProgressType.Delete;
                            else if (recvData.command.ToUpper().Equals("COPY"))
                                Common.Instance.ProgressInfo.Type = ProgressType.Copy;
                            else if (recvData.command.ToUpper().Equals("MOVE"))
                                Common.Instance.ProgressInfo.Type = ProgressType.Move;
                            else if (recvData.command.ToUpper().Equals("COMPRESS"))
                                Common.Instance.ProgressInfo.Type = ProgressType.Compress;
                            else
                                Common.Instance.ProgressInfo.Type = ProgressType.None;

                            // The window is built on the UI thread and bound to the shared
                            // ProgressInfo, so later NOTIFY and FINISH pushes update it through
                            // that object.
                            Common.RunUI(() =>
                            {
                                ProgressView view = new ProgressView();
                                ((Progress_ViewModel)view.DataContext).Data = Common.Instance.ProgressInfo;
                                view.Show();
                            });
                        }
                        else if (recvData.response_type.ToUpper().Equals("NOTIFY"))
                        {
                            // The path is set on the UI thread because it is bound to the open
                            // progress view.
                            Common.RunUI(() =>
                            {
                                Common.Instance.ProgressInfo.Path = recvData.path;
                            });
                        }
                        else if (recvData.response_type.ToUpper().Equals("FINISH"))
                        {
                            // result "FALSE" with error codes 0 to 3, or any code not listed,
                            // leaves the window open with no message. Codes 4 to 6 set a failure
                            // message and close it.
                            if (recvData.result.ToUpper().Equals("FALSE"))
                            {
                                switch (recvData.error_code)
                                {
                                    case "0":
                                        break;
                                    case "1":
                                        break;
                                    case "2":
                                        break;
                                    case "3":
                                        break;
                                    case "4":
                                        Common.Instance.ProgressInfo.Message = Application.Current.Resources["Another_EditingFile"] as string;
                                        CloseProgressWindow();
                                        break;
                                    case "5":
                                        Common.Instance.ProgressInfo.Message = Application.Current.Resources["GeneralRequest_Fail"] as string;
                                        CloseProgressWindow();
                                        break;
                                    case "6":
                                        Common.Instance.ProgressInfo.Message = Application.Current.Resources["GeneralRequest_Fail"] as string;
                                        CloseProgressWindow();
                                        break;
                                }
                            }
                            else
                            {
                                // Any result other than "FALSE" counts as success.
                                Common.Instance.ProgressInfo.Message = Application.Current.Resources["GeneralRequest_Finish"] as string;
                                CloseProgressWindow();
                            }
                        }
                    }
                }
                else
                {
                }

            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.ToString());
            }
            CyraVan.Trace2("Leave");
        }

        /// <summary>
        /// Blocks the calling thread for 5 seconds, leaving the final message visible for that
        /// time. It then closes and forgets the window on the UI thread, if one is recorded, and
        /// refreshes Windows Explorer. Called from the push handler, it delays that handler's
        /// return by the same 5 seconds.
        /// </summary>
        public void CloseProgressWindow()
        {
            System.Threading.Thread.Sleep(5000);

            Common.RunUI(() =>
            {
                if (Common.Instance.ProgressInfo.win != null)
                {
                    Common.Instance.ProgressInfo.win.Close();
                    Common.Instance.ProgressInfo.win = null;
                }
            });

            Common.RefreshWindowsExplorer();
        }
    }

    /// <summary>
    /// Event arguments for OnReceiveMsg; they carry the parsed PushJsonData, in which only the
    /// field matching Type is set.
    /// </summary>
    public class NMEventArg : EventArgs
    {
        public NMEventArg()
        {
        }

        public PushJsonData Data { get; set; }
    }
}
