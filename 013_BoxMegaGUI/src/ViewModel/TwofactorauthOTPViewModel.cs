/*
 * Checks a one-time code for an existing login and, when it passes, mounts the drive straight
 * away. Verify calls Common.Engine with the code, the stored password and a false flag, shows the
 * result, and then runs the mount on a background task. A successful mount goes directly to the
 * menu view, writes the login keys to the registry and starts the engine's services.
 */
using BoxMegaGUI.Enum;
using BoxMegaGUI.Model;
using MegaHelper;
using GartaNo.Util;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace BoxMegaGUI.ViewModel
{
    public class TwofactorauthOTPViewModel : ModelBase
    {
        private string _TOTP = string.Empty;
        public string LogoImage => Common.LogoImage;

        public ConnectModel Connect
        {
            get
            {
                return Common.Engine.Connect;
            }
        }

        /// <summary>
        /// No digit or length filter is applied here; any text is stored and announced.
        /// </summary>
        public String TOTP
        {
            get => this._TOTP;
            set
            {
                this._TOTP = value;
                OnPropertyChanged(nameof(TOTP));
            }
        }

        public ICommand ClickCancelCommand => new CommandBase(Cancel);
        private void Cancel(object obj)
        {
            Common.Engine.MainViewState = MainViewStates.Login;
            return;
        }

        public ICommand ClickVerifyCommand => new CommandBase(Verify);
        public void Verify(object obj)
        {
            // An empty or whitespace-only code returns before any engine call or message.
            if (string.IsNullOrWhiteSpace(TOTP)) return;

            var ret = Common.Engine.Mega2AuthTOTP(TOTP, Common.Engine.Connect.UserPassword, false);
            // The command parameter is used as the message box owner only when it is a Window;
            // otherwise the box has no owner.
            var w = obj as Window;
            if (w == null)
            {
                if (!ret)
                    MessageBox.Show(Common.GetResString("TOTP_Auth_False"));
                else
                    MessageBox.Show(Common.GetResString("TOTP_Auth_True"));
            }
            else
            {
                if (!ret)
                    MessageBox.Show(w, Common.GetResString("TOTP_Auth_False"));
                else
                    MessageBox.Show(w, Common.GetResString("TOTP_Auth_True"));
            }

            var parseResult = ushort.TryParse(Common.Engine.Connect.Port, out ushort port);

            CyraVan.Info($"(OHS) Mega2AuthTOTP.. {ret}");

            // The mount is attempted right after a successful check, with no separate Next step.
            if (ret)
            {
                Task.Run(() =>
                {
                    CyraVan.Info($"(OHS) Mount Try ... {ret}");

                    MegaState state = Common.Engine.Mega2StartAndMount(Common.Engine.Connect.Drive,
                                                           Common.Engine.Connect.IP,
                                                           port,
                                                           Common.Engine.Connect.UserPassword, "false");

                    if (state == MegaState.MOUNT_SUCCESS)
                    {
                        Connect.State = ConnectStates.STATE_CONNECTED;
                        // A successful mount opens the menu view directly instead of a completion
                        // screen.
                        Common.Engine.MainViewState = MainViewStates.MenuView;


                        // Stores the user ID and a login flag in HKLM before starting the
                        // services.
                        Common.RegCtrl.Reg_KeySetValue(RegstrCtrl.Reg_Type.HKLM_TYPE, Common.RegKey, "userid", Common.Engine.Connect.UserID, false);
                        Common.RegCtrl.Reg_KeySetValue(RegstrCtrl.Reg_Type.HKLM_TYPE, Common.RegKey, "login", "true", false);


                        Common.Engine.MegaServiceRun();
                        Common.Engine.PushClientRun();
                    }
                    else
                    {
                        // On failure only the connection state changes, and the user sees nothing
                        // from this handler.
                        Connect.State = ConnectStates.STATE_CONNECT_FAIL;
                    }
                });
            }
        }
    }
}
