/*
 * Serves one TCP connection using a length-prefixed protocol, where each frame is a 10-byte UTF-8
 * header with a decimal length followed by that many bytes of JSON. process reads frames until the
 * listener's stop flag is raised, a read comes up short, the length is negative, or an exception
 * occurs. Each complete frame goes to processMsg, which acts on its request_type by opening
 * windows through Common.RunUI, starting folder tasks or starting shutdown, and then writes a
 * framed reply. process sets the stream and client fields, and Close releases them; the finalizer
 * also calls Close.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

using Newtonsoft.Json.Linq;
using GartaNo.Util;
using GartaNo.Const;
using System.Windows;
using System.Windows.Threading;
using Box.View;
using System.Windows.Controls;
using Box.defines;

namespace Box.Ctrl 
{
    class SocketHelper
    {
        TcpClient _mscClient = null;
        NetworkStream _stream = null;

        public SocketHelper()
        {

        }

        /// <summary>
        /// Runs Close when the object is finalized, so the stream and client are released even if
        /// the owner never calls Close.
        /// </summary>
        ~SocketHelper()
        {
            Close();
        }

        /// <summary>
        /// Closes the stream with a 500 ms timeout, then the client, and nulls both fields, so
        /// calling Close again does nothing.
        /// </summary>
        public void Close()
        {
            CyraVan.Trace2(NMConsts.Enter);

            if (_stream != null)
            {
                _stream.Close(500);
                _stream.Dispose();
                _stream = null;
            }

            if (_mscClient != null)
            {
                _mscClient.Close();
                _mscClient = null;
            }

            CyraVan.Trace2(NMConsts.Leave);
        }

        /// <summary>
        /// Blocks the caller until the read loop ends, and does not call Close itself.
        /// </summary>
        public void process(TcpClient client)
        {
            CyraVan.Trace2(NMConsts.Enter);

            _mscClient = client;
            _stream = client.GetStream();

            while (!InterprocListener.stopRequested)
            {
                try
                {
                    var bytes_header = new byte[10];
                    int total_readed = 0;
                    int readed = 0;

                    // TCP can return fewer bytes than asked for, so Read repeats until ten have
                    // arrived; a return of 0 means the peer closed the connection.
                    while (total_readed < 10)
                    {
                        readed = _stream.Read(bytes_header, total_readed, 10 - total_readed);
                        if (readed <= 0) break;

                        total_readed += readed;
                    }
                    if (total_readed != 10) break;

                    int dataLength = 0;
                    string header = System.Text.Encoding.UTF8.GetString(bytes_header);
                    // int.Parse accepts trailing spaces, so the header "42" followed by eight
                    // spaces gives 42. A non-numeric header throws, and the catch below ends the
                    // loop. A length of 0 gives an empty payload, which fails JSON parsing inside
                    // processMsg but still gets a reply.
                    dataLength = int.Parse(System.Text.Encoding.UTF8.GetString(bytes_header));

                    if (dataLength < 0) break;

                    byte[] bytes_data;
                    total_readed = 0;
                    readed = 0;

                    using (var received = new MemoryStream())
                    {
                        // The buffer is capped at 81920 bytes: a 200000-byte body arrives as reads
                        // of at most 81920 bytes each, collected in the MemoryStream.
                        var chunk = new byte[Math.Min(dataLength, 81920)];

                        while (total_readed < dataLength)
                        {
                            readed = _stream.Read(chunk, 0, Math.Min(chunk.Length, dataLength - total_readed));
                            if (readed <= 0) break;

                            received.Write(chunk, 0, readed);
                            total_readed += readed;
                        }

                        bytes_data = received.ToArray();
                    }
                    // A body cut short by a closed connection ends the loop instead of being
                    // dispatched.
                    if (dataLength != total_readed) break;

                    processMsg(bytes_data);
                }
                catch (Exception ex)
                {
                    CyraVan.Exception(ex.ToString());
                    break;
                }
            }

            CyraVan.Trace2(NMConsts.Leave);
        }

        /// <summary>
        /// Every request type is checked by its own case-sensitive if, so an unknown type does
        /// nothing except get a reply. A missing request_type, or a files value that is not an
        /// array, throws; the outer catch logs it.
        /// </summary>
        public void processMsg(byte[] bytesReceived)
        {
            CyraVan.Trace2(NMConsts.Enter);

            var send_message = "";
            try
            {
                string strRcvMessage = System.Text.Encoding.UTF8.GetString(bytesReceived, 0, bytesReceived.Length);
                JObject request = JObject.Parse(strRcvMessage);
                string requestType = (string)request["request_type"];
                // files is read for every request but used only by sendfileinternal.
                JArray files = (JArray)request["files"];

                if (requestType.Equals("DownUrl_Policy"))
                {
                    ShowDownLoadLinkUrlWindow(strRcvMessage); 
                }

                if (requestType.Equals("Send_Files"))
                {
                    try
                    {
                        Common.RunUI(() =>
                        {
                            SendFIle_Window window = new SendFIle_Window();
                            window.Owner = Common.Main_Window;
                            window.Init(strRcvMessage);
                            window.Show();
                            window.Activate();
                        });
                    }
                    catch (Exception ex)
                    {
                        CyraVan.Exception(ex.ToString());
                    }
                }

                if (requestType.Equals("sendfileinternal"))
                {
                    ShowSendFileInternalView(files);
                }
                if (requestType.Equals("createnamingrulesfolder"))
                {
                    CreateNamingRulesFolder(request);
                }
                if (requestType.Equals("ExternalExecuteBox"))
                {
                    // The forced-termination state is set inside the same delegate, before
                    // ExitClick runs.
                    Common.RunUI(() =>
                    {
                        Common.Instance.Forced_Termination_State = Forced_Terminat_Box.ExternalExcute_Shutdown;
                        ((MainWindow)Common.Main_Window).ExitClick(null, null);
                    });                    
                }
            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.ToString());
            }

            //Package the message in the length-prefixed protocol before sending
            string send_header = string.Format("{0,-10}{1}", send_message.Length, send_message);
            // With the empty reply body, the frame is "0" padded with nine spaces: ten bytes and
            // no payload.
            byte[] response = Encoding.UTF8.GetBytes(send_header);

            // The reply is written on the same stream that process reads from, once for each
            // request.
            _stream.Write(response, 0, response.Length);

            CyraVan.Trace2(NMConsts.Leave);
        }

        /// <summary>
        /// Fetches the web policy on the calling thread first. Only when that succeeds are the raw
        /// message and the policy stored in Common.Instance and the download window opened.
        /// </summary>
        private void ShowDownLoadLinkUrlWindow(string Msg)
        {
            try
            {
                if (string.IsNullOrEmpty(Msg))
                    return;
                string response = string.Empty;
                bool  blResult = DownURL_Policy(ref response);
                if(blResult)
                {
                    Common.RunUI(() =>
                    {
                        Common.Instance.DownloadLinkFilesData = Msg;
                        Common.Instance.DownloadLinkWebPolicy = response;

                        DownloadLinkWindow downloadLinkwindow = new DownloadLinkWindow();
                        downloadLinkwindow.Show();
                        downloadLinkwindow.Activate();
                    });
                }


            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.ToString());
            }
        }
        /// <summary>
        /// Window creation runs inside the Common.RunUI delegate, so the try/catch there catches
        /// failures from building the view.
        /// </summary>
        private void ShowSendFileInternalView(JArray files)
        {
            Common.RunUI(() =>
            {
                try
                {
                    var sendFileInternalView = new SendFileInternalView();
                    sendFileInternalView.Init(files);
                    sendFileInternalView.Owner = Common.Main_Window;
                    sendFileInternalView.Show();
                }
                catch (Exception ex)
                {
                    CyraVan.Exception(ex.ToString());
                }
            });
        }

        /// <summary>
        /// Reads type, folder and rename on the calling thread, then does the work in Task.Run so
        /// the reply does not wait for it. The type "create" creates Folder. Any other value
        /// renames Folder to Rename. A null type throws inside the task, and the catch logs it. A
        /// failure shows a message box; a success refreshes Windows Explorer.
        /// </summary>
        private void CreateNamingRulesFolder(JObject json)
        {
            string Type = (string)json["type"]; 
            string Folder = (string)json["folder"];
            string Rename = (string)json["rename"];

            Task.Run(() => 
            {
                try
                {
                    if (Type.Equals("create"))
                    {
                        if (!Common.Instance.BridgeWrapperController.CreateNamingRulesFolder(Folder))
                        {
                            Common.Instance.ShowMessageBox("폴더 생성에 실패하였습니다.");
                        }
                        else
                        {
                            Common.RefreshWindowsExplorer();
                        }
                    }
                    else
                    {
                        if (!Common.Instance.BridgeWrapperController.MoveNamingRulesFolder(Folder, Rename))
                        {
                            Common.Instance.ShowMessageBox("폴더명 변경에 실패하였습니다.");
                        }
                        else
                        {
                            Common.RefreshWindowsExplorer();
                        }
                    }
                }
                catch (Exception ex)
                {
                    CyraVan.Exception(ex.ToString());
                }

            });        
        }

        //웹정책 가져오기.
        public bool DownURL_Policy(ref string response)
        {
            // Returns true only when the policy request returns a non-empty JSON body whose result
            // field is true.
            CyraVan.Trace2(NMConsts.Enter);

            try
            {
                // Sends a request with an empty body to grpPolicy.jsp on the configured web
                // server; the reply body comes back through response.
                Common.Instance.HttpRequester.HttpRequestFunc($"{Common.Instance.WebProtocal}{Common.Instance.RegConfig.WebServerIP}/grpPolicy.jsp", "", out response);
                CyraVan.Debug($"Policy download URL : {response}");
                //정책 페이지 다운에 실패 하면 null
                if (!string.IsNullOrEmpty(response))
                {
                    dynamic stuff = JObject.Parse(response);
                    if ((bool)stuff.result)
                        return true;
                    else
                        return false;
                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                // Any parsing or field-access error is logged and treated as failure.
                CyraVan.Exception(ex.ToString());
                return false;
            }
        }
        /// <summary>
        /// Picks the largest unit the value reaches, using powers of 1024. The "##.##" format drops
        /// trailing zeros: 1536 gives "1.5 KB" and 1048576 gives "1 MB". Values below 1024 print
        /// the raw number, so 512 gives "512 Bytes". Zero, negative values and NaN fail every test
        /// and keep "0 Bytes".
        /// </summary>
        public string GetFileSize(double byteCount)
        {
            CyraVan.Trace2(NMConsts.Enter);
            string size = "0 Bytes";

            try
            {
                if (byteCount >= 1073741824.0)
                    size = String.Format("{0:##.##}", byteCount / 1073741824.0) + " GB";
                else if (byteCount >= 1048576.0)
                    size = String.Format("{0:##.##}", byteCount / 1048576.0) + " MB";
                else if (byteCount >= 1024.0)
                    size = String.Format("{0:##.##}", byteCount / 1024.0) + " KB";
                else if (byteCount > 0 && byteCount < 1024.0)
                    size = byteCount.ToString() + " Bytes";

            }
            catch (Exception ex)
            {
                 CyraVan.Exception(ex.ToString());
            }

            CyraVan.Trace2(NMConsts.Leave);
            return size;
        }


    }
}
