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
                }
            });
        }
    }
}
