/*
 * Sends form-encoded HTTP POST requests and either returns the reply body as a string or streams
 * it into a file. Both methods build the request the same way, reject https certificates that have
 * any policy error, keep the latest request and response in instance fields, and turn a
 * WebException into a false result while logging the url and exception. Other exception types are
 * not caught here and reach the caller.
 */
using System.Text;
using System.Net;
using System.Net.Security;
using System.IO;
using System.Security.Cryptography.X509Certificates;

namespace FBHelper.Model
{
    public class HttpFuncModel
    {
        /// <summary>
        /// Replaced by every call; the callers shown create a new instance per request.
        /// </summary>
        private HttpWebRequest request;
        private HttpWebResponse response;

        /// <summary>
        /// Web Page로 값 넘기기
        /// </summary>
        /// <param name="CallUrl">호출 URL</param>
        /// <param name="postData">넘길 데이터 값</param>
        /// <param name="resultString">결과 값</param>
        /// <returns>결과-true / 실패-false</returns>
        public bool HttpRequestFunc(string CallUrl, string postData, out string resultString)
        {
            bool bReturn = false;
            resultString = string.Empty;
            try
            {
                // ASCII encoding turns any non-ASCII character into '?', so values are URL-encoded
                // before they reach postData; a null postData throws ArgumentNullException, which
                // is not caught here.
                byte[] sendData = Encoding.ASCII.GetBytes(postData);
                request = (HttpWebRequest)WebRequest.Create(CallUrl);

                // SSL 조건 AddClient를 이용하지 못해 끝에 다르게 붙여줌
                if (Common.UseSSL(CallUrl))
                {
                    // Set per request for https urls only: the handshake succeeds only when the
                    // certificate shows no chain, name or availability error.
                    request.ServerCertificateValidationCallback = (sender,
                    cert,
                    chain,
                    sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None;
                }

                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                // A new container on every call, so cookies set by one response are never sent
                // with a later request.
                request.CookieContainer = new CookieContainer();
                request.Credentials = CredentialCache.DefaultCredentials;

                // Must be set before GetRequestStream; an empty postData gives 0 and an empty
                // body.
                request.ContentLength = sendData.Length;

                Stream sendStream = request.GetRequestStream();
                sendStream.Write(sendData, 0, sendData.Length);
                sendStream.Close();

                response = (HttpWebResponse)request.GetResponse();
                // Error statuses such as 404 or 500 make GetResponse throw a WebException and land
                // in the catch, so this branch only separates 200 from other non-error codes.
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    Stream resStream = response.GetResponseStream();
                    StreamReader readStream = new StreamReader(resStream);
                    resultString = readStream.ReadToEnd();

                    readStream.Close();
                    resStream.Close();
                    bReturn = true;
                }
                else
                {
                    Common.Log.Log_Warnning(response.StatusCode.ToString());
                    bReturn = false;
                }
                response.Close();
            }
            catch (WebException ex)
            {
                // For a protocol error the status name, such as NotFound, becomes resultString;
                // timeouts or name-resolution failures carry no response and leave it empty.
                if (ex.Status == WebExceptionStatus.ProtocolError && ex.Response != null)
                {
                    HttpWebResponse _error = (HttpWebResponse)ex.Response;
                    resultString = _error.StatusCode.ToString();
                    _error.Close();
                }
                Common.Log.Log_Exception(string.Format("{0}\n{1}", CallUrl, ex.ToString()));
                bReturn = false;
            }
            return bReturn;
        }

        /// <summary>
        /// 파일 다운로드
        /// </summary>
        /// <param name="CallUrl">호출 URL</param>
        /// <param name="postData">postData</param>
        /// <param name="DownloadPath">파일 저장 경로</param>
        /// <param name="resultString">결과 문자열</param>
        /// <returns></returns>
        public bool HttpRequest_FileDownLoad(string CallUrl, string postData, string DownloadPath, out string resultString)
        {
            bool bReturn = false;

            resultString = string.Empty;
            try
            {
                // Makes sure the target folder exists; the false returned for an already existing
                // folder is ignored.
                Common.CreateDirectory(Path.GetDirectoryName(DownloadPath));
                
                byte[] sendData = Encoding.ASCII.GetBytes(postData);

                request = (HttpWebRequest)WebRequest.Create(CallUrl);

                // SSL 조건 AddClient를 이용하지 못해 끝에 다르게 붙여줌
                if (Common.UseSSL(CallUrl))
                {
                    request.ServerCertificateValidationCallback = (sender,
                    cert,
                    chain,
                    sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None;
                }

                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                request.CookieContainer = new CookieContainer();
                request.Credentials = CredentialCache.DefaultCredentials;

                request.ContentLength = sendData.Length;

                Stream sendStream = request.GetRequestStream();
                sendStream.Write(sendData, 0, sendData.Length);
                sendStream.Close();

                response = (HttpWebResponse)request.GetResponse();
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    Stream serverStream = response.GetResponseStream();

                    int FileBytes = 0;

                    // File.Create replaces any existing file at DownloadPath.
                    Stream InstallFile = File.Create(DownloadPath);

                    byte[] buffer = new byte[1024];
                    int bytesSize = 0;

                    // Copies in 1 KB chunks until Read returns 0: a 2500-byte body reads 1024,
                    // 1024, 452 and 0, leaving FileBytes at 2500; the last zero-length Write does
                    // nothing.
                    do
                    {
                        bytesSize = serverStream.Read(buffer, 0, buffer.Length);
                        InstallFile.Write(buffer, 0, bytesSize);
                        FileBytes += bytesSize;
                    } while (bytesSize > 0);

                    InstallFile.Close();
                    response.Close();

                    bReturn = true;
                }
                else
                {
                    Common.Log.Log_Warnning(response.StatusCode.ToString());
                    bReturn = false;
                }
            }
            catch (WebException ex)
            {
                if (ex.Status == WebExceptionStatus.ProtocolError && ex.Response != null)
                {
                    HttpWebResponse _error = (HttpWebResponse)ex.Response;
                    // Unlike HttpRequestFunc, every protocol error is reported as the fixed text
                    // Conflict, whatever status the server sent.
                    resultString = HttpStatusCode.Conflict.ToString();
                    _error.Close();
                }
                Common.Log.Log_Exception(string.Format("{0}\n{1}", CallUrl, ex.ToString()));
                bReturn = false;
            }
            return bReturn;
        }
    }
}
