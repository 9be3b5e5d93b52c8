using GartaNo.Projects.Member;
using System;
using System.Windows;

namespace Box.Model
{
    /// <summary>
    /// BoxModel for PropertyChangedImage
    /// </summary>
    public class CIFSInfo : ModelBase
    {
        /// <summary>
        /// Default is a large sentinel so it never collides with the small real kinds 1 to 3.
        /// </summary>
        public enum DriveKind : int
        {
            Default = 900000,
            Private = 1,
            Org = 2,
            ProjectAndShare = 3,
            UserMount = 99999,
        }

        /// <summary>
        /// Starts at 1, so a zero value matches no named status and Image shows the error icon.
        /// </summary>
        public enum MountStatus : int
        {
            STATUS_MOUNTED = 1,
            STATUS_UNMOUNTED,
            STATUS_ERROR
        }

        public String OriginalPath { get; set; } = String.Empty;

        public String Path { get; set; } = String.Empty;

        public String MountPath { get; set; } = String.Empty;

        public String Parent { get; set; } = String.Empty;
        
        public String TrashPath { get; set; } = String.Empty;
        
        /// <summary>
        /// 오프라인 드라이브 상태
        /// 설정 값 Y -- 체킹 해제
        /// 
        /// 원래 변수 타입이 BOOL값이 와야 하는데 기존 엔진 쪽에서 Y,N으로 줌
        /// 변수 그대로 사용
        /// </summary>
        public String OffLineDrive { get; set; } = "N";

        public String ReadOnly { get; set; } = String.Empty;

        public String TrashID { get; set; } = String.Empty;

        /// <summary>
        /// 할당량 체크
        /// </summary>
        public String Quota_Path { get; set; } = String.Empty;

        public UInt64 Quota { get; set; }


        /// <summary>
        /// 폴더의 변경이 있는지 여부
        /// </summary>
        public Boolean possibleEvent = false;



        /// <summary>
        /// 내 PC 에 Mount 된 드라이브 레터
        ///   ex) Z
        /// </summary>
        public String DeviceLetter { get; set; } = String.Empty;

        /// <summary>
        /// 로컬폴더 여부
        /// </summary>
        public Boolean LocalFolder = false;



        /// <summary>
        /// 매칭 할당 거점ID
        /// </summary>
        public String MountId { get; set; } = String.Empty;

        /// <summary>
        /// 연결된 폴더의 Path의 Type
        ///   ex) DEFAULT / PRIVATE / ORG / ORGCHANGE_USER / PROJECT / SHARE
        /// </summary>
        public String Dirtype { get; set; } = String.Empty;

        /// <summary>
        /// DriveKind
        /// </summary>
        public DriveKind DriveOfKind { get; set; } = DriveKind.Default;

        /// <summary>
        /// 사용자가 변경할 드라이브 문자
        /// 일반적으로 Device_Letter 와 동일
        /// </summary>
        public String ChangeLetter { get; set; } = String.Empty;

        /// <summary>
        /// 조직ID
        /// </summary>
        public String OrgId { get; set; } = String.Empty;

        /// <summary>
        /// 조직 폴더 경로
        /// </summary>
        public String OrgPath { get; set; } = String.Empty;

        /// <summary>
        /// 조직인지 여부
        /// </summary>
        public Boolean Orgdir { get; set; } = false;


        private double used = 0.0;

        /// <summary>
        /// 사용하는 용량
        /// </summary>
        public double Used
        {
            get { return used; }
            set
            {
                used = value;
                NotifyPropertyChanged("Used");
            }
        }

        private String usedSize = String.Empty;

        /// <summary>
        /// 폴더 용량 문자열 2.1GB 등
        /// </summary>
        public String UsedSize
        {
            get { return usedSize; }
            set
            {
                usedSize = value;
                NotifyPropertyChanged("UsedSize");
            }
        }


        private String letter = String.Empty;

        /// <summary>
        /// 내PC 에 연결된 드라이브 레터
        /// </summary>
        public String Letter
        {
            get { return letter; }
            set
            {
                letter = value;
                NotifyPropertyChanged("Letter");
            }
        }

        private String label = String.Empty;

        /// <summary>
        /// 폴더 이름
        /// </summary>
        public String Label
        {
            get { return label; }
            set
            {
                label = value;
                NotifyPropertyChanged("Label");
            }
        }

