/*
 * Accepts TCP connections on the loopback address at a fixed port and gives each client its own
 * thread, which calls SocketHelper.process on it. createListener blocks its caller in the accept
 * loop until the static stopRequested flag is seen. It then stops the listener, sets stopped and
 * clears stopRequested. The flags are static and volatile, so every instance and thread sees the
 * same values.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;


namespace Box.Ctrl
{
    class InterprocListener
    {
        /// <summary>
        /// Read only after an accept returns, so a blocked loop notices a stop request only when
        /// the next connection arrives.
        /// </summary>
        public static volatile bool stopRequested = false;
        public static volatile bool stopped = false;
        public const int port = 10085;
        private TcpListener _tcpListener = null;

        public InterprocListener()
        {
        }

        ~InterprocListener()
        {
            StopListener();
        }

        public void createListener()
        {
            
            GartaNo.Util.CyraVan.Trace2("Enter", "createListener");
            IPAddress ipAddr = IPAddress.Parse("127.0.0.1");

            try
            {
                // Releases any earlier listener held by this instance before binding the port
                // again.
                StopListener();
                _tcpListener = new TcpListener(ipAddr, InterprocListener.port);

                _tcpListener.Start();
            }
            catch (Exception e)
            {
                GartaNo.Util.CyraVan.Exception(e.ToString(), "createListener");
                // Not listening (the port is taken): no accept loop.
                _tcpListener = null;
            }


            while (stopRequested == false && _tcpListener != null)
            {
                try
                {
                    Thread.Sleep(10);
                    TcpClient tcpClient = _tcpListener.AcceptTcpClient();
                    // A connection accepted after a stop request is closed instead of served, so
                    // any connection can wake the loop to exit.
                    if (stopRequested == true)
                    {
                        if (tcpClient.Connected) tcpClient.Close();
                        break;
                    }

                    // Exceptions inside the client thread are logged there rather than left
                    // unhandled on that thread.
                    new Thread(delegate ()
                    {
                        try
                        {
                            SocketHelper process = new SocketHelper();
                            process.process(tcpClient);
                        }
                        catch (Exception e)
                        {
                            GartaNo.Util.CyraVan.Exception(e.ToString(), "createListener");
                        }
                    }).Start();
                }
                catch (Exception e)
                {
                    GartaNo.Util.CyraVan.Exception(e.ToString(), "createListener");
                }
            }

            StopListener();

            stopped = true;
            // Cleared so a later createListener call enters its loop again.
            stopRequested = false;
            GartaNo.Util.CyraVan.Trace2("Leave", "createListener");
        }

        public void StopListener()
        {
            GartaNo.Util.CyraVan.Trace2("Enter", "StopListener");
            // Makes repeated calls a no-op once the listener is gone.
            if (_tcpListener == null)
            {
                return;
            }
            _tcpListener.Stop();
            _tcpListener = null;
            Thread.Sleep(1000);
            GartaNo.Util.CyraVan.Trace2("Enter", "StopListener");
        }
    }
}
