using GrpClient;
using Newtonsoft.Json.Linq;
using GartaNo.Util;
using System;
using System.Diagnostics;

namespace Box
{
    public class BridgeWrapperController
    {
        private bool _initBridge = false;
        /// <summary>
        /// The getter is private, so other classes must read Common.Instance.Success_GrpInit, which
        /// Init sets from the same result.
        /// </summary>
        public bool InitBridge { private get {     return _initBridge;    } 
            set {    _initBridge = value;    } } // 호출 순서에 따른 문제로 get만 막음. 같은 기능은 아래 Success_GrpInit임.
        public bool Trust_file_explorer { get; set; }
        public static int CallBackEvent_BridgeWrapper_Report(int code, string param1, string param2) { return 0; }    // 사용안함

        public bool IsSecureMode { get; private set; } = false;

        public enum MEDIA_TYPE
        {
            TYPE_DISK = 1,
            TYPE_DISKPNP = 2,
            TYPE_CDROM = 3,
            TYPE_VIRTUALDISK = 4
        }

        /// <summary>
        /// Starts the bridge with the startup path, the server address from WebPolicy and the
        /// report callback; returns false on failure or exception.
        /// </summary>
        public bool Init()
        {
            try
            {
                CyraVan.Info("Call BridgeWrapper.Init");
                CyraVan.Info($"{Common.Instance.StartUpPath} {Common.Instance.WebPolicy.GrpServerIP} {Common.Instance.WebPolicy.GrpServerPort}");

                String startup_path = Common.Instance.StartUpPath;

                // IsSecureMode is never set in this class, so the bridge is always started with
                // false unless it is set elsewhere through the private setter, which only this
                // class can reach.
                InitBridge = GrpClient.BridgeWrapper.Init(startup_path, IsSecureMode, Common.Instance.WebPolicy.GrpServerIP, Common.Instance.WebPolicy.GrpServerPort, Common.Instance.ReportControl.Report);

                // Published before the error check so that Success_GrpInit always matches the
                // value Init returns on the non-exception path.
                Common.Instance.Success_GrpInit = InitBridge;

                if (!InitBridge)
                    CyraVan.Error($"BridgeWrapper Init fail : getLastError - {GetLastError()}");
            } catch (Exception e) { CyraVan.Exception(e.ToString()); InitBridge = false; }
            return InitBridge;
        }//function : Init