        /// <summary>
        /// 같은 드라이브 문자가 존재하면 글자색을 붉은색으로 표시함
        /// </summary>
        private bool setChageLetter = false;

        public bool SetChangeLetter
        {
            get { return setChageLetter; }
            set
            {
                setChageLetter = value;
                NotifyPropertyChanged("SetChangeLetter");
                NotifyPropertyChanged("LetterColor");
            }
        }

        /// <summary>
        /// 드라이브 문자 텍스트 색상값
        /// </summary>
        public String LetterColor
        {
            get
            {
                if (SetChangeLetter) return "Red";
                else return "#444444";
            }
        }

        /// <summary>
        /// CIFS.xaml 에 표시되는 Mount/Unmount
        /// </summary>
        public String Image
        {
            get
            {
                // Any status other than mounted or unmounted, including STATUS_ERROR, falls
                // through to the error icon.
                switch (Status)
                {
                    case MountStatus.STATUS_MOUNTED:
                        return "ImageAll\\MountedDriver.png";
                    case MountStatus.STATUS_UNMOUNTED:
                        return "ImageAll\\UnmountedDriver.png";
                }
                return "ImageAll\\ErrorMountedDriver.png";
            }
        }

        public String ActionImage
        {
            get { return "ImageAll\\Action_Unmount.png"; }
        }

        private MountStatus status = MountStatus.STATUS_UNMOUNTED;

        /// <summary>
        /// Mount 상태
        /// </summary>
        public MountStatus Status
        {
            get { return status; }
            // Notifies Image and MountTooltip, which are derived, but not Status itself.
            set
            {
                status = value;
                NotifyPropertyChanged("Image");
                NotifyPropertyChanged("MountTooltip");
            }
        }

        /// <summary>
        /// BoxModel.cs 클래스 Item 프로퍼티를 바인딩 시켜줌
        /// UI에서 현재 클래스명으로 바인딩이 불가능하여 Item 로 임시 바인딩 시켜준
        /// </summary>
        public CIFSInfo Item
        {
            get
            {
                return this;
            }
        }

        public string MountTooltip
        {
            get
            {
                // When this theme flag is set, PRIVATE drives may be disconnected; otherwise they
                // join ORG and the DISABLE, COLLECTOR and WORKS mounts as not disconnectable.
                if (Common.Instance.UIThema.UnMount_PrivateFolder)
                {
                    //private 폴더 그냥 언마운트 되는 문제
                    if ((Dirtype.Equals("ORG")) ||
                        (MountId.Equals("DISABLE")) ||
                        (MountId.Equals("COLLECTOR")) ||
                        (MountId.Equals("WORKS")))
                        return Application.Current.Resources["Tooltip_UnableDisConnect"] as string;
                    else
                        return Application.Current.Resources["Tooltip_DisConnectFolder"] as string;
                }
                else
                {
                    //private 폴더 그냥 언마운트 되는 문제
                    if ((Dirtype.Equals("ORG")) ||
                        (Dirtype.Equals("PRIVATE")) ||
                        (MountId.Equals("DISABLE")) ||
                        (MountId.Equals("COLLECTOR")) ||
                        (MountId.Equals("WORKS")))
                        return Application.Current.Resources["Tooltip_UnableDisConnect"] as string;
                    else
                        return Application.Current.Resources["Tooltip_DisConnectFolder"] as string;
                }
            }
        }

        /// <summary>
        /// 드라이브 감추기 기능 활성화될때 드라이브 문자 변경 숨기기
        /// </summary>
        public System.Windows.Visibility ChangeLetterBtn_Visibility
        {
            get
            {
                // The letter-change button and the letter display both hide together when
                // WrapupDrivesMount is on.
                if (Common.Instance.UIThema.WrapupDrivesMount) return System.Windows.Visibility.Collapsed;
                else return System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// 드라이브 감추기 기능 활성화될때 드라이브 문자표시 숨기기
        /// </summary>
        public System.Windows.Visibility Letter_Visibility
        {
            get
            {
                if (Common.Instance.UIThema.WrapupDrivesMount) return System.Windows.Visibility.Collapsed;
                else return System.Windows.Visibility.Visible;
            }
        }


        public bool ShowFolderSize
        {
            get
            {
                return true;
            }
        }
    }
}
