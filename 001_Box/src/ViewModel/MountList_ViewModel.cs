using System;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace Box.ViewModel
{
    public class MountList_ViewModel
    {
        public MountList_ViewModel()
        {
            Mount_InIt();
        }

        /// <summary>
        /// The bridge starts on a worker thread so the constructor returns at once. On failure the
        /// message is shown and the application shuts down, both called from that worker thread.
        /// Once started it takes the server's drive policy and naming rules, and mounts the
        /// wrap-up drive.
        /// </summary>
        private async void Mount_InIt()
        {
            await Task.Run(() =>
            {
                bool bResult = Common.Instance.BridgeWrapperController.Init();
                if(bResult == false)
                {
                    Common.Instance.ShowMessageBox(Common.Instance.GetString("CBFS_ Init_Error"), null, Message_ViewModel.ButtonType.TYPE_OK, "", false);
                    Common.Instance.Shutdown();
                    return;
                }
                Common.Instance.BridgeWrapperController.GetServerConfigurationEx();
                Common.Instance.BridgeWrapperController.SetUseFolderNamingRules(Common.Instance.WebPolicy.UseFolderNameRules);
                if (Common.Instance.UIThema.WrapupDrivesMount)
                    WrapupDrivesMount();
            });
        }

        /// <summary>
        /// The wrap-up drive takes the letter it had last time when that one is free.
        /// </summary>
        private void WrapupDrivesMount()
        {
            string saved = Common.Instance.RegConfig.wrapdriveletter;
            string letter = Common.Instance.GetAvailableDriver(string.IsNullOrEmpty(saved) ? "__" : saved);
            if (Common.Instance.BridgeWrapperController.WrapupDrivesMount(letter))
            {
                Common.Instance.WrapupDriveMount_Letter = letter;
                Common.Instance.RegConfig.wrapdriveletter = letter;
                Common.Instance.RegConfig.SetRegistry_MountDriveInfo();
            }
        }
    }
}
