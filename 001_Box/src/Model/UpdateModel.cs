/*
 * Compares installed program files against a list the web server publishes and refreshes the
 * updater itself. HttpUpdateFileCheck posts to currentFiles.jsp, walks the returned FILELIST, and
 * uses MD5 to compare each file for this OS architecture with its copy under Program Files. A
 * missing or changed FBUpdate.exe is downloaded at once through UpdateFileDownload. That method
 * receives the expected hash through the expectedFileMD5 field, verifies it, and then calls
 * UpdateFile_Copy to move the file into place. Any other missing or changed file only sets the
 * returned flag. IsPathUnderFolder checks every path before anything is written.
 */
using Box.ViewModel;
using GartaNo.Util;
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;

namespace Box.Model
{
    public class UpdateModel
    {
        /// <summary>
        /// Combines the base directory with UPDATE twice, giving a nested UPDATE\UPDATE folder. The
        /// download methods below use Common.Instance.StartUpPath plus UPDATE instead.
        /// </summary>
        public string UpdateFolderPath { get; set; } =
            string.Format(@"{0}\UPDATE", AppDomain.CurrentDomain.BaseDirectory) + @"\UPDATE";

        /// <summary>
        /// Carries the server's hash from HttpUpdateFileCheck to the next UpdateFileDownload call.
        /// It must be set right before that call, and the download reads and clears it.
        /// </summary>
        private string expectedFileMD5;

        /// <summary>
        /// Creates UpdateFolderPath if it does not exist yet. Directory.CreateDirectory also
        /// creates any missing parent folders.
        /// </summary>
        public UpdateModel()
        {
            DirectoryInfo dirInfo = new DirectoryInfo(UpdateFolderPath);
            if (!dirInfo.Exists)
                Directory.CreateDirectory(UpdateFolderPath);
        }