        // 서버 설정값을 넘기는 메소드. 신규 로그인만 강제 잠금모드로 전환
        public bool GetServerConfigurationEx()
        {
            try
            {
                String webPolicy = GrpClient.BridgeWrapper.GetServerConfiguratonEx(Common.Instance.WebPolicy.GrpServerIP, Common.Instance.WebPolicy.GrpServerPort);

                CyraVan.Debug($"Server configuration : {webPolicy}");

                // A null or empty reply leaves the registry values, IsMountManualLock and
                // Trust_file_explorer unchanged from the previous call.
                if (string.IsNullOrEmpty(webPolicy)) return false;
                dynamic webPolicyJO = JObject.Parse(webPolicy);
                // The raw secure_mode value is stored under HKCU so the policy can still be shown
                // when no server policy has been fetched; it is written before the branch so it is
                // saved even if a later field is missing and parsing throws.
                Common.RegCtrl.Reg_KeySetValue(Box.Ctrl.RegstrCtrl.Reg_Type.HKCU_TYPE, @"software\EldaDex\Box", "SecureMode", webPolicyJO.secure_mode.ToString()); // 서버에서 정책 내림 정보를 저장 (서버 정책을 안받아오면 뿌려줄 정보가 없음.)

                // In secure mode the access-mode flag is ignored and saved as "False"; only
                // manual_lock_mode decides the manual lock setting.
                if ((bool)webPolicyJO.secure_mode)
                {
                    Common.Instance.IsMountManualLock = (bool)webPolicyJO.manual_lock_mode;
                    Common.RegCtrl.Reg_KeySetValue(Box.Ctrl.RegstrCtrl.Reg_Type.HKCU_TYPE, @"software\EldaDex\Box", "Accessmode", "False"); // 서버에서 정책 내림 정보를 저장 (서버 정책을 안받아오면 뿌려줄 정보가 없음.)
                }
                else
                {
                    // Outside secure mode manual lock is on when either manual_access_mode or
                    // manual_lock_mode is true, e.g. access true and lock false gives true.
                    Common.Instance.IsMountManualLock = (bool)webPolicyJO.manual_access_mode ? true : (bool)webPolicyJO.manual_lock_mode ? true : false;
                    Common.RegCtrl.Reg_KeySetValue(Box.Ctrl.RegstrCtrl.Reg_Type.HKCU_TYPE, @"software\EldaDex\Box", "Accessmode", webPolicyJO.manual_access_mode.ToString()); // 서버에서 정책 내림 정보를 저장 (서버 정책을 안받아오면 뿌려줄 정보가 없음.)
                }
                // Written after both branches so the registry always holds the final value,
                // whichever branch set it.
                Common.RegCtrl.Reg_KeySetValue(Box.Ctrl.RegstrCtrl.Reg_Type.HKCU_TYPE, @"software\EldaDex\Box", "Manuallockmode", Common.Instance.IsMountManualLock.ToString()); // 서버에서 정책 내림 정보를 저장 (서버 정책을 안받아오면 뿌려줄 정보가 없음.)

                // trust_file_explorer may be absent from the policy JSON; an absent key yields
                // null on the dynamic JObject, and the casting branch is skipped so the flag falls
                // back to false.
                if(webPolicyJO.trust_file_explorer != null)
                    Trust_file_explorer = (bool)webPolicyJO.trust_file_explorer ? true : false;
                else
                    Trust_file_explorer = false;
              
                return true;
            }
            catch (Exception e) { CyraVan.Exception(e.ToString()); return false; }
        }//function : GetServerConfiguration

        #region Drive Mount & UnMount
        /// <summary>
        /// 저장하기 위치 파일 다이얼로그의 드라이브를 마운트 해제한다.
        /// </summary>
        /// <param name="driveLetter">드라이브 문자</param>
        /// <returns>성공 여부</returns>
        public bool WrapupDrivesMount(String driveLetter)
        {
            bool bResult = true;
            try
            {
                if (!GrpClient.BridgeWrapper.WrapupDrivesMount(driveLetter, Common.Instance.UIThema.WrapupDrivesLabel, (uint)Common.Instance.UIThema.MountType))
                {
                    CyraVan.Error($"##### WrapupDrivesMount error [{driveLetter}]");
                    bResult = false;
                }
                else { CyraVan.Debug($"Successful wrapup drive mount [{driveLetter}]"); }
                
            }
            catch (Exception e) { CyraVan.Exception(e.ToString()); bResult = false; }
            return bResult;
        }//function : WrapupDrivesMount

