using Newtonsoft.Json.Linq;
using GartaNo.Util;
using System;

namespace BoxMini.Model
{
    public class ServerConfigModel
    {
        #region Properties

        // 16.1.x 버전 부터 지정한 경로 외에는 쓰기, 이동, 수정, 삭제 모두 검토로 방향 수정으로 인해 파일 탐색기 사용 기능 추가에 따라 기본 값을 true로 설정
        public bool TrustExplorerMode { get; set; } = true;

        #endregion

        #region Functions

        /// <summary>
        /// 서버의 환경 설정 정보 가져오기
        /// </summary>
        /// <returns></returns>
        public bool GetServerConfig()
        {
            // Any failure here (bad port text, unparsable JSON, cast error, registry or service
            // trouble) is logged and reported as false, leaving earlier property values in place.
            try
            {
                string objconf = GrpClient.BridgeWrapper.GetServerConfiguratonEx(Common.Instance.DeviceIP,
                                                                                 uint.Parse(Common.Instance.ServicePort.ToString()));
                dynamic objInfo = JObject.Parse(objconf);
                CyraVan.Debug(string.Format("Server conf :[{0}]", objconf));

                // A missing key keeps the current value, so AccessMode stays false and
                // TrustExplorerMode stays true unless the server sends them.
                if (objInfo.manual_access_mode != null)
                {
                    this.AccessMode = (bool)objInfo.manual_access_mode;
                }

                if (objInfo.trust_file_explorer != null)
                {
                    this.TrustExplorerMode = (bool)objInfo.trust_file_explorer;
                }

                // Written after both flags are read, so the registry holds the value just received
                // or the unchanged old one.
                Common.RegSetValue(string.Format("Software\\EldaDex\\FilingBox Team"),
                                    "Accessmode", this.AccessMode.ToString());

                // 자격 획득을 마쳤으니 서비스 구동
                Common.Instance.ServiceCtrl.GrpDllSet_Service();

                return true;
            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.ToString());
                return false;
            }
        }

        public bool AccessMode { get; set; }

        #endregion
    }
}
