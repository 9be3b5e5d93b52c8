/*
 * Shows a popup that lists the other collector PCs in the same group and asks the web server to
 * move the current PC's machine folder onto the one the user picks. The constructor binds the list
 * view to MoveListData, and Init must then be called with the current PC name to fill that list.
 * MoveBtn_Click reads the selection and posts the request on a background task. It shows a message
 * box for any non-success code and finally closes the window on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Net;
using Newtonsoft.Json;

namespace Box.PopupWindows
{
    /// <summary>
    /// CollectorListMove_Window.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CollectorListMove_Window : Window
    {
        /// <summary>
        /// Set as the list view's ItemsSource in the constructor; Init appends to this same
        /// instance rather than replacing it.
        /// </summary>
        public List<Model.CollectType_ViewModel> MoveListData = new List<Model.CollectType_ViewModel>();

        public CollectorListMove_Window()
        {
            InitializeComponent();
            // Pressing the left mouse button on titleBar starts DragMove, so the window can be
            // dragged by that element.
            this.titleBar.MouseLeftButtonDown += new MouseButtonEventHandler((o, e) => DragMove());
            CollectorMoveListView.ItemsSource = MoveListData;
        }

        public void Init(string pcName)
        {
            GartaNo.Util.CyraVan.Trace2("Enter");
            try
            {
                CurrentPcName_TextBox.Text = pcName;
                // If an item's OrgName or Machine_name is null, Equals throws; the catch logs it
                // and the list keeps only the items added before that one.
                foreach (var item in Common.Instance.CollectorData)
                {
                    // 같은 그룹에서, 자기 자신을 제외한 PC만 리스트에 등록
                    if (item.OrgName.Equals(Common.Instance.WebPolicy.Group) && !item.Machine_name.Equals(pcName))
                    {
                        MoveListData.Add(item);
                    }
                }
            }
            catch (Exception ex)
            {
                GartaNo.Util.CyraVan.Exception(ex.ToString());
            }
            GartaNo.Util.CyraVan.Trace2("Leave");
        }

        private void MoveBtn_Click(object sender, RoutedEventArgs e)
        {
            GartaNo.Util.CyraVan.Trace2("Enter");
            try
            {
                // Both names are read here on the UI thread, before Task.Run, because the controls
                // cannot be touched from the worker thread. If nothing is selected, selectListData
                // is null, the next line throws, the outer catch logs it and the window stays
                // open.
                string pcName = CurrentPcName_TextBox.Text;
                Model.CollectType_ViewModel selectListData = (Model.CollectType_ViewModel)CollectorMoveListView.SelectedItem;
                string SelectList_PcName = selectListData.Machine_name;
                // 이동 요청
                Task.Run(() =>
                {
                    try
                    {
                        string response = string.Empty;
                        // RegiPC name(변경 대상PC)
                        // Destination PcName(이 PC에 있는 기존 파일이 이동됨)
                        StringBuilder postData = new StringBuilder();
                        // The body is form-encoded, e.g. pcName "PC 1" and destination "PC 2" give
                        // "target_pcname=PC+1&dest_pcname=PC+2".
                        postData.Append(string.Format("target_pcname={0}&", WebUtility.UrlEncode(pcName)));
                        postData.Append(string.Format("dest_pcname={0}", WebUtility.UrlEncode(SelectList_PcName)));

                        // Protocol prefix, server IP and path are joined with no separator added,
                        // so WebProtocal has to carry the scheme separator itself.
                        Common.Instance.HttpRequester.HttpRequestFunc(
                            string.Format("{0}{1}/boxBroker/moveMachineFolder", Common.Instance.WebProtocal, Common.Instance.RegConfig.WebServerIP)
                            , postData.ToString(), out response);

                        // An empty response shows no message; control falls through to closing the
                        // window.
                        if (!string.IsNullOrEmpty(response))
                        {
                            // Parsing to a JObject first makes malformed JSON throw here, and the
                            // catch below turns that into the same error message box.
                            var json = Newtonsoft.Json.Linq.JObject.Parse(response);
                            var result = JsonConvert.DeserializeObject<WebResponseData>(json.ToString());

                            // "000" is the only code treated as success; the branches below only
                            // pick the warning text logged for known codes, and an unlisted code
                            // skips them all.
                            if (result.Code.Equals("000"))
                            {
                                GartaNo.Util.CyraVan.Debug(string.Format("PC관리 이동 : code({0}) - 성공", result.Code));
                            }
                            else if (result.Code.Equals("206"))
                            {
                                GartaNo.Util.CyraVan.Warrning(string.Format("PC관리 이동 : code({0}) - session 정보에 대상 machine_name이 없음(Box가 실행 되어 있지 않음)", result.Code));
                            }
                            else if (result.Code.Equals("305"))
                            {
                                GartaNo.Util.CyraVan.Warrning(string.Format("PC관리 이동 : code({0}) - 변경 하려는 machine_name 이미 존재", result.Code));
                            }
                            else if (result.Code.Equals("505"))
                            {
                                GartaNo.Util.CyraVan.Warrning(string.Format("PC관리 이동 : code({0}) - push 전송 실패", result.Code));
                            }
                            else if (result.Code.Equals("103"))
                            {
                                GartaNo.Util.CyraVan.Warrning(string.Format("PC관리 이동 : code({0}) - 파라미터 부족", result.Code));
                            }
                            else if (result.Code.Equals("202"))
                            {
                                GartaNo.Util.CyraVan.Warrning(string.Format("PC관리 이동 : code({0}) - 대상 machine_name이 DB에 없음", result.Code));
                            }
                            else if (result.Code.Equals("500"))
                            {
                                GartaNo.Util.CyraVan.Warrning(string.Format("PC관리 이동 : code({0}) - 서버에러", result.Code));
                            }
                            else if (result.Code.Equals("504"))
                            {
                                GartaNo.Util.CyraVan.Warrning(string.Format("PC관리 이동 : code({0}) - 사용자 인증 실패", result.Code));
                            }

                            // Every code other than "000", listed or not, ends in the same generic
                            // error message.
                            if (!result.Code.Equals("000"))
                            {
                                Common.Instance.ShowMessageBox(Common.Instance.GetString("MsgErr_ChangePCinfo"), this,
                                    Box.ViewModel.Message_ViewModel.ButtonType.TYPE_OK, "");
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        GartaNo.Util.CyraVan.Exception(ex.ToString());
                        Common.Instance.ShowMessageBox(Common.Instance.GetString("MsgErr_ChangePCinfo"), this,
                            Box.ViewModel.Message_ViewModel.ButtonType.TYPE_OK, "");
                    }
                    // Runs after either outcome, so the window closes whether the move succeeded,
                    // failed or threw; Close is marshalled to the UI thread because the task
                    // cannot call it directly.
                    Common.RunUI(() =>
                    {
                        CancelBtn_Click(null, null);
                    });
                });
            }
            catch (Exception ex)
            {
                GartaNo.Util.CyraVan.Exception(ex.ToString());
            }
            // Logged as soon as the task is started, not when the request finishes.
            GartaNo.Util.CyraVan.Trace2("Leave");
        }

        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            GartaNo.Util.CyraVan.Trace2("Enter");
            this.Close();
            GartaNo.Util.CyraVan.Trace2("Leave");
        }

        /// <summary>
        /// Asks the default collection view over the bound list to re-read it, on the UI thread, so
        /// items added to MoveListData after binding show up.
        /// </summary>
        private void RefreshListView()
        {
            Common.RunUI(()=>
            {
                var viewRefresh = System.Windows.Data.CollectionViewSource.GetDefaultView(CollectorMoveListView.ItemsSource);
                viewRefresh.Refresh();
            });
        }
    }
}
