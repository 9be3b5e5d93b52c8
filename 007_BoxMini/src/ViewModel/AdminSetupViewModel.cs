using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using BoxMini.Model;
using GrpClient;

namespace BoxMini.ViewModel
{
    /// <summary>
    /// DataContext of AdminSetupWindow: the values its code-behind hands over and the commands of
    /// its buttons.
    /// </summary>
    public class AdminSetupViewModel : ModelBase
    {
        private AdminSetupModel Model = new AdminSetupModel();

        public bool ChangeDeviceName { get; set; }
        public string AdminPassword { get; set; }
        public string ConfirmPassword { get; set; }
        public bool bChangeUnloickPeriod { get; set; }

        private Visibility _LoadingCancel_Visibility = Visibility.Collapsed;
        public Visibility LoadingCancel_Visibility
        {
            get { return _LoadingCancel_Visibility; }
            set { _LoadingCancel_Visibility = value; NotifyPropertyChanged(nameof(LoadingCancel_Visibility)); }
        }

        #region Command
        public ICommand Close_Command
        {
            get { return new CommandBase(new Action<object>(obj => Common.Instance.AdminSetupWindow.Close())); }
        }

        public ICommand SetupUsers_Command
        {
            get { return new CommandBase(new Action<object>(obj => Model.SetUser())); }
        }

        public ICommand Backup_Command
        {
            get { return new CommandBase(new Action<object>(obj => Model.BackUpData())); }
        }

        public ICommand BackupCancel_Command
        {
            get { return new CommandBase(new Action<object>(obj => Model.BackupCancel())); }
        }

        public ICommand LiveUpdateUpload_Command
        {
            get { return new CommandBase(new Action<object>(SelectLiveUpdateFile)); }
        }

        public ICommand LiveUpdateApply_Command
        {
            get { return new CommandBase(new Action<object>(obj => Common.Instance.LiveUpdateUploadFileApply())); }
        }

        public ICommand Apply_Command
        {
            get { return new CommandBase(new Action<object>(Apply)); }
        }

        /// <summary>
        /// Picks the client package (a zip holding LiveUpdateWin.exe) to upload; its name stands
        /// for its version, and its MD5 is the hash clients compare.
        /// </summary>
        private void SelectLiveUpdateFile(object obj)
        {
            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
            dialog.Filter = "zip|*.zip";
            if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            Common.Instance.LiveUpdateNewFilePath = dialog.FileName;
            Common.Instance.LiveUpdateNewFile = Path.GetFileName(dialog.FileName);
            Common.Instance.LiveUpdateNewVer = Path.GetFileNameWithoutExtension(dialog.FileName);
            Common.Instance.LiveUpdateNewHash = Common.GetMD5HashFromFile(dialog.FileName);
            Common.Instance.AdminSetupWindow.btnLiveUpdateApply.IsEnabled = true;
        }

        /// <summary>
        /// Sends the fake file mode to the device; without a valid key the box stays unchecked, so
        /// this sends the same protected mode as OnLoad.
        /// </summary>
        private void Apply(object obj)
        {
            bool fakeFileMode = Common.Instance.AdminSetupWindow.cbxFakeFileMode.IsChecked == true;
            BridgeWrapper.UpdateFileFakeMode(fakeFileMode.ToString());
            BridgeWrapper.BoxApplianceSetManualAccessModeFused(!fakeFileMode);
            Common.Instance.checkFakeFileMode = fakeFileMode;
            Common.Instance.AdminSetupWindow.Close();
        }
        #endregion
    }
}
