/*
 * Drives the client's login against the web server: it reads the login policy, builds form-encoded
 * POST bodies for each login method, and loads the server's XML reply into the shared
 * Common.Instance.WebPolicy and LoginID. GetLoginTypeInfo is the policy step: it fills
 * WebPolicy.LoginType and the group and push server addresses. The SSO, saved-password,
 * password-less, IP-carrying and ID/PW methods each assemble their own fields and all pass them to
 * UserLogin with a JSP name. On success, UserLogin calls ChangePasswordPolicy for one more JSON
 * lookup. Every public method logs exceptions through CyraVan and returns false instead of
 * throwing.
 */
using Box.defines;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GartaNo.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;

namespace Box.Ctrl
{

    /// <summary>
    /// Holds no state of its own; every method reads and writes fields of the Common.Instance
    /// singleton, so results from one call are visible to all later calls.
    /// </summary>
    public class LoginManagement
    {
        /// <summary>
        /// 로그인 정책을 조회한다. /cifsClientLoginType.jsp
        /// </summary>
        /// <returns></returns>
        public bool GetLoginTypeInfo()
        {
            try
            {
                string sPostdata = string.Empty;
                string sResponse = string.Empty;
                // Posts an empty body to cifsClientLoginType.jsp. The method's result depends on
                // whether a non-empty response came back and parsed, not on the boolean
                // HttpRequestFunc returns.
                bool isGetConnect = Common.Instance.HttpRequester.HttpRequestFunc(string.Format("{0}{1}/cifsClientLoginType.jsp"
                                                                                                                    , Common.Instance.WebProtocal
                                                                                                                    , Common.Instance.RegConfig.WebServerIP)
                                                                                                , sPostdata
                                                                                                , out sResponse);


                if (!string.IsNullOrEmpty(sResponse))
                {
                    XmlDocument XmlDoc = new XmlDocument();
                    XmlDoc.Load(new StringReader(sResponse));

                    // If the reply has no LOGINTYPE root, LoginTypeNode is null and the next
                    // access throws; the catch below logs it and the method returns false.
                    XmlNode LoginTypeNode = XmlDoc.SelectSingleNode("/LOGINTYPE");

                    XmlNode TypeNode = LoginTypeNode.SelectSingleNode("TYPE");
                    if (TypeNode != null)
                    {
                        // The fingerprint theme overrides the server's TYPE. Otherwise only the
                        // exact string "0" selects ID/PW, and any other value, including an empty
                        // one, selects ID/OTP.
                        string TypeValue = LoginTypeNode["TYPE"].InnerText;
                        //# 지문인식으로 무조건 고정
                        if (Common.Instance.UIThema.Autologin_Fingerprint)
                            Common.Instance.WebPolicy.LoginType = LoginType.TYPE_FINGERPRINT;
                        else
                            Common.Instance.WebPolicy.LoginType = TypeValue == "0" ? LoginType.TYPE_IDPW : LoginType.TYPE_IDOTP;
                    }

                    XmlNode AutoLoginNode = LoginTypeNode.SelectSingleNode("AUTOLOGIN");
                    if (AutoLoginNode != null)
                        Common.Instance.WebPolicy.SolbeTraLogin = LoginTypeNode["AUTOLOGIN"].InnerText.ToUpper().Equals("TRUE") ? true : false;

                    XmlNode GrpServerIPNode = LoginTypeNode.SelectSingleNode("GRPSERVERIP");
                    // The group and push server IPs fall back to the main web server IP when the
                    // policy omits them. The two ports and the push domain instead keep whatever
                    // value they already had.
                    if (GrpServerIPNode != null)
                        Common.Instance.WebPolicy.GrpServerIP = LoginTypeNode["GRPSERVERIP"].InnerText;
                    else
                        Common.Instance.WebPolicy.GrpServerIP = Common.Instance.RegConfig.WebServerIP;

                    XmlNode GrpServerPortNode = LoginTypeNode.SelectSingleNode("GRPSERVERPORT");
                    if (GrpServerPortNode != null)
                        Common.Instance.WebPolicy.GrpServerPort = Convert.ToUInt16(LoginTypeNode["GRPSERVERPORT"].InnerText);

                    XmlNode PushServerIPNode = LoginTypeNode.SelectSingleNode("PUSHSERVERIP");
                    if (PushServerIPNode != null)
                        Common.Instance.WebPolicy.PushServerIp = LoginTypeNode["PUSHSERVERIP"].InnerText;
                    else
                        Common.Instance.WebPolicy.PushServerIp = Common.Instance.RegConfig.WebServerIP;

                    XmlNode PushServerPortNode = LoginTypeNode.SelectSingleNode("PUSHSERVERPORT");
                    if (PushServerPortNode != null)
                        Common.Instance.WebPolicy.PushServerPort = Int32.Parse(LoginTypeNode["PUSHSERVERPORT"].InnerText);

                    XmlNode PushServerDomainNode = LoginTypeNode.SelectSingleNode("PUSHSERVERDOMAIN");
                    if (PushServerDomainNode != null)
                        Common.Instance.WebPolicy.PushServerDomain = LoginTypeNode["PUSHSERVERDOMAIN"].InnerText;

                    return true;
                }
                else
                {
                    CyraVan.Warrning("No web server policy information");
                }
            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.ToString());
            }

