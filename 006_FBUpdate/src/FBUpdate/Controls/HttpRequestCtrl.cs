using System;
using System.IO;
using System.Net;
using System.Text;
using GartaNo.Util;

namespace FBUpdate.Controls
{
    public class HttpRequestCtrl
    {
        /// <summary>
        /// 웹 요청 함수
        /// </summary>
        /// <param name="CallUrl"></param>
        /// <param name="postData"></param>
        /// <param name="resultString"></param>
        /// <returns></returns>
        public bool HttpRequestFunc(string CallUrl, string postData, out string resultString)
        {
            CyraVan.Trace2("Enter");
            CyraVan.Trace2(string.Format("Http request : {0}?{1}", CallUrl, postData));
            bool bRet = false;
            resultString = "";
            try
            {
                byte[] sendData = UTF8Encoding.ASCII.GetBytes(postData);
                HttpWebRequest httpRequest = WebRequest.Create(CallUrl) as HttpWebRequest;
                httpRequest.Method = "POST";
                httpRequest.ContentType = "application/x-www-form-urlencoded";
                httpRequest.CookieContainer = _CookieContainer;
                httpRequest.Credentials = CredentialCache.DefaultCredentials;
                httpRequest.ContentLength = sendData.Length;
                Stream requestStream = httpRequest.GetRequestStream();
                requestStream.Write(sendData, 0, sendData.Length);
                requestStream.Close();

                HttpWebResponse httpResponse = httpRequest.GetResponse() as HttpWebResponse;
                if (httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    Stream responseStream = httpResponse.GetResponseStream();
                    StreamReader streamReader = new StreamReader(responseStream);
                    resultString = streamReader.ReadToEnd();
                    streamReader.Close();
                    responseStream.Close();
                }
                else
                    CyraVan.Warrning(httpResponse.StatusCode.ToString());
                httpResponse.Close();
                bRet = true;
            }
            catch (WebException we)
            {
                if (we.Status == WebExceptionStatus.ProtocolError && we.Response != null)
                {
                    var tt = we.Response as HttpWebResponse;
                    if (tt.StatusCode == HttpStatusCode.Conflict)
                        resultString = HttpStatusCode.Conflict.ToString();
                }

                CyraVan.Exception(string.Format("{0}\n{1}", CallUrl, we.ToString()));

            }
            return bRet;
        }

        public bool HttpFileDownload(string DownloadPath, string CallUrl, string postData, Model.UpdateFileModel file)
        {
            CyraVan.Trace2("Enter");
            try
            {
                byte[] sendData = UTF8Encoding.ASCII.GetBytes(postData.ToString());

                HttpWebRequest httpRequest = WebRequest.Create(CallUrl) as HttpWebRequest;

                httpRequest.Method = "POST";
                httpRequest.ContentType = "application/x-www-form-urlencoded";
                httpRequest.ContentLength = sendData.Length;
                httpRequest.CookieContainer = new CookieContainer();
                httpRequest.Credentials = CredentialCache.DefaultCredentials;
                Stream requestStream = httpRequest.GetRequestStream();
                requestStream.Write(sendData, 0, sendData.Length);
                requestStream.Close();

                HttpWebResponse httpResponse = httpRequest.GetResponse() as HttpWebResponse;

                if (httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    Stream responseStream = httpResponse.GetResponseStream();

                    int totalBytes = 0;
                    int toGo = 0;
                    Stream toWrite = File.Create(DownloadPath);
                    int bytesSize = 0;
                    byte[] downBuffer = new byte[1024];
                    file.Progress = 0;
                    while ((bytesSize = responseStream.Read(downBuffer, 0, downBuffer.Length)) > 0)
                    {
                        toWrite.Write(downBuffer, 0, bytesSize);
                        totalBytes += bytesSize;
                        toGo = (int)((totalBytes / (double)int.Parse(file.Byte)) * 100);
                        file.Progress = toGo;
                        Console.WriteLine(string.Format("{0} [{1}%]", file.FileName, file.Progress.ToString()));
                    }
                    file.Progress = 100;
                    toWrite.Close();
                    httpResponse.Close();
                }

            }
            catch (Exception ee)
            {
                CyraVan.Exception(ee.ToString());
                return false;
            }
            CyraVan.Trace2("Leave");
            return true;
        }

        private CookieContainer _CookieContainer { get; set; } = new CookieContainer();
    }
}