        /// <summary>
        /// 네임드 폴더를 추가한다.
        /// </summary>
        /// <param name="driver">마운트 정보</param>
        /// <returns>성공 여부</returns>
        public bool AddNamedFolder(Model.CIFSInfo driver)
        {
            bool bResult = false;
            try
            {
                bool bReadOnly = false;
                // ReadOnly must be non-null; only the exact string "Y" means read-only, so "y" or
                // "yes" mount as writable.
                if (driver.ReadOnly.Equals("Y"))
                    bReadOnly = true;

                bool bApprove = false;  // 기본은 무조건적인 연결
                // Any non-zero Approve value turns on dynamic approval; 0 connects without
                // approval.
                if (Common.Instance.WebPolicy.Approve != 0)
                {
                    bApprove = true;    //동적 승인
                }

                CyraVan.Debug
                (
                    "AddNamedFolder\n serverIP = " + Common.Instance.WebPolicy.GrpServerIP + "\n" +
                    " serverPort = " + Common.Instance.WebPolicy.GrpServerPort.ToString() + "\n" +
                    " path = " + driver.Path + "\n" +
                    " Label = " + driver.Label + "\n" +
                    " userID = " + Common.Instance.LoginID + "\n" +
                    " password = " + "****" + "\n" +
                    " trashFolder = " + driver.TrashPath + "\n" +
                    " folderId = " + driver.Parent + "\n" +
                    " trashId = " + driver.TrashID + "\n" +
                    " corporationId = " + Common.Instance.WebPolicy.CorporationID + "\n" +
                    " maxSize = " + driver.Quota + "\n" +
                    " maxSizeBasePath = " + driver.Path + "\n" +
                    " clientVersion = " + "1.3" + "\n" +
                    " readonly = " + bReadOnly.ToString()+"\n" +
                    " manualLockMode = " + Common.Instance.IsMountManualLock + "\n" +
                    " isOrganizationFolder = " + driver.Orgdir + "\n" +       // 본사,영업소,정비소 여부(true false)
                    " isAdministratorOfOrganization = " + bApprove + "\n" +
                    " organizationId = " + Common.Instance.WebPolicy.Org
                );

                bResult = GrpClient.BridgeWrapper.AddNamedFolder
                (    
                    Common.Instance.WebPolicy.GrpServerIP,
                    Common.Instance.WebPolicy.GrpServerPort,
                    driver.Path,
                    driver.Label,
                    Common.Instance.LoginID,
                    Common.Instance.WebPolicy.MD5Password,
                    driver.TrashPath,
                    driver.Parent,
                    driver.TrashID,
                    Common.Instance.WebPolicy.CorporationID,
                    driver.Quota, driver.Path,
                    "1.3",
                    bReadOnly,
                    Common.Instance.IsMountManualLock,      // 수동 잠금 강제한 경우 서버에서 내려온다.
                    driver.Orgdir,
                    bApprove,
                    Common.Instance.WebPolicy.Org,
                    (uint)driver.DriveOfKind
                );

                if (bResult)
                {
                    // Status and the event flag are set only on success; on failure the driver
                    // keeps its previous status.
                    driver.possibleEvent = true;
                    driver.Status = Model.CIFSInfo.MountStatus.STATUS_MOUNTED;

                    // Size info is read only after a successful add, and its parse sits inside the
                    // try, so a malformed size reply makes the method return false even though the
                    // folder was already added.
                    String sizeInfo = GrpClient.BridgeWrapper.GetNamedFolderSizeInfo(driver.Label);

                    dynamic sizeInfoJO = JObject.Parse(sizeInfo);
                    // When the bridge reports result false, the quota display is cleared rather
                    // than left with old values.
                    if (sizeInfoJO.result.ToString().ToUpper().Equals("FALSE"))
                    {
                        driver.Used = 0;
                        driver.UsedSize = "";
                    }
                    else
                    {
                        // Percentage of quota used, e.g. used_size 250 with Quota 1000 gives 25; a
                        // Quota of 0 makes this division return infinity or NaN instead of
                        // throwing.
                        driver.Used = ((double)sizeInfoJO.used_size) / driver.Quota * 100;
                        driver.UsedSize = Common.Instance.GetFileSize((double)sizeInfoJO.used_size) + "/" + Common.Instance.GetFileSize(driver.Quota);

						CyraVan.Info(String.Format("##### wrapperDrive {0} 드라이브 : total[{1}], used[{2}], progress[{3}]", driver.Label, driver.Quota, sizeInfoJO.used_size, driver.Used.ToString()));
					}


                }
                // Success : true, Fail : false
            }
            catch (Exception e) { CyraVan.Exception(e.ToString()); bResult = false; }

            return bResult;
        }//function : AddNamedFolder

        /// <summary>
        /// 네임드 폴더를 제거한다.
        /// </summary>
        /// <param name="Label">폴더 이름</param>
        /// <returns>성공 여부</returns>
        public bool RemoveNamedFolder(String Label)
        {
            try { 
                bool bResult = GrpClient.BridgeWrapper.RemoveNamedFolder(Label);
                return bResult;
            }
            catch (Exception e) { CyraVan.Exception(e.ToString()); return false; }
        }//function : RemoveNamedFolder