            return false;
        }

        /// <summary>
        /// SSO 로그인 처리를 요청
        /// </summary>
        /// <param name="WebResponse"></param>
        /// <returns></returns>
        public bool SSO_Login(out string WebResponse)
        {
            bool loginResult = false;
            WebResponse = string.Empty;

            try
            {
                // retryIdx counts finished attempts, and each attempt without a usable passport
                // sleeps 2 s. Unless launched with /TaskAutoRun, the loop stops after 3 attempts
                // (about 6 s). With /TaskAutoRun, or when Args is null, it runs up to 90 attempts,
                // roughly 180 s.
                int retryIdx = 0;
                //# 로그인 실패 시 로컬 서버에 3회 passport 요청 후 로그인 처리 시도
                do
                {
                    CyraVan.Info(string.Format("Try to get passport [Count : {0}]", retryIdx.ToString()));

                    string jsonString;
                    // Asks a local service on port 18800 for a passport. An empty reply or an
                    // empty passport field falls through to the sleep and another attempt.
                    Common.Instance.HttpRequester.HttpRequestFunc("http://localhost:18800/getPassport", "", out jsonString);
                    if (!string.IsNullOrEmpty(jsonString))
                    {
                        JObject json = JObject.Parse(jsonString);
                        Common.SSOLoginData SSOJSon = JsonConvert.DeserializeObject<Common.SSOLoginData>(json.ToString());
                        if (!string.IsNullOrEmpty(SSOJSon.passport))
                        {
                            CyraVan.Debug(String.Format("SSO Login passport [{0}]", SSOJSon.passport));

                            // The instance, passport and agent fields are URL-encoded and version
                            // is appended as-is. Language is "ko" only when the OS culture flag is
                            // set, otherwise "en".
                            StringBuilder postData = new StringBuilder();
                            postData.Append(string.Format("instance={0}&", WebUtility.UrlEncode(SSOJSon.instance_id)));
                            postData.Append(string.Format("passport={0}&", WebUtility.UrlEncode(SSOJSon.passport)));
                            postData.Append(string.Format("agent={0}&", WebUtility.UrlEncode(SSOJSon.agent_id)));
                            postData.Append(string.Format("version={0}&", Common.Instance.ClientVersion));
                            postData.Append(string.Format("Language={0}", Common.Instance.bOsCurrentCultureKR == true ? "ko" : "en"));

                            // The loop exits after the first usable passport whatever UserLogin
                            // returns, so a rejected passport is not retried.
                            loginResult = UserLogin("cifsClientLogin.jsp", postData, out WebResponse);
                            break;
                        }
                    }

                    System.Threading.Thread.Sleep(2000);
                    retryIdx++;

                    //# 자동 실행(TaskAutoRun)이 아니면 3회 시도 후 중단
                    if (Common.Instance.Args != null && !Common.Instance.Args.ContainsKey("/TaskAutoRun"))
                    {
                        if (retryIdx == 3)
                            break;
                    }
                } while (retryIdx < 90);
            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.ToString());
                loginResult = false;
            }

