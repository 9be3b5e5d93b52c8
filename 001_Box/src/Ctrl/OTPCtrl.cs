/*
 * Handles the OTP exchange with the web server and a countdown shown while the user waits.
 * OTP_Request posts the user ID with idpw=5 to cifsClientLogin.jsp and copies the AUTH reply into
 * the public properties. OTP_Confirmation reads the JSON status from autoCheck.jsp into Type,
 * Data, Errmsg and Resttime, and Otp_Cancel posts the ID to canceljson.jsp. Timer_Start and
 * Timer_Stop share the stopwatch and the progress value between a background task and the caller's
 * thread.
 */
using Box.defines;
using Newtonsoft.Json.Linq;
using GartaNo.Util;
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;

namespace Box.Ctrl
{
    public class OTPCtrl
    {
        public bool Continue { get; set; } = false;
        public string ErrorCode { get; set; } = string.Empty;
        public string Rotp { get; set; } = string.Empty;
        public string Cdtime { get; set; } = string.Empty;
        public string Maxtime { get; set; } = string.Empty;
        public string Type { get; set; } = string.Empty;
        public string Data { get; set; } = string.Empty;
        public string Errmsg { get; set; } = string.Empty;
        public string Resttime { get; set; } = string.Empty;
        /// <summary>
        /// progress runs from 180 down to 0 over 60 seconds of the stopwatch, 3 units per second;
        /// 180 is also its reset value.
        /// </summary>
        public double progress { get; set; } = 180;
        public Stopwatch stopwatch = new Stopwatch();


        //OTP 전훙 요청
        public bool OTP_Request()
        {
            bool status = false;
            try
            {
                StringBuilder postData = new StringBuilder();
                postData.Append(string.Format("userid={0}&", WebUtility.UrlEncode(Common.Instance.LoginID)));
                postData.Append(string.Format("idpw=5"));

                string response;
                Common.Instance.HttpRequester.HttpRequestFunc(string.Format("{0}{1}/cifsClientLogin.jsp"
                                                                                        , Common.Instance.WebProtocal
                                                                                        , Common.Instance.RegConfig.WebServerIP)
                                                                , postData.ToString()
                                                                , out response);

                if (!string.IsNullOrEmpty(response))
                {
                    Console.WriteLine(response.ToString());

                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.Load(new StringReader(response));

                    XmlNode node = xmlDoc.SelectSingleNode("/AUTH");
                    // CONTINUE, CODE, ROTP, CDTIME and MAXTIME are all required. A missing one
                    // throws and is caught, and the method returns false with the earlier
                    // properties already updated. Otherwise the return value mirrors Continue.
                    this.Continue = node["CONTINUE"].InnerText.ToUpper().Equals("TRUE") ? true : false;
                    this.ErrorCode = node["CODE"].InnerText;
                    this.Rotp = node["ROTP"].InnerText;
                    this.Cdtime = node["CDTIME"].InnerText;
                    this.Maxtime = node["MAXTIME"].InnerText;
                    status = Continue;
                }
            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.ToString());
                status = false;
            }
            return status;
        }

        //OTP 전송 확인
        public bool OTP_Confirmation()
        {
            try
            {
                string response;
                Common.Instance.HttpRequester.HttpRequestFunc(string.Format("{0}{1}/autologin/autoCheck.jsp", Common.Instance.WebProtocal
                                                                                            , Common.Instance.RegConfig.WebServerIP)
                                                                , string.Empty
                                                                , out response);

                if (!string.IsNullOrEmpty(response))
                {
                    // Any non-empty reply that parses as a JSON object returns true, whatever its
                    // type or errmsg. Keys absent from the reply leave the matching property null.
                    JObject json = JObject.Parse(response);
                    this.Type = (string)json["type"];
                    this.Data = (string)json["data"];
                    this.Errmsg = (string)json["errmsg"];
                    this.Resttime = (string)json["resttime"];

                    return true;
                }
            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.ToString());
                return false;
            }

            return false;
        }

        //OTP 생성취소
        public void Otp_Cancel()
        {
            try
            {
                // The response is read into a local and not inspected, so the caller gets no sign
                // of whether the cancel took effect.
                string post_data = string.Format("id={0}", WebUtility.UrlEncode(Common.Instance.LoginID));

                string response;
                Common.Instance.HttpRequester.HttpRequestFunc(string.Format("{0}{1}/autologin/canceljson.jsp"
                                                                                        , Common.Instance.WebProtocal
                                                                                        , Common.Instance.RegConfig.WebServerIP)
                                                                , post_data
                                                                , out response);
            }

            catch (Exception ex)
            {
                CyraVan.Exception(ex.ToString());
            }
        }

        public void Timer_Start()
        {
            // The loop polls once a second, e.g. at 20 s elapsed progress is 180 - 60 = 120. It
            // exits when 60 s pass, setting progress to 0, or when another caller's Timer_Stop
            // stops the stopwatch. It then calls Timer_Stop itself, which restores 180, so the 0
            // is visible only briefly.
            Task.Run(() =>
            {
                this.stopwatch.Start();
                while (this.stopwatch.IsRunning)
                {
                    TimeSpan ts = this.stopwatch.Elapsed;
                    if (ts.TotalSeconds >= 60)
                    {
                        this.progress = 0;
                        break;
                    }

                    double num = (3d * ts.TotalSeconds);
                    this.progress = 180 - num;
                    Thread.Sleep(1000);
                }
                this.Timer_Stop();
            });
        }

        public void Timer_Stop()
        {
            // Stop and Reset run only while the stopwatch is running, so a second call does
            // nothing to it; progress is reset to 180 either way.
            if (this.stopwatch.IsRunning)
            {
                this.stopwatch.Stop();
                this.stopwatch.Reset();
            }
            this.progress = 180;
        }
    }
}