        /// <summary>
        /// 드라이브 마운트
        /// </summary>
        /// <param name="driver">마운트 정보</param>
        /// <returns>성공 여부</returns>
        public bool Mount(Model.CIFSInfo driver)
        {
            bool result = false;

            try
            {
                bool isReadOnly = false;
                if (driver.ReadOnly.Equals("Y"))
                {
                    isReadOnly = true;
                }

                bool bApprove = false;  // 기본은 무조건적인 연결
                if (Common.Instance.WebPolicy.Approve != 0)
                {
                    bApprove = true;    // 동적 승인
                }
                String temp = 
                    String.Format                    
                    (
                          "GrpServerIP={0}, GrpServerPort={1}, Path={2}, LoginID={3}, MD5Password={4}," + 
                          "SecurityKey={5}, Letter={6},  Label={7},  TrashPath={8},  Parent={9},  TrashID={10}, " + 
                          "CorporationID={11}, Quota={12}, Path={13},  CurrentFileVer={14},  bReadOnly={15},  MountType={16},  manualLockMode={17}," +
                          "OrgDrive={18},  bApprove={19},  Instance.Org={20}",
                          Common.Instance.WebPolicy.GrpServerIP,
                          Common.Instance.WebPolicy.GrpServerPort,
                          driver.Path,
                          Common.Instance.LoginID,
                          "****",
					      "****",
                          driver.Letter,
                          driver.Label,
                          driver.TrashPath,
                          driver.Parent,
                          driver.TrashID,
                          Common.Instance.WebPolicy.CorporationID,
                          driver.Quota,
                          driver.Quota_Path,
                          "1.3",
                          isReadOnly.ToString(),
                          (int)Common.Instance.UIThema.MountType,
                          Common.Instance.IsMountManualLock,            // 수동 잠금 강제한 경우 서버에서 내려온다.
                          driver.Orgdir,
                          bApprove.ToString(),
                          Common.Instance.WebPolicy.Org
                    );
                CyraVan.Info(temp);
                bool bResult = GrpClient.BridgeWrapper.Mount
                (
                        Common.Instance.WebPolicy.GrpServerIP,
                        Common.Instance.WebPolicy.GrpServerPort,
                        driver.Path,
                        Common.Instance.LoginID,
                        Common.Instance.WebPolicy.MD5Password,
					    Common.Instance.WebPolicy.SecurityKey,
                        driver.Letter,
                        driver.Label,
                        driver.TrashPath,
                        driver.Parent,
                        driver.TrashID,
                        Common.Instance.WebPolicy.CorporationID,
                        driver.Quota,
                        driver.Path,
                        "1.3",
                        isReadOnly,
                        (int)Common.Instance.UIThema.MountType,
                        Common.Instance.IsMountManualLock,      // 수동 잠금 강제한 경우 서버에서 내려온다.
                        driver.Orgdir,
                        bApprove,
                        Common.Instance.WebPolicy.Org
                );

                if (!bResult)
                {
                    // The error code must be read right after the failed call, before any other
                    // bridge call can replace the last error.
                    CyraVan.Error(String.Format("Fail Drive Mount ErrorCode[{0}]", GrpClient.BridgeWrapper.GetLastError()));
                    driver.Status = Model.CIFSInfo.MountStatus.STATUS_ERROR;
                }
                else
                {
                    result = true;
                }
            }//try
            catch (Exception e) { CyraVan.Exception(e.ToString()); result = false; }
            return result;
        }//function : Mount

        /// <summary>
        /// 드라이브 마운트 해제
        /// </summary>
        /// <param name="Letter">드라이브 문자</param>
        /// <returns></returns>
        public bool Unmount(String Letter)
        {
            try
            {
                bool isResult = GrpClient.BridgeWrapper.Unmount(Letter);
                return isResult;
            }
            catch (Exception e) { CyraVan.Exception(e.ToString()); return false; }
         }//function : Unmount
        #endregion //Drive Mount & UnMount

