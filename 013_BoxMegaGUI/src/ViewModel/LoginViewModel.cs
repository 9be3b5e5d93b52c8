/*
 * Runs the login screen. It holds the typed user ID and the password, checks them with the shared
 * Common.Engine, and sets Common.Engine.MainViewState to pick the next screen. DoLogin works in a
 * fixed order: account verification, session registration, an optional package update, then a
 * two-factor query whose return code chooses the next view. The credentials go into
 * Common.Engine.Connect, and mountingWithoutOTP reads them from there to mount the drive on a
 * background task. Logined, UseOTP and the view states all live on the engine, so other views see
 * what this class sets. On each failed-login branch, both the local fields and the Connect
 * credentials are cleared.
 */
using BoxMegaGUI.Enum;
using BoxMegaGUI.Model;
using MegaHelper;
using MegaHelper.Model;
using GartaNo.Util;
using System;
using System.Diagnostics;
using System.Management;
using System.Net.NetworkInformation;
using System.ServiceProcess;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace BoxMegaGUI.ViewModel
{
    public class LoginViewModel : ModelBase
    {
        public ConnectModel Connect => Common.Engine.Connect;

        /// <summary>
        /// Starts with the user ID the engine has cached, so the field is filled in when the view
        /// opens.
        /// </summary>
        private string _LoginID = Common.Engine.GetCachedUserID();
        /// <summary>
        /// Holds the password only in its encoded form. The setter writes it and the getter decodes
        /// it on every read. An empty string stays empty both ways.
        /// </summary>
        private string _LoginPassword = string.Empty;

        public string LogoImage => Common.LogoImage;

        public string LoginID
        {
            get { return _LoginID; }
            set
            {
                _LoginID = value;
                OnPropertyChanged("LoginID");
            }
        }

        /// <summary>
        /// Stores the password as UTF-8 bytes turned into Base64, with every character then moved
        /// up one code point. For example, "A" gives bytes 0x41, then Base64 "QQ==", then
        /// "RR&gt;&gt;". The getter undoes these steps in reverse, so "RR&gt;&gt;" becomes "QQ=="
        /// and then "A" again. Any failure is rethrown as a plain Exception with the original
        /// message added.
        /// </summary>
        public string LoginPassword
        {
            get
            {
                try
                {
                    UTF8Encoding encoder = new UTF8Encoding();
                    Decoder utf8Decode = encoder.GetDecoder();
                    string result = "";

                    // Moves each stored character back down one code point to get the Base64 text
                    // back.
                    foreach (char c in this._LoginPassword)
                    {
                        char fixedChar = (char)(c - 1);
                        result += fixedChar;
                    }

                    // Base64 decoding throws if the stored text did not come from the setter. The
                    // catch below wraps that error.
                    byte[] todecode_byte = Convert.FromBase64String(result);
                    int charCount = utf8Decode.GetCharCount(todecode_byte, 0, todecode_byte.Length);
                    char[] decoded_char = new char[charCount];
                    utf8Decode.GetChars(todecode_byte, 0, todecode_byte.Length, decoded_char, 0);
                    result = new String(decoded_char);
                    return result;

                }
                catch (Exception ex)
                {
                    throw new Exception("Error in Base64Decode: " + ex.Message);
                }
            }
            set
            {
                try
                {
                    byte[] encode_by = new byte[value.Length];
                    // The array made on the line above is replaced here by the exact UTF-8 bytes
                    // of the value. A null value throws before this point and ends up as the
                    // wrapped exception.
                    encode_by = System.Text.Encoding.UTF8.GetBytes(value);
                    string encodedText = Convert.ToBase64String(encode_by);
                    string result = "";

                    // Moves each Base64 character up one code point. '=' padding becomes '>',
                    // which the getter maps back.
                    foreach (char c in encodedText)
                    {
                        char fixedChar = (char)(c + 1);
                        result += fixedChar;
                    }

                    this._LoginPassword = result;
                }
                catch (Exception ex)
                {
                    throw new Exception("Error in Base64Encode: " + ex.Message);
                }
                OnPropertyChanged("ServerIP");
            }
        }

        /// <summary>
        /// Mounts the drive with the address, port, drive letter and password stored in Connect,
        /// and passes "false" as the last argument. Only a STATE_MOUNT result counts as success.
        /// Any other state marks the connection as failed.
        /// </summary>
        public void mountingWithoutOTP(object obj)
        {
            ushort outValue;
            // If Port is not a valid ushort, TryParse leaves outValue at 0, and the mount is still
            // tried with port 0.
            bool isTrue = ushort.TryParse(Common.Engine.Connect.Port, out outValue);

            // The work runs on a thread-pool task, so the caller returns at once. The connect
            // state and view state are then set from that task's thread.
            Task.Run(new Action(() =>
            {
                MegaState mountState = Common.Engine.Mega2StartAndMount(Common.Engine.Connect.Drive, Common.Engine.Connect.IP, outValue, Common.Engine.Connect.UserPassword, "false");
                if (mountState == MegaState.STATE_MOUNT)
                {
                    Connect.State = ConnectStates.STATE_CONNECTED;
                    Common.Engine.MainViewState = MainViewStates.MenuView;

                    // 로그인이 성공하였으면 Registry에 저장.
                    Common.RegCtrl.Reg_KeySetValue(RegstrCtrl.Reg_Type.HKLM_TYPE, Common.RegKey, "userid", Common.Engine.Connect.UserID, false);
                    // The user ID and a "true" login flag are written under HKLM only after a
                    // successful mount, so a failed mount leaves the registry unchanged.
                    Common.RegCtrl.Reg_KeySetValue(RegstrCtrl.Reg_Type.HKLM_TYPE, Common.RegKey, "login", "true", false);

                    // The service and the push client start only after the mount and the registry
                    // writes have finished.
                    Common.Engine.MegaServiceRun();
                    Common.Engine.PushClientRun();
                }
                else
                {
                    Connect.State = ConnectStates.STATE_CONNECT_FAIL;
                }

            }));
        }

        public ICommand ClickCancelCommand
        {
            get
            {
                return new CommandBase(new Action<object>(Cancel));
            }
        }
        /// <summary>
        /// Logs out of Mega2 only if the engine says a login is active, then always goes back to
        /// the Start view.
        /// </summary>
        private void Cancel(object obj)
        {
            if (Common.Engine.Logined == true)
            {
                Common.Engine.Mega2Logout();
                Common.Engine.Logined = false;
            }

            Common.Engine.MainViewState = MainViewStates.Start;
        }

        public ICommand ClickLoginCommand
        {
            get
            {
                return new CommandBase(new Action<object>(DoLogin));
            }
        }
        // 로그인 입력 처리.
        public void DoLogin(object obj)
        {
            // obj is expected to be the login window, which is used as the owner of every message
            // box below.
            Window window = obj as Window;
            if (obj == null) return;

            // Reading LoginPassword decodes the stored value, so this checks the length of the
            // plain text.
            if (LoginID.Length == 0 || LoginPassword.Length == 0)
            {
                MessageBox.Show(window, "Failed to Login.", "FilingBox MEGA2 v2 Windows Client", MessageBoxButton.OK, MessageBoxImage.Warning);

                // Login 정보 Clear
                LoginID = "";
                LoginPassword = "";
                Common.Engine.Connect.UserID = string.Empty;
                Common.Engine.Connect.UserPassword = string.Empty;
                Common.Engine.Connect.UserPassword = string.Empty;
                Common.Engine.Connect.UserPassword = string.Empty;

                return;
            }

            // ID/PWD 검증.
            bool bRet = Common.Engine.Mega2UserAccountVerification(LoginID, LoginPassword);
            // The credentials are copied to Connect even when verification fails. The failure
            // branch below then empties them again.
            Common.Engine.Connect.UserID = LoginID;
            Common.Engine.Connect.UserPassword = LoginPassword;


            if (bRet == true)
            {
                // Logined becomes true only after both the account check and the session
                // registration succeed.
                bRet = Common.Engine.Mega2SetRegisterSession(LoginID, LoginPassword, false);
                if (bRet == true)
                {
                    Common.Engine.Logined = true;

                    // A true result means a newer package exists. If the user declines, or the
                    // update fails, execution falls through to the two-factor step below.
                    bool binfoRet = Common.Engine.Mega2GetPackageInfo(LoginID, LoginPassword);
                    if (binfoRet == true)
                    {
                        MessageBoxResult updateask = MessageBox.Show(window, "The new package is exist, Update now?.", "FilingBox MEGA2 v2 Windows Client", MessageBoxButton.OKCancel, MessageBoxImage.Warning);
                        if (updateask == MessageBoxResult.OK)
                        {
                            // Connect.UserPassword holds the same plain text that was assigned
                            // from LoginPassword above.
                            bool bupdateRet = Common.Engine.Mega2UpdatePackageFile(LoginID, Common.Engine.Connect.UserPassword);
                            if (bupdateRet == true)
                            {
                                MessageBox.Show(window, "Update is completed, Please restart this app", "FilingBox MEGA2 v2 Windows Client", MessageBoxButton.OK, MessageBoxImage.Warning);

                                // 각종 process 종료.
                                Process[] mega3ServiceProcess = Process.GetProcessesByName("MegaService");
                                // Kills every running process with each of these two names before
                                // the update launcher starts.
                                if (mega3ServiceProcess.Length > 0)
                                {
                                    foreach (Process proc in mega3ServiceProcess)
                                        proc.Kill();
                                }

                                Process[] mega3PushProcess = Process.GetProcessesByName("FilingPushLibTest");
                                if (mega3PushProcess.Length > 0)
                                {
                                    foreach (Process proc in mega3PushProcess)
                                        proc.Kill();
                                }

                                // Launcher 기동확인
                                Process[] mega3LauncherProcess = Process.GetProcessesByName("LiveUpdatePost");
                                // Starts the launcher from the Windows temp folder only when no
                                // process of that name is running. A start failure is logged, and
                                // the shutdown sequence continues.
                                if (mega3LauncherProcess.Length == 0)
                                {
                                    Process process = new Process();
                                    process.StartInfo.FileName = "C:\\Windows\\Temp\\LiveUpdatePost.exe";
                                    try
                                    {
                                        process.Start();
                                    }
                                    catch (Exception pex)
                                    {
                                        CyraVan.Info(string.Format("Process start error...... [{0}]", pex.Message));
                                    }
                                }

                                System.Threading.Thread.Sleep(2000);


                                // 연결 정리
                                try
                                {
                                    Common.Engine.Mega2Logout();        // 재로그인 후 정상적인 mount를 시키기 위해.. 설정.
                                }
                                catch (Exception lgex)
                                {
                                    CyraVan.Info(string.Format("MegaController logout error.... [{0}]", lgex.Message));
                                }

                                // Each teardown step has its own try block, so a failure in one is
                                // logged and the later steps still run.
                                try
                                {
                                    Common.Engine.Mega2UnMount();
                                }
                                catch (Exception ex)
                                {
                                    CyraVan.Info(string.Format("MegaController unmount error.... [{0}]", ex.Message));
                                }

                                try
                                {
                                    Common.Engine.MegaServiceStop();
                                    Common.Engine.PushServiceStop();
                                }
                                catch (Exception ex)
                                {
                                    CyraVan.Info(string.Format("MegaController service stop error.... [{0}]", ex.Message));
                                }

                                try
                                {
                                    Application.Current.Shutdown();
                                    // Ends the process right away with exit code 1 once shutdown
                                    // has been requested.
                                    Environment.Exit(1);
                                }
                                catch (Exception ex)
                                {
                                    CyraVan.Info(string.Format("MegaController shutdown error.... [{0}]", ex.Message));
                                }


                            }
                            else
                            {
                                MessageBox.Show(window, "Update is failed!!", "FilingBox MEGA2 v2 Windows Client", MessageBoxButton.OK, MessageBoxImage.Warning);
                            }
                        }
                    }


                    // The query returns a numeric code and a string value. Each branch below
                    // accepts a match on either one. UseOTP is set to true first, and the branches
                    // for codes 1, 2 and 3 and the final fallback set it back to false.
                    int retCode = Common.Engine.Mega2TwoFacotrauthUseQRCode(LoginID, LoginPassword, out string retVal);
                    Common.Engine.UseOTP = true;
                    CyraVan.Info(string.Format("QRcode is registered. [{0}, {1}]", retCode, retVal));

                    // The branches are checked in this order: 103, 101, 102, 100, 3, 1, 2, then
                    // the integrity-error text, then the fallback. So a result of retCode 1 with
                    // retVal "103" lands in the first branch.
                    if (retCode == 103 || retVal.Equals("103"))
                    {
                        Common.Engine.MainViewState = MainViewStates.Twofactorauth;       //QR코드 등록하기 화면.(이전 OTP 보유처리.)
                    }
                    else if (retCode == 101 || retVal.Equals("101"))
                    {
                        // 비밀번호 입력창 확장으로 이동...
                        Common.Engine.MainViewState = MainViewStates.TwofactorauthNew;
                    }
                    else if (retCode == 102 || retVal.Equals("102"))
                    {
                        Common.Engine.MainViewState = MainViewStates.NewPassword;       // 새비밀번호 셋팅화면으로 전환.
                    }
                    else if (retCode == 100 || retVal.Equals("100")) // 100 == normal login success
                    {
                        CyraVan.Info(string.Format("QRcode is registered. [{0}]", retVal));
                        Common.Engine.MainViewState = MainViewStates.TwofactorauthOTP;      // OTP 입력화면 이동처리.
                    }
                    else if (retCode == 3 || retVal.Equals("3"))
                    {
                        CyraVan.Info(string.Format("Go Allow App View. [{0}]", retCode));
                        Common.Engine.MainViewState = MainViewStates.NewPasswordOnly;       // 새비밀번호 셋팅화면으로 전환.
                        Common.Engine.UseOTP = false;
                    }
                    else if (retCode == 1 || retVal.Equals("1"))
                    {
                        CyraVan.Info(string.Format("Go Allow App View. [{0}]", retCode));
                        Common.Engine.UseOTP = false;
                        mountingWithoutOTP(obj);
                    }
                    else if (retCode == 2 || retVal.Equals("2"))
                    {
                        CyraVan.Info(string.Format("Go Allow App View. [{0}]", retCode));
                        Common.Engine.MainViewState = MainViewStates.NewPasswordOnly;
                        Common.Engine.UseOTP = false;
                    }
                    else if (retVal.Contains("error") && retVal.Contains("integrity"))      // unauthorized login check.
                    {
                        // The server text is shown as it stands. Then logout, unmount and both
                        // service stops run with no try blocks, before the application shuts down.
                        MessageBox.Show(window, retVal, "FilingBox MEGA2 v2 Windows Client", MessageBoxButton.OK, MessageBoxImage.Warning);

                        Common.Engine.Mega2Logout();
                        Common.Engine.Mega2UnMount();
                        Common.Engine.MegaServiceStop();
                        Common.Engine.PushServiceStop();

                        Application.Current.Shutdown();

                        // Login 정보 Clear
                        LoginID = "";
                        LoginPassword = "";
                        Common.Engine.Connect.UserID = string.Empty;
                        Common.Engine.Connect.UserPassword = string.Empty;
                        Common.Engine.Connect.UserPassword = string.Empty;
                        Common.Engine.Connect.UserPassword = string.Empty;

                    }
                    else
                    {
                        // Any code not matched above is treated as a login that needs no OTP, and
                        // the drive is mounted directly.
                        CyraVan.Info(string.Format("Go Allow App View. [{0}, {1}]", retCode, retVal));
                        Common.Engine.UseOTP = false;
                        mountingWithoutOTP(obj);
                    }
                }
                else
                {
                    MessageBox.Show(window, "Failed to Login.", "FilingBox MEGA2 v2 Windows Client", MessageBoxButton.OK, MessageBoxImage.Warning);

                    // Login 정보 Clear
                    LoginID = "";
                    LoginPassword = "";
                    Common.Engine.Connect.UserID = string.Empty;
                    Common.Engine.Connect.UserPassword = string.Empty;
                    Common.Engine.Connect.UserPassword = string.Empty;
                    Common.Engine.Connect.UserPassword = string.Empty;
                }
            }
            else
            {
                MessageBox.Show(window, "Failed to Login.", "FilingBox MEGA2 v2 Windows Client", MessageBoxButton.OK, MessageBoxImage.Warning);

                // Login 정보 Clear
                LoginID = "";
                LoginPassword = "";
                Common.Engine.Connect.UserID = string.Empty;
                Common.Engine.Connect.UserPassword = string.Empty;
                Common.Engine.Connect.UserPassword = string.Empty;
                Common.Engine.Connect.UserPassword = string.Empty;
            }
        }
    }
}
