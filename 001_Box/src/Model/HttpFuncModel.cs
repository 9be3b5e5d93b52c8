/*
 * Sends form-encoded POST requests and hands back the response body as text. Both methods build
 * the request the same way and share Common.CookieContainer, so cookies set by one call travel
 * with the next. Both return true once any response arrives and false when a WebException is
 * caught, and a 409 reply shows up for the caller as the text "Conflict". HttpRequestFunc also
 * traces the URL and body and, while a login is active, checks whether the session is still alive
 * after a failure; HttpRequestFuncTimeout skips those steps and applies a timeout given by the
 * caller.
 */
using GartaNo.Util;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows;

namespace Box.Model
{
    public class HttpFuncModel
    {
        public bool HttpRequestFunc(string CallUrl, string postData, out string resultString)
        {
            CyraVan.Trace2("Enter");
            CyraVan.Trace2(string.Format("Http request : {0}", CallUrl));
            // Stays false unless a response is received; exceptions of other types, such as a
            // UriFormatException from WebRequest.Create on a malformed URL, are not caught and
            // reach the caller.
            bool retval = false;
            resultString = "";

            try
            {
                // ASCII encoding turns any character outside the 0 to 127 range into '?', so
                // postData has to be plain URL-encoded text for the server to receive it
                // unchanged.
                ASCIIEncoding encoding = new ASCIIEncoding();
                byte[] data = encoding.GetBytes(postData);
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(CallUrl);
                if (Common.Instance.RegConfig.UseSSL)
                    request.ServerCertificateValidationCallback = delegate (object s, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors) { return sslPolicyErrors == SslPolicyErrors.None; };
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                request.CookieContainer = Common.CookieContainer;
                request.Credentials = CredentialCache.DefaultCredentials;
                // ContentLength has to be set before GetRequestStream is opened, and it is the
                // byte count of the encoded data.
                request.ContentLength = data.Length;

                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                    stream.Close();
                }

                // HttpWebRequest throws a WebException for 4xx and 5xx statuses, so this branch
                // sees only non-error codes; any of them other than 200 is logged as a warning and
                // resultString stays empty.
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    Stream responseStream = response.GetResponseStream();
                    StreamReader bodyStreamReader = new StreamReader(responseStream);

                    resultString = bodyStreamReader.ReadToEnd();

                    bodyStreamReader.Close();
                    responseStream.Close();
                }
                else
                {
                    CyraVan.Warrning(response.StatusCode.ToString());
                }
                response.Close();
                CyraVan.Trace2(resultString);
                // Set after any received response, so true means the exchange completed, not that
                // resultString holds a body: a 204 reply returns true with an empty string.
                retval = true;
            }
            catch (System.Net.WebException e)
            {
                // Only protocol errors carry a response; timeouts, name-resolution failures and
                // refused connections go straight to the logging step with resultString still
                // empty.
                if (e.Status == System.Net.WebExceptionStatus.ProtocolError && e.Response != null)
                {
                    HttpWebResponse resp = (System.Net.HttpWebResponse)e.Response;
                    if (resp.StatusCode == HttpStatusCode.Conflict)
                    {
                        // Example: a 409 reply returns false with resultString "Conflict", so
                        // callers can tell it apart from other failures, which leave resultString
                        // empty.
                        resultString = HttpStatusCode.Conflict.ToString();
                    }
                    // Closing the error response gives its connection back to the pool.
                    resp.Close();
                }
                // While logged in, a failed request may mean the session has ended; in that case
                // the main window is logged off on the UI thread with the session-expired message.
                if (Common.Instance.bLoginState && !Common.Instance.IsSessionAlive())
                {
                    Common.RunUI(() =>
                    {
                        ((MainWindow)Application.Current.MainWindow).Logoff_MainWindow(false, true, Application.Current.Resources["session_expired"] as string);
                    });
                }
                CyraVan.Exception(string.Format("{0}\n{1}", CallUrl, e.ToString()));
            }
            return retval;
        }

        /// <summary>
        /// Follows the same request path as HttpRequestFunc, with the timeout in milliseconds
        /// applied to GetRequestStream and GetResponse. When the timeout expires, a WebException
        /// with status Timeout lands in the catch and the method returns false. It does not trace
        /// the response body and does not check the session after a failure.
        /// </summary>
        public bool HttpRequestFuncTimeout(string CallUrl, string postData, int timeout, out string resultString)
        {
            CyraVan.Trace2("Enter");
            bool retval = false;
            resultString = "";
            try
            {
                ASCIIEncoding encoding = new ASCIIEncoding();
                byte[] data = encoding.GetBytes(postData);
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(CallUrl);
                if (Common.Instance.RegConfig.UseSSL)
                    request.ServerCertificateValidationCallback = delegate (object s, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors) { return sslPolicyErrors == SslPolicyErrors.None; };
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                request.CookieContainer = Common.CookieContainer;
                request.Credentials = CredentialCache.DefaultCredentials;
                request.Timeout = timeout;
                request.ContentLength = data.Length;

                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                    stream.Close();
                }

                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    Stream responseStream = response.GetResponseStream();
                    StreamReader bodyStreamReader = new StreamReader(responseStream);

                    resultString = bodyStreamReader.ReadToEnd();

                    bodyStreamReader.Close();
                    responseStream.Close();
                }
                else
                {
                    CyraVan.Warrning(response.StatusCode.ToString());
                }
                response.Close();
                retval = true;
            }
            catch (System.Net.WebException e)
            {
                if (e.Status == System.Net.WebExceptionStatus.ProtocolError && e.Response != null)
                {
                    HttpWebResponse resp = (System.Net.HttpWebResponse)e.Response;
                    if (resp.StatusCode == HttpStatusCode.Conflict)
                    {
                        resultString = HttpStatusCode.Conflict.ToString();
                    }
                    // Closing the error response gives its connection back to the pool.
                    resp.Close();
                }
                CyraVan.Exception(string.Format("{0}\n{1}", CallUrl, e.ToString()));
            }
            return retval;
        }
    }
}