        #region Secure Drive Mount
        /// <summary>
        /// 보안 드라이브를 마운트한다.
        /// </summary>
        /// <param name="secDriveRoot">마운트 정보</param>
        /// <param name="secDriveKey">드라이브 키</param>
        /// <param name="secDriveLetter">드라이브 문자</param>
        /// <param name="driveLabel">드라이브 이름</param>
        /// <param name="driveSize">드라이브 크기</param>
        /// <returns>성공 여부</returns>
        public bool MountSecuredDriver(string secDriveRoot, string secDriveKey, string secDriveLetter, string driveLabel, long driveSize)
        {
            // The letter is upper-cased before it is passed on, so callers may give either case; a
            // null letter throws here, and no try block catches it.
            return GrpClient.BridgeWrapper.MountSecuredDriver(secDriveRoot, secDriveKey, secDriveLetter.ToUpper(), driveLabel, driveSize);
        }//function : MountSecuredDriver
        #endregion //Secure Drive Mount

        #region Get Infomation
        /// <summary>
        /// 오류 내용을 받아온다. 
        /// </summary>
        /// <returns>오류 내용</returns>
        public string GetLastError() {
            return GrpClient.BridgeWrapper.GetLastError();  
        }

        /// <summary>
        /// 네임드 폴더의 용량 정보를 받아온다.
        /// </summary>
        /// <param name="name">폴더 이름</param>
        /// <returns>용량 정보</returns>
        public string GetNamedFolderSizeInfo(String name)
        {
            return GrpClient.BridgeWrapper.GetNamedFolderSizeInfo(name);
        }//function : GetNamedFolderSizeInfo

        /// <summary>
        /// 볼륨의 크기를 받아온다.
        /// </summary>
        /// <returns>볼륨의 크기</returns>
        public Int64 GetVolumeSize(String Letter) {
            return GrpClient.BridgeWrapper.GetVolumeSize(Letter);
        }//function : GetVolumeSize

        /// <summary>
        /// 볼륨의 남은 공간의 크기를 받아온다.
        /// </summary>
        /// <returns>볼륨의 남은 공간의 크기</returns>
        public Int64 GetVolumeFreeSize(String Letter) { 
            return GrpClient.BridgeWrapper.GetVolumeFreeSize(Letter);
        }//function : GetVolumeFreeSize
        #endregion //Get Infomation

        /// <summary>
        /// 브릿지를 종료한다.
        /// </summary>
        public void Shutdown() { GrpClient.BridgeWrapper.Shutdown(); }

        /// <summary>
        /// finalize
        /// </summary>
        public void Release() { GrpClient.BridgeWrapper.Release(); }

        /// <summary>
        /// 마운트한 전체 드라이브를 언마운트 하는 메소드 (일괄 언마운트)
        /// </summary>
        public void UnmountAll() {   GrpClient.BridgeWrapper.UnmountAll();  }

        /// <summary>
        /// 열린 파일 목록을 받아온다. 얘는 명령을 주면 그때의 스냅샷을 찍어 놓은 다음 index로 접근하게 됨.
        /// </summary>
        public void SnapshotOpenedDocuments() {
            GrpClient.BridgeWrapper.SnapshotOpenedDocuments();  }

        /// <summary>
        /// 현재 열린 문서의 갯수를 반환한다.
        /// </summary>
        /// <returns>파일 갯수</returns>
        public uint GetOpenedDocumentCount(){  return GrpClient.BridgeWrapper.GetOpenedDocumentCount(); }

        /// <summary>
        /// 현재 열린 파일의 index에 해당하는 이름을 반환한다.
        /// </summary>
        /// <param name="index">idx 숫자</param>
        /// <returns></returns>
        public string GetOpenedDocumentFileName(uint index)
        {   return GrpClient.BridgeWrapper.GetOpenedDocumentFileName(index);   }

        /// <summary>
        /// 서버에서 오픈 여부를 체크하고, 오픈 중이지 확인하고 있으면 CANCALE에서 체크하도록
        /// </summary>
        /// <param name="file">파일 이름</param>
        /// <returns></returns>
        public string IsLocked(string file)
        {   return GrpClient.BridgeWrapper.IsLocked(file);  }

