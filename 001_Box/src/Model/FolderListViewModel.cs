/*
 * Holds view state for a folder list screen: a fixed list background colour, a progress overlay's
 * visibility and grid column, tree button visibility read from the UI theme in Common.Instance,
 * enable flags for recycle-bin, secure-folder, shared-folder and transit-file menu buttons, and a
 * select-all check. Each property with a backing field raises NotifyPropertyChanged for itself
 * through its setter; SetBtnMenuInit resets the eight button flags together.
 */
using Newtonsoft.Json;
using GartaNo;
using Newtonsoft.Json.Linq;
using Box.Ctrl;
using System.IO;
using GartaNo.Util;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Windows;

namespace Box.Model
{
    public class FolderListViewModel : ModelBase
    {
      
     
      
		public string ListView_Background
		{
			get 
            { 
                // A constant hex colour; it raises no notification because it never changes.
                return "#f2f5fa";
            }
		}
        /// <summary>
        /// 정책 파일 이동시 선택폴더 이벤트
        /// </summary>
        public enum ShareType
        {
            /// <summary>
            /// 배부폴더
            /// </summary>
            TYPE_SHARE = 1,
            /// <summary>
            /// 프로젝트
            /// </summary>
            TYPE_PROJECT = 2,
            /// <summary>
            /// 보안 폴더
            /// </summary>
            TYPE_SECRET = 3
        }
        /// <summary>
        /// 정책 파일 이동 시 진행바 타입
        /// </summary>
        public enum LoadAniType
        {
            /// <summary>
            /// 진행바를 보여줄 페이지 전체
            /// </summary>
            TYPE_ALL = 1,
            /// <summary>
            /// 파일을 옮기는 목록 페이지
            /// </summary>
            TYPE_File = 2
        }

      #region << 파일 옮기는중 정책파일 이동 진행바 >>
   
        /// <summary>
        /// 파일 옮기는중 정책파일 이동 진행바 보이기유무
        /// </summary>
        private System.Windows.Visibility _AniBorder_Visibility = System.Windows.Visibility.Collapsed;
        public System.Windows.Visibility AniBorder_Visibility
        {
            get { return _AniBorder_Visibility; }
            set 
            { 
                _AniBorder_Visibility = value;
                NotifyPropertyChanged(nameof(AniBorder_Visibility));
                // AniBorder_GridColumn has no notification of its own, so it is announced here;
                // set the column before the visibility, or bindings read the old column.
                NotifyPropertyChanged(nameof(AniBorder_GridColumn));
            }
        }
        /// <summary>
        /// 이동중인 경로 컬럼 ( 0:전체, 1:폴더 )
        /// </summary>
        public int AniBorder_GridColumn { get; set; } = 0;
        #endregion

      #region << 보안, 프로젝트 폴더 작동 유무 >>
        
        /// <summary>
        /// (Tree) 보안 폴더  Visibility
        /// </summary>
        public System.Windows.Visibility SecretBtn_Visibility
        {
            get 
            { 
                // Read from the theme on each get with no change notification, so a theme change
                // shows only when the binding re-reads this value.
                if (Common.Instance.UIThema.Menu_SecretFolder)
                    return System.Windows.Visibility.Visible;
                else
                    return System.Windows.Visibility.Collapsed;
            }
        }
        /// <summary>
        /// (Tree) 프로젝트 폴더  Visibility
        /// </summary>
        public System.Windows.Visibility ProjectBtn_Visibility
        {
            get 
            { 
                // Same rule as the secure-folder button, driven by the project-folder theme flag.
                if (Common.Instance.UIThema.Menu_ProjectFolder)
                    return System.Windows.Visibility.Visible;
                else
                    return System.Windows.Visibility.Collapsed;
            }
        }
        #endregion

      #region << 휴지통 버튼 ICommand IsEnabled - 비우기 >>
        /// <summary>
        /// All button flags start false, so each button stays disabled until code enables it.
        /// </summary>
        private bool _RecycleBinDelBtn_IsEnable = false;
        public bool RecycleBinDelBtn_IsEnable
        {
            get { return _RecycleBinDelBtn_IsEnable; }
            set 
            {
                _RecycleBinDelBtn_IsEnable = value;
                NotifyPropertyChanged(nameof(RecycleBinDelBtn_IsEnable));
            }
        }
        #endregion

