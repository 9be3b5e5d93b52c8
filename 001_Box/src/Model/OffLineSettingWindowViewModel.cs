/*
 * Backs the offline settings window. OffLinePassword and TitleImage raise change notifications
 * through NMViewModelBase.OnPropertyChanged. CmdSave builds its NMCommandBase on first read, bound
 * to OnCmdSave, and returns that same instance afterwards. TitleImage starts as the theme's
 * MainTitleIcon, read when the object is created.
 */
using GartaNo.Command;
using GartaNo.ViewModel;

namespace Box.Model
{
    public class OffLineSettingWindowViewModel : NMViewModelBase
    {
        public string OffLinePassword
        {
            get { return _OffLinePassword; }
            set
            {
                _OffLinePassword = value;
                OnPropertyChanged("OffLinePassword");
            }
        }

        public NMCommandBase CmdSave
        {
            get
            {
                if (_cmdSave == null)
                {
                    _cmdSave = new NMCommandBase(OnCmdSave);
                }
                return _cmdSave;
            }
        }

        public string TitleImage
        {
            get { return _TitleImage; }
            set { _TitleImage = value; OnPropertyChanged("TitleImage"); }
        }

        private void OnCmdSave(object param)
        {

        }
        private string _OffLinePassword = string.Empty;
        NMCommandBase _cmdSave = null;


        private string _TitleImage = Common.Instance.UIThema.MainTitleIcon;
    }
}