        /// <summary>
        /// Returns true when at least one file other than FBUpdate.exe is missing locally or has a
        /// different MD5. An empty response, a response starting with "error", or a list with no
        /// matching files returns false. If an exception occurs, the method returns whatever it had
        /// found before that point, so a failure after a flagged file still returns true.
        /// </summary>
        public bool HttpUpdateFileCheck()
        {
            CyraVan.Trace2("Enter");
            bool CheckVer = false;
            string responseVal = string.Empty;

            try
            {
                //currentFiles.jsp 서버요청
                Common.Instance.HttpRequester.HttpRequestFunc(string.Format(@"{0}{1}/admin/jsp/smartupdate/currentFiles.jsp", Common.Instance.WebProtocal, Common.Instance.RegConfig.WebServerIP),
                    "product_nm=box", out responseVal);

                if (!string.IsNullOrEmpty(responseVal) && !responseVal.StartsWith("error"))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(new StringReader(responseVal));
                    // Each FILE node must hold all six child elements. If one is missing, the
                    // indexer returns null, the InnerText access throws, and the rest of the list
                    // is not examined.
                    foreach (XmlNode node in doc.SelectNodes("/FILELIST/FILE"))
                    {
                        string FileN = node["NAME"].InnerText;
                        string FileM = node["MD5"].InnerText;
                        string FileOS = node["OS"].InnerText;
                        string FileNum = node["FILE_NO"].InnerText;
                        string FilePath = node["PATH"].InnerText;
                        string FileEtc = node["ETC"].InnerText;

                        // Skips entries built for the other architecture: "x32" on a 64-bit OS and
                        // "x64" on a 32-bit OS. Any other OS value, including an empty one, is
                        // checked on both.
                        if (Environment.Is64BitOperatingSystem)
                        {
                            if (FileOS.Equals("x32"))
                                continue;
                        }
                        else
                        {
                            if (FileOS.Equals("x64"))
                                continue;
                        }

                        // The server's PATH is relative to the Program Files folder. For example,
                        // PATH "App\bin" and NAME "a.dll" give <ProgramFiles>\App\bin\a.dll.
                        string file = string.Format(@"{0}\{1}\{2}", Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), FilePath, FileN);
                        FileInfo finfo = new FileInfo(file);

                        // A missing file and a hash mismatch are handled the same way. The server
                        // MD5 is upper-cased to match GetMD5HashFromFile's upper-case hex. A
                        // failed hash returns an empty string, so an unreadable local file counts
                        // as changed.
                        if (!finfo.Exists)
                        {
                            // Only the updater executable is fetched here. Its hash is stored
                            // first because UpdateFileDownload takes it from the field, not from a
                            // parameter.
                            if (FileN.Equals(@"FBUpdate.exe"))
                            {
                                expectedFileMD5 = FileM;
                                UpdateFileDownload(FileNum, FileN, FilePath, FileEtc);
                            }
                            else
                            {
                                string newmsg = string.Format(@"업데이트 파일 [추가 {0}]", file);
                                CyraVan.Info(newmsg);
                                CheckVer = true;
                            }
                        }
                        else if (FileM.ToUpper().Equals(GetMD5HashFromFile(file)) == false) // 해쉬값 비교
                        {
                            if (FileN.Equals(@"FBUpdate.exe"))
                            {
                                expectedFileMD5 = FileM;
                                UpdateFileDownload(FileNum, FileN, FilePath, FileEtc);
                            }
                            else
                            {
                                string changemsg = string.Format(@"업데이트 파일 [변경 {0}]", file);
                                CyraVan.Info(changemsg);
                                CheckVer = true;
                            }
                        }
                    }
                }
                CyraVan.Trace2("Leave");
            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.ToString());
                return CheckVer;
            }

            return CheckVer;
        }

        /// <summary>
        /// FILENUM값으로 서버의 파일을 PC의 UPDATE폴더에 다운로드 후 설치 경로로 복사
        /// </summary>
        public void UpdateFileDownload(string FileNum, string FileName, string FilePath, string Etc)
        {
            bool isDownload = false;
            // Takes the expected hash and clears the field immediately. A later call made without
            // a fresh hash then skips verification instead of reusing a stale one.
            string expectedMD5 = expectedFileMD5;
            expectedFileMD5 = null;

            try
            {
                HttpWebRequest req;
                HttpWebResponse wbRes;
                StringBuilder sbRequest = new StringBuilder();

                string downloadFolder = string.Format(@"{0}UPDATE", Common.Instance.StartUpPath);
                string downloadPath = string.Format(@"{0}UPDATE\{1}", Common.Instance.StartUpPath, FileName);
                string programFiles = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
                string targetPath = string.Format(@"{0}\{1}\{2}", programFiles, FilePath, FileName);
                // Both paths are validated before any request is sent. A server-supplied name such
                // as "..\x.exe" that resolves outside the UPDATE folder or Program Files aborts
                // with an IOException and shows the failure message.
                if (!IsPathUnderFolder(downloadPath, downloadFolder) || !IsPathUnderFolder(targetPath, programFiles))
                    throw new IOException(string.Format("Invalid update file path: {0}\\{1}", FilePath, FileName));

                req = (HttpWebRequest)WebRequest.Create(string.Format(@"{0}{1}/admin/jsp/smartupdate/download.jsp", Common.Instance.WebProtocal, Common.Instance.RegConfig.WebServerIP));
                // FileNum is URL-encoded, so the body is plain ASCII and ContentLength matches the
                // bytes written.
                sbRequest.Append(string.Format("no={0}", WebUtility.UrlEncode(FileNum)));

                byte[] bytes = Encoding.ASCII.GetBytes(sbRequest.ToString());
                // With SSL on, the callback accepts the server certificate only when the SSL
                // policy check reported no errors.
                if (Common.Instance.RegConfig.UseSSL)
                    req.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(
                        (object sender, X509Certificate certificate, X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors) => { return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None; });
                req.CookieContainer = Common.CookieContainer;
                req.Method = @"POST";
                req.ContentType = @"application/x-www-form-urlencoded";
                req.ContentLength = bytes.Length;
                req.Credentials = CredentialCache.DefaultCredentials;

                Stream os = req.GetRequestStream();
                os.Write(bytes, 0, bytes.Length); //Push it out there

                os.Close();

                wbRes = (HttpWebResponse)req.GetResponse();

                // Error statuses make GetResponse throw and reach the catch. A non-error status
                // other than OK leaves isDownload false and shows no message.
                if (wbRes.StatusCode == HttpStatusCode.OK)
                {
                    // 업그레이드 파일저장
                    Stream resstream = wbRes.GetResponseStream();

                    int iTotalSize = 0;
                    Stream file = File.Create(downloadPath);
                    byte[] body = new byte[1024];
                    int bytesRead;

                    // Copies the response body in 1024-byte chunks until Read returns 0 at the end
                    // of the stream.
                    do
                    {
                        bytesRead = resstream.Read(body, 0, body.Length);
                        file.Write(body, 0, bytesRead);
                        iTotalSize += bytesRead;
                    } while (bytesRead > 0);

                    file.Close();
                    wbRes.Close();
                    // Verification runs only when an expected hash was handed over. On a mismatch,
                    // the downloaded file is deleted before throwing, so UpdateFile_Copy never
                    // sees it.
                    if (!string.IsNullOrEmpty(expectedMD5) && !expectedMD5.ToUpper().Equals(GetMD5HashFromFile(downloadPath)))
                    {
                        File.Delete(downloadPath);
                        throw new IOException(string.Format("Update file hash mismatch: {0}", FileName));
                    }
                    isDownload = true;
                }
            }
            catch (Exception ex)
            {
                isDownload = false;
                CyraVan.Exception(ex.ToString());
                // Every failure, including a failed path check or hash check, ends in the same
                // "Update fail" message box.
                Common.Instance.ShowMessageBox(System.Windows.Application.Current.Resources["Update fail"] as string, null, Message_ViewModel.ButtonType.TYPE_OK, "", false);
            }

            // Copying happens only after the whole file has been written and any expected hash has
            // matched. Errors during the copy are handled inside UpdateFile_Copy.
            if (isDownload)
                UpdateFile_Copy(FileName, FilePath, Etc);
        }

        /// <summary>
        /// Moves a downloaded file from the StartUpPath UPDATE folder to Program Files\FilePath,
        /// overwriting any existing file, and then deletes the download. Both paths are checked
        /// again because the method is public and may be called without UpdateFileDownload. A
        /// missing source does nothing, and errors are only logged.
        /// </summary>
        public void UpdateFile_Copy(string FileName, string FilePath, string Etc)
        {
            try
            {
                CyraVan.Trace2("Enter");

                string SrcPath = string.Format(@"{0}UPDATE\{1}", Common.Instance.StartUpPath, FileName);
                if (!IsPathUnderFolder(SrcPath, string.Format(@"{0}UPDATE", Common.Instance.StartUpPath)))
                    throw new IOException(string.Format("Invalid update file name: {0}", FileName));
                FileInfo FInfo = new FileInfo(SrcPath);
                if (FInfo.Exists)
                {
                    string programFiles = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
                    string TargetPath = string.Format(@"{0}\{1}\{2}", programFiles, FilePath, FileName);
                    if (!IsPathUnderFolder(TargetPath, programFiles))
                        throw new IOException(string.Format("Invalid update file path: {0}\\{1}", FilePath, FileName));
                    FInfo.CopyTo(TargetPath, true);
                    FInfo.Delete();
                }
            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.ToString());
            }

            CyraVan.Trace2("Leave");
        }

        /// <summary>
        /// Both paths are resolved with GetFullPath first, so ".." segments are removed before the
        /// test. The comparison ignores case and puts exactly one trailing backslash on the base.
        /// As a result, &lt;ProgramFiles&gt;2\x does not count as being under &lt;ProgramFiles&gt;.
        /// </summary>
        private static bool IsPathUnderFolder(string path, string baseFolder)
        {
            string fullBase = Path.GetFullPath(baseFolder).TrimEnd('\\', '/') + @"\";
            return Path.GetFullPath(path).StartsWith(fullBase, StringComparison.OrdinalIgnoreCase);
        }

        #region md5 해쉬값
        /// <summary>
        /// Returns the file's MD5 as 32 upper-case hex characters, with BitConverter's dashes
        /// removed; for example, bytes 0A FF give "0AFF". On any error it logs and returns an empty
        /// string, which never equals a real hash.
        /// </summary>
        public string GetMD5HashFromFile(string fileName)
        {
            try
            {
                using (var md5 = MD5.Create())
                {
                    using (var stream = File.OpenRead(fileName))
                    {
                        return BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", string.Empty);
                    }
                }
            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.ToString());

                return "";
            }
        }
        #endregion
    }
}