        /// <summary>
        /// 서버에 있는 Lock 파일을 강제로 해제한다.
        /// </summary>
        /// <param name="file">파일 이름</param>
        /// <param name="forcedUnlock">언락 강제인가?</param>
        /// <returns></returns>
        public bool Unlock(string file, bool forcedUnlock)
        {   return GrpClient.BridgeWrapper.Unlock(file, forcedUnlock);  }        

        /// <summary>
        /// 개인 드라이브 변경점을 WD에서 체크 할 수 있으니, 그때 서버에게 max값을 다시 받아오도록 명령 하고 해당 path에 값을 다시 읽어오도록 요청
        /// </summary>
        /// <param name="path">경로</param>
        public void FolderChangeNotify(string path)
        {   GrpClient.BridgeWrapper.FolderChangeNotify(path);    }

        /// <summary>
        /// 서버로 세션 매칭을 요청하는 메소드
        /// </summary>
        /// <returns></returns>
        public bool RegisterSession() {
            return GrpClient.BridgeWrapper.RegisterSession();
        }

        /// <summary>
        /// 서버와의 세션 매칭을 해제하는 메소드
        /// </summary>
        public void UnRegisterSession() {
            GrpClient.BridgeWrapper.UnregisterSession();
        }

        /// <summary>
        /// 기기에 지정(선택)된 인터페이스(NIC)의 MAC 주소를 반환한다.
        /// </summary>
        /// <returns>MAC주소</returns>
		public string GetMacAddress() {
            return GrpClient.BridgeWrapper.GetMacAddress();
        }

        /// <summary>
        /// 로컬 경로를 서버 경로로 변환한다.
        /// </summary>
        /// <param name="path">로컬 경로</param>
        /// <returns>서버 경로</returns>
        public string GetConvertToServerPath(String path)
        {
            return GrpClient.BridgeWrapper.ConvertToServerPath(path);
        }//function : GetConvertToServerPath

        /// <summary>
        /// 휴지통으로 파일을 이동한다.
        /// </summary>
        /// <param name="parentid">부모 폴더 아이디</param>
        /// <param name="idx">인덱스</param>
        /// <param name="max">최대 index수</param>
        /// <param name="file">파일 이름</param>
        /// <param name="target">타겟 이름</param>
        /// <returns>성공 여부</returns>
        public bool RemoveTrashFolder(int parentid, int idx, int max, String file, String target)
        {
            return GrpClient.BridgeWrapper.RemoveTrashFile(Common.Instance.WebPolicy.GrpServerIP, Common.Instance.WebPolicy.GrpServerPort,
                parentid, idx, max, file, target);
        }

        /// <summary>
        /// 서버 경로를 로컬 경로로 변환한다.
        /// </summary>
        /// <param name="serverPath">서버 경로</param>
        /// <returns>로컬 경로</returns>
        public string ConvertToLocalPath(String serverPath)
        {
            return GrpClient.BridgeWrapper.ConvertToLocalPath(serverPath);
        }

        /// <summary>
        /// 로컬 경로를 서버 경로로 변환한다.
        /// </summary>
        /// <param name="localPath">로컬 경로</param>
        /// <returns>서버 경로</returns>
        public string ConvertToServerPath(String localPath)
        {
            return GrpClient.BridgeWrapper.ConvertToServerPath(localPath);
        }

        /// <summary>
        /// 개인 보관함으로 이동시킨다. 연결 시마다 한 번 씩만 가능하다.
        /// </summary>
        /// <param name="RecvUser">받는 사용자</param>
        /// <param name="Target">타겟 이름</param>
        /// <param name="Idx">index 번호</param>
        /// <param name="Max">최대 index 수</param>
        /// <returns>성공 여부</returns>
        public bool SendFileToPrivateFolder(string RecvUser, string Target, int Idx, int Max)
        {
            // Idx and Max go to the bridge as strings, and the sender is always the current
            // LoginID.
            return GrpClient.BridgeWrapper.SendFileToPrivateFolder(Common.Instance.WebPolicy.GrpServerIP, Common.Instance.WebPolicy.GrpServerPort,Common.Instance.LoginID, RecvUser, Target, Idx.ToString(), Max.ToString());
        }