      #region << 휴지통 버튼 ICommand IsEnabled - 복구 >>
        private bool _RestorationBtn_IsEnable = false;
        public bool RestorationBtn_IsEnable
        {
            get { return _RestorationBtn_IsEnable; }
            set 
            {
                _RestorationBtn_IsEnable = value;
                NotifyPropertyChanged(nameof(RestorationBtn_IsEnable));
            }
        }
        #endregion

      #region << 보안 전환 버튼 ICommand IsEnabled >>
        private bool _SecretBtn_IsEnable = false;
        public bool SecretBtn_IsEnable
        {
            get { return _SecretBtn_IsEnable; }
            set 
            {
                _SecretBtn_IsEnable = value;
                NotifyPropertyChanged(nameof(SecretBtn_IsEnable));
            }
        }
        #endregion

      #region << 보안 흔적 삭제 버튼 ICommand IsEnabled >>
        public bool _SecretDeleteBtn_IsEnable = false;
        public bool SecretDeleteBtn_IsEnable
        {
            get { return _SecretDeleteBtn_IsEnable; }
            set 
            {
                _SecretDeleteBtn_IsEnable = value;
                NotifyPropertyChanged(nameof(SecretDeleteBtn_IsEnable));
            }
        }
        #endregion

      #region << 배부 폴더 SAS 전환 ICommand IsEnabled >>
        private bool _ShareBtn_IsEnable = false;
        public bool ShareBtn_IsEnable
        {
            get { return _ShareBtn_IsEnable; }
            set 
            {
                _ShareBtn_IsEnable = value;
                NotifyPropertyChanged(nameof(ShareBtn_IsEnable));
            }
        }
        #endregion

      #region << 배부 폴더 SAS 흔적 삭제 ICommand IsEnabled >>
        private bool _ShareDeleteBtn_IsEnable = false;
        public bool ShareDeleteBtn_IsEnable
        {
            get { return _ShareDeleteBtn_IsEnable; }
            set 
            {
                _ShareDeleteBtn_IsEnable = value;
                NotifyPropertyChanged(nameof(ShareDeleteBtn_IsEnable));
            }
        }    
        #endregion

      #region << Transit File 파일 전송 Command - Box To MyFolder >>
        private bool _TFCreateBtn_IsEnable = false;
        public bool TFCreateBtn_IsEnable
        {
            get { return _TFCreateBtn_IsEnable; }
            set 
            {
                _TFCreateBtn_IsEnable = value;
                NotifyPropertyChanged(nameof(TFCreateBtn_IsEnable));
            }
        }
        #endregion

      #region << Transit File 파일 전송 Command - MyFolder To Box >>
        private bool _TFDeleteBtn_IsEnable = false;
        public bool TFDeleteBtn_IsEnable
        {
            get { return _TFDeleteBtn_IsEnable; }
            set 
            {
                _TFDeleteBtn_IsEnable = value;
                NotifyPropertyChanged(nameof(TFDeleteBtn_IsEnable));
            }
        }
        #endregion

      #region << 파일/폴더 체크 체크박스 ICommand IsChecked >>
        /// <summary>
        /// Not touched by SetBtnMenuInit, so the select-all check keeps its state across a menu
        /// reset.
        /// </summary>
        private bool _ChkWspSelectAll_IsChecked = false;
        public bool ChkWspSelectAll_IsChecked
        {
            get { return _ChkWspSelectAll_IsChecked; }
            set 
            {
                _ChkWspSelectAll_IsChecked = value;
                NotifyPropertyChanged(nameof(ChkWspSelectAll_IsChecked));
            }
        }
        #endregion


        /// <summary>
        /// 메뉴 ICommand 버튼 비활성화 초기화 (기본값: THEMA 파일 참조)
        /// </summary>
        public void SetBtnMenuInit()
        {
            // Each assignment goes through the property setter, so eight change notifications are
            // raised even for flags already false; the select-all flag and the progress overlay
            // are left as they are.
            RecycleBinDelBtn_IsEnable = false;
            RestorationBtn_IsEnable = false;
            ShareBtn_IsEnable = false;
            SecretBtn_IsEnable = false;
            SecretDeleteBtn_IsEnable = false;
            ShareDeleteBtn_IsEnable = false;
            TFCreateBtn_IsEnable = false;
            TFDeleteBtn_IsEnable = false;
        }

    }
}