            return loginResult;
        }

        /// <summary>
        /// 자동 로그인 처리를 요청
        /// </summary>
        /// <returns></returns>
        public bool SavePWAuto_Login(out string WebResponse)
        {
            bool bSSOLoginAuto = false;
            WebResponse = string.Empty;
            try
            {
                // Without a stored password no request is sent, and the method returns false with
                // WebResponse left empty.
                if (string.IsNullOrEmpty(Common.Instance.LoginPassword))
                {
                    CyraVan.Warrning("No password in local pc");
                    return bSSOLoginAuto;
                }
                StringBuilder postData = new StringBuilder();
                postData.Append(string.Format("userid={0}&", WebUtility.UrlEncode(Common.Instance.LoginID)));
                postData.Append(string.Format("passwd={0}&", WebUtility.UrlEncode(Common.Instance.LoginPassword)));
                postData.Append(string.Format("idpw=0&"));
                postData.Append(string.Format("version={0}&", Common.Instance.ClientVersion));
                postData.Append(string.Format("Language={0}", Common.Instance.bOsCurrentCultureKR == true ? "ko" : "en"));

                // Sends the stored ID and password with idpw=0 to autoClientLogin.jsp instead of
                // cifsClientLogin.jsp; UserLogin parses the reply the same way as for the other
                // methods.
                bSSOLoginAuto = UserLogin("autoClientLogin.jsp", postData, out WebResponse);
            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.ToString());
                bSSOLoginAuto = false;
            }
            return bSSOLoginAuto;
        }

        /// <summary>
        /// 지문인식으로 ID,Passwor 없이 로그인 처리를 요청
        /// </summary>
        /// <returns></returns>
        public bool Login_except_password(out string WebResponse)
        {
            bool bLoginSecond = false;
            WebResponse = string.Empty;
            try
            {
                // No password field is sent: userid, version and Language form the body, and a
                // fingerprint field is appended only under the fingerprint theme.
                StringBuilder postData = new StringBuilder();
                postData.Append(string.Format("userid={0}&", WebUtility.UrlEncode(Common.Instance.LoginID)));
                postData.Append(string.Format("version={0}&", Common.Instance.ClientVersion));
                postData.Append(string.Format("Language={0}", Common.Instance.bOsCurrentCultureKR == true ? "ko" : "en"));
                // With the fingerprint theme the stored LoginPassword is sent as the fingerprint
                // value and, like the other fields, is URL-encoded.
                if (Common.Instance.UIThema.Autologin_Fingerprint)
                    postData.Append(string.Format("&fingerprint={0}", WebUtility.UrlEncode(Common.Instance.LoginPassword)));

                // The reply goes through the same AUTH parsing in UserLogin, so success still
                // requires a RESULT other than FALSE plus all the required user fields.
                bLoginSecond = UserLogin("cifsClientLoginWithoutPW.jsp", postData, out WebResponse);
            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.ToString());
                bLoginSecond = false;
            }
            return bLoginSecond;
        }

        /// <summary>
        /// 아이디, 패스워드와 함께 로컬 IP를 전달하여 로그인 처리를 요청한다.
        /// </summary>
        /// <returns></returns>
        public bool OBVIZO_Login(out string WebResponse)
        {
            bool bLoginSecond = false;
            WebResponse = string.Empty;
            try
            {
                StringBuilder postData = new StringBuilder();
                postData.Append(string.Format("userid={0}&", WebUtility.UrlEncode(Common.Instance.LoginID)));
                postData.Append(string.Format("passwd={0}&", WebUtility.UrlEncode(Common.Instance.LoginPassword)));
                postData.Append(string.Format("idpw=0&"));
                postData.Append(string.Format("version={0}&", Common.Instance.ClientVersion));
                // Unlike IDPW_Login, Language is followed by '&' here because the URL-encoded
                // local IP is appended as the last field.
                postData.Append(string.Format("Language={0}&", Common.Instance.bOsCurrentCultureKR == true ? "ko" : "en"));
                postData.Append(string.Format("ip={0}", WebUtility.UrlEncode(Common.Instance.LocalIP)));

                bLoginSecond = UserLogin("cifsClientLogin.jsp", postData, out WebResponse);
            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.ToString());
                bLoginSecond = false;
            }
            return bLoginSecond;
        }

        /// <summary>
        /// 관리자에서 설정된 '로그인 방식'에 따른 로그인 처리
        /// </summary>
        /// <returns></returns>
        public bool IDPW_Login(LoginType type, out string WebResponse)
        {
            bool bLoginSecond = false;
            WebResponse = string.Empty;
            string idpw = type == LoginType.TYPE_IDOTP ? "6" : "0";  //# 6 : TOTP 사용, 0 : TOTP 사용 안함 [감축용으로 사용]
            try
            {
                // Any LoginType other than TYPE_IDOTP, including TYPE_FINGERPRINT, sends idpw=0.
                StringBuilder postData = new StringBuilder();
                postData.Append(string.Format("userid={0}&", WebUtility.UrlEncode(Common.Instance.LoginID)));
                postData.Append(string.Format("passwd={0}&", WebUtility.UrlEncode(Common.Instance.LoginPassword)));
                postData.Append(string.Format("idpw={0}&", idpw));
                postData.Append(string.Format("version={0}&", Common.Instance.ClientVersion));
                postData.Append(string.Format("Language={0}", Common.Instance.bOsCurrentCultureKR == true ? "ko" : "en"));

                bLoginSecond = UserLogin("cifsClientLogin.jsp", postData, out WebResponse);
            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.ToString());
                bLoginSecond = false;
            }
            return bLoginSecond;
        }

        /// <summary>
        /// 기본적인 로그인 정보를 파싱해서 WebPolicy 구조체에 로드한다.
        /// </summary>
        public bool UserLogin(string api, StringBuilder postData, out string response)
        {
            // response is handed back to the caller as the raw server text even when parsing later
            // fails and the method returns false.
            response = String.Empty;

            try
            {
                //로그인 처리 URL 호출
                Common.Instance.HttpRequester.HttpRequestFunc(string.Format("{0}{1}/{2}"
                                                                                        , Common.Instance.WebProtocal
                                                                                        , Common.Instance.RegConfig.WebServerIP
                                                                                        , api)
                                                                , postData.ToString()
                                                                , out response);

                // An empty reply counts as failure before any WebPolicy field is touched.
                if (String.IsNullOrEmpty(response))
                {
                    CyraVan.Warrning("No login information");
                    return false;
                }

                XmlDocument XmlDoc = new XmlDocument();
                XmlDoc.Load(new StringReader(response));

                // A reply without an AUTH root or a RESULT child makes the access below throw, and
                // the outer catch returns false. Only a RESULT of FALSE, ignoring case, counts as
                // a rejection; any other text proceeds as success.
                XmlNode RootNode = XmlDoc.SelectSingleNode("/AUTH");

                //로그인 성공 여부 확인
                if (RootNode["RESULT"].InnerText.ToUpper().Equals("FALSE"))
                {
                    CyraVan.Warrning("******** Login fail ********");
                    return false;
                }

                //XML 데이타 파싱
                Common.Instance.WebPolicy.Group = RootNode["GROUP"].InnerText;
                // These nodes are required, like GROUP above. If any is missing, the indexer
                // returns null, the access throws and the method returns false, with the fields
                // before it already overwritten. SESSIONTERM must also parse as an Int32.
                Common.Instance.WebPolicy.Org = RootNode["ORG"].InnerText;
                Common.Instance.WebPolicy.Name = RootNode["USERNAME"].InnerText;
                Common.Instance.WebPolicy.Duty = RootNode["USERDUTY"].InnerText;
                // The server's USERID replaces the locally entered LoginID, so later requests from
                // this class send the server's form of the ID.
                Common.Instance.LoginID = RootNode["USERID"].InnerText;
                Common.Instance.WebPolicy.MD5Password = RootNode["FPASSWD"].InnerText;
                Common.Instance.WebPolicy.SecurityKey = RootNode["ENC_KEY"].InnerText;
                Common.Instance.WebPolicy.SessionTerm = Int32.Parse(RootNode["SESSIONTERM"].InnerText);
                Common.Instance.WebPolicy.CorporationID = RootNode["CORPID"].InnerText;

                // AUTH maps without regard to case: Y to department_manager, S to administrator,
                // and anything else, including empty, to general_user.
                string sAuth = RootNode["AUTH"].InnerText.ToUpper();
                if (sAuth.Equals("Y"))
                    Common.Instance.WebPolicy.Approve = User_Auth.department_manager;
                else if (sAuth.Equals("S"))
                    Common.Instance.WebPolicy.Approve = User_Auth.administrator;
                else
                    Common.Instance.WebPolicy.Approve = User_Auth.general_user;

                // The remaining flags are optional. An absent node leaves the previous WebPolicy
                // value, and the boolean flags become true only for text equal to TRUE (or Y for
                // APPROVER), ignoring case.
                XmlNode CollectedLog = RootNode.SelectSingleNode("COLLECTIONLOG");
                if (CollectedLog != null)
                    Common.Instance.WebPolicy.CollectedLog = RootNode["COLLECTIONLOG"].InnerText.ToUpper().Equals("TRUE");

                XmlNode RANKPath = RootNode.SelectSingleNode("RANK");
                if (RANKPath != null)
                    Common.Instance.WebPolicy.Rank = RootNode["RANK"].InnerText;

                XmlNode WebLink = RootNode.SelectSingleNode("WEBLINK");
                if (WebLink != null)
                    Common.Instance.WebPolicy.UseWebLink = RootNode["WEBLINK"].InnerText.ToUpper().Equals("TRUE");

                XmlNode DRIVERPath = RootNode.SelectSingleNode("DRIVER");
                if (DRIVERPath != null)
                    Common.Instance.WebPolicy.Beginletter = RootNode["DRIVER"].InnerText.ToUpper();

                XmlNode RequestApprove = RootNode.SelectSingleNode("APPROVER");
                if (RequestApprove != null)
                    Common.Instance.WebPolicy.RequestApprove = RootNode["APPROVER"].InnerText.ToUpper().Equals("Y");

                XmlNode ISFIRST = RootNode.SelectSingleNode("ISFIRST");
                if (ISFIRST != null)
                    Common.Instance.WebPolicy.ResetPW = RootNode["ISFIRST"].InnerText.ToUpper().Equals("TRUE");

                XmlNode ShareFolder = RootNode.SelectSingleNode("SHAREFOLDER");
                if (ShareFolder != null)
                    Common.Instance.WebPolicy.UseShareFolder = ShareFolder.InnerText.ToString().ToUpper().Equals("TRUE");

                XmlNode UseRecentFile = RootNode.SelectSingleNode("USERECENTFILES");
                if (UseRecentFile != null)
                    Common.Instance.WebPolicy.UseRecentFileList = UseRecentFile.InnerText.ToString().ToUpper().Equals("TRUE");

                XmlNode UseDownload = RootNode.SelectSingleNode("DOWNLOAD_TAKEOUT_USE");
                if (UseDownload != null)
                    Common.Instance.WebPolicy.UseDownloadLinklist = UseDownload.InnerText.ToString().ToUpper().Equals("TRUE");

                XmlNode UseCollector = RootNode.SelectSingleNode("MACHINE_COLLECTION_DISPLAY");
                if (UseCollector != null)
                    Common.Instance.WebPolicy.UseCollectorlist = RootNode["MACHINE_COLLECTION_DISPLAY"].InnerText.ToUpper().Equals("TRUE");

                XmlNode DirectTransmit = RootNode.SelectSingleNode("DIRECT_TRANSMIT_USE");
                if (DirectTransmit != null)
                    Common.Instance.WebPolicy.UseSendFileMenu = RootNode["DIRECT_TRANSMIT_USE"].InnerText.ToUpper().Equals("TRUE");

                XmlNode TrustFileExplorer = RootNode.SelectSingleNode("TRUSTFILEEXPLORER_MSG");
                if (TrustFileExplorer != null)
                    Common.Instance.WebPolicy.TrustFileExplorerMsg = RootNode["TRUSTFILEEXPLORER_MSG"].InnerText;

                // Whitelist errors are caught here, so a bad list only logs a warning and does not
                // fail the login.
                try
                {
                    XmlNode COLLECTORNAMEPATH = RootNode.SelectSingleNode("WHITELIST");
                    if (COLLECTORNAMEPATH != null)
                    {
                        List<string> CollectorNamePath = new List<string>();
                        // Each child of WHITELIST contributes its inner text in document order,
                        // and the new list replaces any earlier CollectorFolderPath; an empty
                        // WHITELIST element yields an empty list.
                        XmlNode WhiteList = XmlDoc.SelectSingleNode("/AUTH/WHITELIST");
                        foreach (XmlNode Node in WhiteList.ChildNodes)
                        {
                            CollectorNamePath.Add(Node.InnerText);
                        }
                        Common.Instance.WebPolicy.CollectorFolderPath = CollectorNamePath;
                    }
                }
                catch (Exception e)
                {
                    CyraVan.Warrning("수집 폴더 생성 오류");
                    CyraVan.Exception(e.ToString());
                }

                XmlNode DEPTH2FOLDERNAMINGRULE = RootNode.SelectSingleNode("DEPTH2FOLDERNAMINGRULE");
                if (DEPTH2FOLDERNAMINGRULE != null)
                {
                    Common.Instance.WebPolicy.UseFolderNameRules = RootNode["DEPTH2FOLDERNAMINGRULE"].InnerText.ToUpper().Equals("TRUE");
                }

                XmlNode SENDFILETOPRIVATE = RootNode.SelectSingleNode("SENDFILETOPRIVATE");
                if (SENDFILETOPRIVATE != null)
                    Common.Instance.WebPolicy.UseSendFiletoPrivateFolder = RootNode["SENDFILETOPRIVATE"].InnerText.ToUpper().Equals("TRUE");

                // Runs only after a successful parse. It catches its own errors, so its outcome
                // never changes the true returned below.
                ChangePasswordPolicy();

                return true;
            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.ToString());
                return false;
            }
        }

        public void OffLineDrive_Login()
        {
        }

        private void ChangePasswordPolicy()
        {
            CyraVan.Trace2("Enter");

            try
            {
                string response = string.Empty;
                // Fetches commonConfig.jsp as JSON. UseChangePassword is set only when both result
                // and data.use_change_passwd read TRUE, ignoring case. The flag is never set back
                // to false here, so a true value from an earlier login persists.
                Common.Instance.HttpRequester.HttpRequestFunc(string.Format("{0}{1}/commonConfig.jsp"
                                                                                        , Common.Instance.WebProtocal
                                                                                        , Common.Instance.RegConfig.WebServerIP)
                                                                , ""
                                                                , out response);

                if (!string.IsNullOrEmpty(response))
                {
                    JObject json = JObject.Parse(response);
                    Common.AdministratorPolicy adminPolicy = JsonConvert.DeserializeObject<Common.AdministratorPolicy>(json.ToString());
                    CyraVan.Debug(string.Format("########### result : {0} / data : use_change_passwd : {1} / msg : {2}", adminPolicy.result, adminPolicy.data.use_change_passwd, adminPolicy.msg));

                    if ((adminPolicy.result.ToUpper().Equals("TRUE")) && (adminPolicy.data.use_change_passwd.ToUpper().Equals("TRUE")))
                        Common.Instance.WebPolicy.UseChangePassword = true;
                }
            }
            catch (Exception e)
            {
                CyraVan.Exception(e.ToString());
            }

            CyraVan.Trace2("Leave");
        }
    }
}