        // Bridge에서 처리하도록 변경. 0 - 사용 가능, 1-생성금지, 2-SL파일 만 조회 (본사는 모두 0)
        /// <summary>
        /// 조직 폴더 생성 허용 유무 (그룹웨어 전용)
        /// Bridge에게 느슨한 암련 부분을 강화하도록 변경. 
        /// 0 - 사용 가능, 1-생성금지, 2-SL파일 만 조회 (본사는 모두 0), 3-sw1만 생성가능.
        /// </summary>
        /// <returns></returns>
        public int OrgFolderCreationProhibition() { return GrpClient.BridgeWrapper.OrganizationFolderCreationProhibitionInfo(); }

        /// <summary>
        /// 지정된 로컬 경로(net use 경로)에 쓰기 규약을 통해 폴더를 생성함
        /// 지정된 네임드 폴더 안에 쓰기 규약을 통해 폴더를 생성함
        /// 즉, CreateNamingRulesFolder인 ‘폴더’를 CreateNamingRulesFolder 함수로 호출할 경우, 정상 생성되지만 실제 호출할 때 작업경로를 CreateNamingRulesFolder인 폴더로 지정해주어도 실제 사용은 상위인 ‘폴더’ 안에 생성됨.
        /// </summary>
        /// <param name="use">규약을 사용할 것인지</param>
        /// <returns></returns>
        public void SetUseFolderNamingRules(bool use)
        {
            GrpClient.BridgeWrapper.SetUseFolderNamingRules(use);
        }

        /// <summary>
        /// 지정된 로컬 경로(net use 경로)에 쓰기 규약을 통해 폴더를 생성함 
        /// 지정된 네임드 폴더 안에 쓰기 규약을 통해 폴더를 생성함
        /// 즉, CreateNamingRulesFolder인 ‘폴더’를 CreateNamingRulesFolder 함수로 호출할 경우, 
        /// 정상 생성되지만 실제 호출할 때 작업경로를 CreateNamingRulesFolder인 폴더로 지정해주어도 실제 사용은 상위인 ‘폴더’ 안에 생성됨.
        /// </summary>
        /// <param name="folder">가장 마지막 레베일 폴더 명</param>
        /// <returns></returns>
        public bool CreateNamingRulesFolder(string folder)
        {
            // Process className 리턴(실제 프로그램 이름이 변경되어도 결과는 변하지 않는다)
            Process me = Process.GetCurrentProcess();  
            string myClassName = me.ProcessName;
            int myPID = me.Id;
            string localPath = this.ConvertToServerPath(folder);

            return GrpClient.BridgeWrapper.CreateNamingRulesFolder(myClassName, myPID, localPath);
        }//function : CreateNamingRulesFolder

        /// <summary>
        /// 쓰기 규약을 통해 폴더를 이동한다.
        /// </summary>
        /// <param name="oldPath"></param>
        /// <param name="newPath"></param>
        /// <returns></returns>
        public bool MoveNamingRulesFolder(string oldPath, string newPath)
        {
            // Process className 리턴(실제 프로그램 이름이 변경되어도 결과는 변하지 않는다)
            Process me = Process.GetCurrentProcess();
            string myClassName = me.ProcessName;
            int myPID = me.Id;
            string oldLocalPath = this.ConvertToServerPath(oldPath);
            string newLocalPath = this.ConvertToServerPath(newPath);

            return GrpClient.BridgeWrapper.MoveNamingRulesFolder(myClassName, myPID, oldLocalPath, Common.Instance.WrapupDriveMount_Letter, newLocalPath, Common.Instance.WrapupDriveMount_Letter);
        }//function : MoveNamingRulesFolder
    }//class : BridgeWrapperController
}//namespace : Box
