/*
 * Read-only view model for the user information window. It reads ID, name, duty and rank from
 * Common and its web policy on each get, and reads the PC name from the registry. Its single OK
 * command closes the information window held by Common.
 */
using Box.Ctrl;
using Box.Model;
using static Box.Ctrl.RegstrCtrl;

namespace Box.ViewModel
{
    public class UserInfoViewModel : ModelBase
    {
        public string UserID { get { return Common.Instance.LoginID; } }
        public string UserName { get { return Common.Instance.WebPolicy.Name; } }
        public string UserDuty { get { return Common.Instance.WebPolicy.Duty; } }
        public string UserRank { get { return Common.Instance.WebPolicy.Rank; } }
        public string UserPcName { get { return Common.RegCtrl.Reg_KeyReadValue(Reg_Type.HKLM_TYPE, "software\\EldaDex\\Collector", "MachineName"); } }
        public bool   PcNameMenu { get { return Common.Instance.WebPolicy.UseCollectorlist; } }

        private CommandBase oKCommand;

        public UserInfoViewModel()
        {
        }

        public System.Windows.Input.ICommand OKCommand
        {
            get
            {
                // The command is created on first access and reused afterwards.
                if(oKCommand == null)
                {
                    oKCommand = new CommandBase(OKClick);
                }

                return oKCommand;
            }
        }

        private void OKClick(object commandParameter)
        {
            Common.Instance.InformationWindow.Close();
        }
    }
}
