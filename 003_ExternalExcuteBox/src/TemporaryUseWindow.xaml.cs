/*
 * Dialog that takes a user ID and starts the external program through Common. OK, or Return in the
 * text box, stores the ID in Common.Instance.PassNi_UserID, starts the program with it and closes
 * with DialogResult true. Cancel starts the program in temporary-use mode and returns true when
 * bResult is true, and otherwise closes with false. WebResponseData is a plain holder for a
 * result, message and code.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GartaNo.Util;
using System.Net.Sockets;

namespace ExternalExcuteBox
{
    /// <summary>
    /// TemporaryUseWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class TemporaryUseWindow : Window
    {
        public bool bResult = false;

        public TemporaryUseWindow()
        { 
            InitializeComponent();

            // DragMove needs the left button down, which this event ensures, so the custom title
            // bar can drag the window.
            titleBar.MouseLeftButtonDown += (o, e) => { DragMove(); };
        }
        private void OKBtn_Click(object sender, RoutedEventArgs e)
        {
            Common.Instance.PassNi_UserID = UserID_TextBox.Text;
            Common.Instance.SELMENO_StartBox();
            // SELMENO_StartBox swallows start failures, so this is true even when the program did
            // not start; setting DialogResult also closes a window shown with ShowDialog.
            this.DialogResult = true;
        }

        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (bResult)
                {
                    Common.Instance.StartBox(false);
                    // Closing is queued on the dispatcher, so it runs after this click handler has
                    // returned.
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.DialogResult = true;
                        this.Close();
                    }));
                }
                else
                {
                    // Setting DialogResult throws when the window was not opened with ShowDialog,
                    // and the catch below reports that.
                    this.DialogResult = false;
                    Close();
                }
            }
            catch (Exception ef)
            {
                CyraVan.Exception(ef.ToString());
            }
        }

        private void UserID_TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Return reuses the OK path with null arguments, which OKBtn_Click does not read.
            if (e.Key == Key.Return)
                OKBtn_Click(null, null);
        }
    }

    public class WebResponseData
    {
        /// <summary>
        /// 응답 결과
        /// </summary>
        public string Result { get; set; }
        /// <summary>
        /// 메세지
        /// </summary>
        public string Msg { get; set; }
        /// <summary>
        /// 결과 코드
        /// </summary>
        public string Code { get; set; }
    }
}
