/*
 * Wraps a command-line tool and the Windows registry so callers can install, start, stop and query
 * a drive-mounting service and run the tool's account, app-allow-list, revision, session and event
 * commands. Init reads the tool's path and the service's stored drive, server and port from HKLM
 * into fields and properties that later calls use, and _boxMega names the executable every command
 * method launches. Each command method builds an argument string, runs it through
 * ConsoleExcute.Exec, and folds the outcome into a ResponseModel whose Result, ExitCode and Msg
 * carry success, the tool's exit code, and either its first output line or a fixed error text.
 * Status methods check the service through NMServiceAPI, and check the mount through the service's
 * registry values and Directory.Exists.
 */
using MegaHelper.Model;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.ServiceProcess;
using System.Text;
using System.Windows.Media.Imaging;

namespace MegaHelper
{
    /// <summary>
    /// Holds no lock or handle between calls: every method opens and closes its own registry key or
    /// ConsoleExcute run, and the only state kept across calls is the tool path in _boxMega and the
    /// values Init copies into the public properties.
    /// </summary>
    public class BoxMegaHelper
    {
        /// <summary>
        /// Install key under HKLM; its default value holds the install folder and its "fbmega"
        /// value holds the full path of the tool executable.
        /// </summary>
        private readonly string Reg_InstallRoot = @"Software\Eldadex\FilingBox MEGA2 v2";
        /// <summary>
        /// Service key under HKLM holding the Drive, Server, Port and Message values; getMountState
        /// reaches the same key by building its path from _serviceName.
        /// </summary>
        private readonly string Reg_ServiceRoot = @"SYSTEM\CurrentControlSet\Services\FBMEGAS";

        /// <summary>
        /// Starts as a bare file name, so until Init or isCompleted_InstallBoxMega replace it with
        /// a registry path that exists on disk, Exec is handed only the name and the tool is
        /// located by however ConsoleExcute resolves it.
        /// </summary>
        private string _boxMega = "fbmegas.exe";
        /// <summary>
        /// Name used both with NMServiceAPI to probe the service and as the last segment of the
        /// registry path in getMountState.
        /// </summary>
        private string _serviceName = "FBMEGAS";

        /// <summary>
        /// Raw Drive value from the service key; it can become null when Init finds the key but not
        /// the value, because the `as string` cast yields null.
        /// </summary>
        public string Drive { get; private set; } = string.Empty;
        /// <summary>
        /// Set only by isMountedDrive, to the "X:\" form returned by getMountState.
        /// </summary>
        public string MountLetter { get; private set; } = string.Empty;
        public string ServerIP { get; private set; } = string.Empty;
        /// <summary>
        /// Stays 0 until Init reads a Port value from the service key.
        /// </summary>
        public ushort ServerPort { get; private set; } = 0;

        /// <summary>
        /// Init runs here so the properties and the tool path reflect the registry as soon as the
        /// object exists.
        /// </summary>
        public BoxMegaHelper()
        {
            Init();
        }

        /// <summary>
        /// Reads the two registry keys in separate try blocks, so a failure on the install key
        /// still lets the service key be read; every exception is only traced, leaving the earlier
        /// values in place.
        /// </summary>
        public void Init()
        {
            RegistryKey rk = null;
            try
            {
                // OpenSubKey returns null when the key is absent; in that case nothing changes and
                // the default tool name is kept.
                rk = Registry.LocalMachine.OpenSubKey(Reg_InstallRoot);
                if (rk != null)
                {
                    string filepath = rk.GetValue("fbmega") as string;
                    // The tool path is replaced only when the value is non-blank and points at a
                    // file that exists, so a stale registry entry cannot replace a usable default.
                    if (string.IsNullOrWhiteSpace(filepath) == false && File.Exists(filepath))
                    {
                        _boxMega = filepath;
                    }

                    rk.Close();
                    // Clearing rk after Close keeps the finally block from closing the same key a
                    // second time.
                    rk = null;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
            }
            finally
            {
                if (rk != null)
                    rk.Close();
            }

            // Reset so the finally below does not act on the key from the first block.
            rk = null;
            try
            {
                rk = Registry.LocalMachine.OpenSubKey(Reg_ServiceRoot);
                if (rk != null)
                {
                    // Values that are missing or not strings become null here rather than
                    // throwing.
                    Drive = rk.GetValue("Drive") as string;
                    ServerIP = rk.GetValue("Server") as string;
                    // A missing Port value falls back to 0, which leaves ServerPort at 0.
                    object oPort = rk.GetValue("Port", 0);
                    // Unboxing to int works only for a DWORD value; any other registry type throws
                    // InvalidCastException, which the catch traces, leaving Drive and ServerIP set
                    // but ServerPort unchanged.
                    int iPort = (int)oPort;
                    // The cast keeps the low 16 bits, so 8080 stays 8080 while 70000 becomes 4464
                    // (70000 - 65536).
                    ServerPort = (ushort)iPort;
                    rk.Close();
                    rk = null;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
            }
            finally
            {
                if (rk != null)
                    rk.Close();
            }
        }

        /// <summary>
        /// Appends one timestamped line to a daily log file in a fixed folder under C:\ProgramData,
        /// creating the folder and the file on first use.
        /// </summary>
        public void WriteToFile(string Message)
        {

            string path = "C:\\ProgramData\\Eldadex\\FilingBox Mega\\Logs";
            string data = "[";
            // Produces a line shaped "[yyyy-MM-dd HH:mm:ss] message" using local time with 24-hour
            // clock.
            string messageData = data + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "] " + Message;
            // CreateDirectory also creates any missing parent folders in the path, so the whole
            // chain is built on the first call.
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            // The file name takes the current culture's short date with every '/' replaced by '_',
            // so the name has no path separators; cultures whose short date uses '-' or '.' keep
            // those characters as they are.
            string filepath = path + "\\ControllerLog_" + DateTime.Now.Date.ToShortDateString().Replace('/', '_') + ".txt";

            // Creating and appending are split only by whether the file exists; both paths write
            // the same single line.
            if (!File.Exists(filepath))
            {
                using (StreamWriter sw = File.CreateText(filepath))
                {
                    // Only the WriteLine call is inside the try, so a write failure is ignored
                    // while errors from opening the file reach the caller.
                    try
                    {
                        sw.WriteLine(messageData);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            else
            {
                using (StreamWriter sw = File.AppendText(filepath))
                {
                    try
                    {
                        sw.WriteLine(messageData);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Checks that the install key names an existing folder and an existing tool file, and on
        /// success switches _boxMega to that file; ExitCode is 0 for success and -1 for either
        /// missing item.
        /// </summary>
        public ResponseModel isCompleted_InstallBoxMega()
        {
            ResponseModel ret = new ResponseModel();
            // Result starts false, so a missing install key returns false with ExitCode and Msg
            // left at their defaults.
            ret.Result = false;

            RegistryKey rk = null;
            try
            {
                rk = Registry.LocalMachine.OpenSubKey(Reg_InstallRoot);
                if (rk != null)
                {
                    // GetValue(null) reads the key's default value, taken here as the install
                    // folder; if it or the "fbmega" value is missing, ToString throws and the
                    // catch sets the "cannot be checked" message instead.
                    var ed = rk.GetValue(null).ToString();
                    var dffew = rk.GetValue("fbmega").ToString();
                    bool isHas = Directory.Exists(ed);
                    bool isHas2 = File.Exists(dffew);


                    // First test: a blank or missing install folder yields ExitCode -1 and a
                    // message that the program's install path does not exist.
                    if (string.IsNullOrWhiteSpace(ed) || Directory.Exists(ed) == false)
                    {
                        ret.ExitCode = -1;
                        ret.Result = false;
                        ret.Msg = "프로그램 설치경로가 존재하지 않습니다.";
                    }
                    else if (string.IsNullOrWhiteSpace(ed) || File.Exists(dffew) == false)
                    {
                        ret.ExitCode = -1;
                        ret.Result = false;
                        ret.Msg = "프로그램 모듈을 찾을 수 없습니다.";
                    }
                    else
                    {
                        // From here on every command method launches this full path rather than
                        // the bare default name.
                        _boxMega = dffew;
                        ret.ExitCode = 0;
                        ret.Result = true;
                    }
                    rk.Close();
                    rk = null;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
                // Exceptions leave ExitCode at its default and report only this fixed message; the
                // details go to Trace.
                ret.Msg = "Installation information cannot be checked.";
                ret.Result = false;
            }
            finally
            {
                if (rk != null)
                    rk.Close();
            }

            return ret;
        }

        /// <summary>
        /// Returns true only when the service key holds a non-blank Drive, a non-blank Server and a
        /// port above 0, and at least one of them differs from the arguments; an absent key or
        /// incomplete stored values give false, so "nothing stored" reads as "not different".
        /// </summary>
        public bool isDifferentMountInfo(string letter, string ip, ushort port)
        {
            bool result = false;

            RegistryKey rk = null;
            try
            {
                rk = Registry.LocalMachine.OpenSubKey(Reg_ServiceRoot);
                if (rk != null)
                {
                    // Drive is compared as stored, and getMountState treats this same value as a
                    // bare letter, so callers compare with a letter such as "Z" rather than "Z:\".
                    string drive = rk.GetValue("Drive") as string;
                    string addr = rk.GetValue("Server") as string;
                    object oPort = rk.GetValue("Port", Microsoft.Win32.RegistryValueKind.DWord);
                    // Narrowed to ushort the same way as in Init, so only the low 16 bits of the
                    // stored port take part in the comparison.
                    ushort iPort = (ushort)((int)oPort);

                    if (string.IsNullOrWhiteSpace(drive) == false && string.IsNullOrWhiteSpace(addr) == false && iPort > 0)
                    {
                        // Letter and server compare case-insensitively under the current culture,
                        // the port exactly; e.g. stored Drive "Z" and port 9000 against "z" and
                        // 9000 with the same server gives false, while port 9001 gives true.
                        if (drive.Equals(letter, StringComparison.CurrentCultureIgnoreCase) == false ||
                            addr.Equals(ip, StringComparison.CurrentCultureIgnoreCase) == false ||
                            iPort != port)
                            result = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
            }
            finally
            {
                if (rk != null)
                    rk.Close();
            }

            return result;
        }

        /// <summary>
        /// Reports success only when the service is Running, its registry says mounted, and the
        /// mount root exists on disk; Result stays false with no message when any of these is not
        /// met without an exception.
        /// </summary>
        public ResponseModel isCompleted_ServiceExecution_AND_Mounted()
        {
            ResponseModel ret = new ResponseModel();
            ret.Result = false;

            try
            {
                // getServiceState returns Stopped both for a stopped service and for one that
                // cannot be opened, so either case skips the mount check.
                if (getServiceState() == ServiceControllerStatus.Running)
                {
                    string mountDrive = string.Empty;
                    bool isMounted = false;

                    // 서비스가 실행중인지
                    // 서비스가 실행중이지 않으면 오류
                    if (getMountState(out mountDrive, out isMounted))
                    {
                        // 마운트가 되었는지
                        if (isMounted && string.IsNullOrWhiteSpace(mountDrive) == false)
                        {
                            string driveRoot = string.Format(@"{0}://", mountDrive);
                            // mountDrive already has the "X:\" form from getMountState, so this
                            // tests the drive root directly.
                            if (Directory.Exists(mountDrive))
                            {
                                ret.Result = true;
                                ret.ExitCode = 0;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
                ret.Msg = "Failed to check of start service and mounted.";
                ret.Result = false;
            }
            finally
            {
                // Only a successful check re-runs Init, refreshing Drive, ServerIP, ServerPort and
                // the tool path from the registry now that the service is known to be up.
                if (ret.Result)
                    Init();
            }

            return ret;
        }

        /// <summary>
        /// 지정한 dir이 마운트된 drive의 경우만 True
        /// </summary>
        public bool isMountedDrive(string dir)
        {
            // Blank or null input is rejected before any registry access.
            if (string.IsNullOrWhiteSpace(dir))
                return false;

            string letter = string.Empty;
            bool isMounted = false;

            // 서비스가 실행중인지
            // 서비스가 실행중이지 않으면 오류
            if (getMountState(out letter, out isMounted))
            {
                // 마운트가 되었는지
                if (isMounted)
                {
                    // Side effect: every call that finds the drive mounted overwrites MountLetter,
                    // even when the answer for dir is false.
                    MountLetter = letter;

                    bool result = false;
                    string driveRoot;

                    try
                    {
                        driveRoot = dir;

                        // Prefix test against "X:\" ignoring case: with letter "Z:\",
                        // "z:\docs\a.txt" gives true, "C:\docs" gives false, and a bare "Z:" gives
                        // false because it lacks the backslash.
                        result = driveRoot.StartsWith(MountLetter, StringComparison.InvariantCultureIgnoreCase);
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine(ex.ToString());
                    }
                    finally
                    {
                    }

                    return result;
                }
            }

            // Also reached when getMountState fails or reports the drive as not mounted.
            return false;
        }

        /// <summary>
        /// The bool result only says the registry read did not throw; an absent service key still
        /// returns true with letter empty and isMounted false, so callers must test the out values
        /// too.
        /// </summary>
        public bool getMountState(out string letter, out bool isMounted)
        {
            bool result = false;
            letter = string.Empty;
            isMounted = false;

            RegistryKey rk = null;
            try
            {
                rk = Registry.LocalMachine.OpenSubKey(string.Format(@"SYSTEM\CurrentControlSet\Services\{0}", _serviceName));
                if (rk != null)
                {
                    // ToString on a missing Drive or Message value throws, which the catch turns
                    // into a false return with both outs at their initial values.
                    string label = rk.GetValue("Drive").ToString();
                    string message = rk.GetValue("Message").ToString();

                    if (string.IsNullOrWhiteSpace(label) == false)
                    {
                        // A stored "Z" becomes "Z:\", the root form used by Directory.Exists and
                        // by the prefix test in isMountedDrive.
                        letter = string.Format("{0}:\\", label);
                    }

                    // The registry message must equal "mounted" ignoring case and the root must
                    // exist; a blank Drive leaves letter empty, for which Directory.Exists is
                    // false, so isMounted stays false.
                    if (message.Equals("mounted", StringComparison.InvariantCultureIgnoreCase))
                    {
                        if (Directory.Exists(letter))
                        {
                            isMounted = true;
                        }
                    }

                    rk.Close();
                    rk = null;
                }

                // Set after the key handling, so the true return covers both a read key and a key
                // that does not exist.
                result = true;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
                result = false;
            }
            finally
            {
                if (rk != null)
                    rk.Close();
            }

            return result;
        }

        /// <summary>
        /// Treats a successful Open on the service name as "installed"; the handle is closed
        /// straight away and Result is true with ExitCode 0 only then.
        /// </summary>
        public ResponseModel isCompleted_InstallService()
        {
            ResponseModel ret = new ResponseModel();
            ret.Result = false;

            try
            {
                NMServiceAPI api = new NMServiceAPI();
                bool isInstalled = api.Open(_serviceName);
                api.Close();

                if (isInstalled)
                {
                    ret.ExitCode = 0;
                    ret.Result = true;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
                ret.Msg = "Service installation status check failed.";
                ret.Result = false;
            }
            finally
            {
            }

            return ret;
        }

        /// <summary>
        /// 서비스 상태 확인
        /// </summary>
        public ServiceControllerStatus getServiceState()
        {
            // Stopped is the fallback for a service that cannot be opened and for any exception,
            // so this value alone does not separate "not installed" from "stopped".
            ServiceControllerStatus state = ServiceControllerStatus.Stopped;
            try
            {
                NMServiceAPI api = new NMServiceAPI();
                bool isInstalled = api.Open(_serviceName);
                api.Close();

                if (isInstalled)
                {
                    // The state is fetched by service name in a second step, after the handle used
                    // for the installed test has been closed.
                    state = NMServiceAPI.GetServiceStat(_serviceName);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
            }
            finally
            {

            }
            return state;
        }

        /// <summary>
        /// Runs the tool with "-gui -makezip"; Result follows only whether Exec reported success,
        /// and the exit code is copied into ExitCode without being tested.
        /// </summary>
        public ResponseModel makeZipFile()
        {
            ResponseModel ret = new ResponseModel();
            ret.Result = false;

            ConsoleExcute ce = new ConsoleExcute();

            StringBuilder sb = new StringBuilder();
            // The argument string starts with a space, a pattern every command method follows, so
            // it is appended directly after the program name.
            sb.Append(" ");
            sb.Append(@"-gui");
            sb.Append(" ");
            sb.Append(@"-makezip");

            string szCmd = sb.ToString();
            Dictionary<int, string> messages = new Dictionary<int, string>();
            int exitCode = 0;
            bool isSuccess = ce.Exec(_boxMega, szCmd, out messages, out exitCode);

            ret.ExitCode = exitCode;
            if (isSuccess)
            {
                ret.Result = true;
            }
            else
            {
                ret.Msg = string.Format("Failed to exec. Process=[{0}], CmdLine=[{1}].", _boxMega, szCmd);
            }

            return ret;
        }

        /// <summary>
        /// Installs the service through the tool with the mount letter as a bare argument after
        /// -install followed by -addr, -port and -drive; none of these values is quoted, so each
        /// must be free of spaces to stay one argument.
        /// </summary>
        public ResponseModel installService(string mountLetter, string server, ushort port, string drive)
        {
            ResponseModel ret = new ResponseModel();
            ret.Result = false;

            ConsoleExcute ce = new ConsoleExcute();

            StringBuilder sb = new StringBuilder();
            sb.Append(" ");
            sb.Append(@"-gui");
            sb.Append(" ");
            sb.Append(@"-install");
            sb.Append(" ");
            sb.Append(mountLetter);
            sb.Append(" ");
            sb.Append(string.Format(@"-addr {0}", server));
            sb.Append(" ");
            sb.Append(string.Format(@"-port {0}", port));
            sb.Append(" ");
            sb.Append(string.Format(@"-drive {0}", drive));

            string szCmd = sb.ToString();
            Dictionary<int, string> messages = new Dictionary<int, string>();
            int exitCode = 0;
            // Exec reports through isSuccess whether the run itself worked and fills messages with
            // the tool's output keyed from 1 and exitCode with the process exit code.
            bool isSuccess = ce.Exec(_boxMega, szCmd, out messages, out exitCode);

            ret.ExitCode = exitCode;
            if (isSuccess)
            {
                // Common result mapping used by most commands below: Result is true only when the
                // run worked and the exit code is 0; otherwise Msg is the first output line (key
                // 1) or, with no output, a fixed text naming the process and command line.
                if (exitCode == 0)
                {
                    ret.Result = true;
                }
                else
                {
                    // Count >= 1 is taken to mean key 1 is present, since the output dictionary is
                    // read from key 1 upward.
                    if (messages.Count >= 1)
                        ret.Msg = messages[1];
                    else
                        ret.Msg = string.Format("Received a failure as a result of the requested operation. Process=[{0}], CmdLine=[{1}].", _boxMega, szCmd);
                }
            }
            else
            {
                // A run that could not be executed keeps the real exit code in ExitCode but
                // reports only this fixed message.
                ret.Msg = string.Format("Failed to exec. Process=[{0}], CmdLine=[{1}].", _boxMega, szCmd);
            }

            return ret;
        }

        /// <summary>
        /// Removes the service; the id and password go through QuoteArg while server, port and
        /// drive are appended bare, and the result mapping matches installService.
        /// </summary>
        public ResponseModel removeService(string server, int port, string id, string pw, string drive)
        {
            ResponseModel ret = new ResponseModel();
            ret.Result = false;

            ConsoleExcute ce = new ConsoleExcute();

            StringBuilder sb = new StringBuilder();
            sb.Append(" ");
            sb.Append(@"-gui");
            sb.Append(" ");
            sb.Append(@"-remove");
            sb.Append(" ");
            sb.Append(string.Format(@"-server {0}", server));
            sb.Append(" ");
            sb.Append(string.Format(@"-port {0}", port));
            sb.Append(" ");
            sb.Append(string.Format(@"-id {0}", ConsoleExcute.QuoteArg(id)));
            sb.Append(" ");
            sb.Append(string.Format(@"-pw {0}", ConsoleExcute.QuoteArg(pw)));
            sb.Append(" ");
            sb.Append(string.Format(@"-drive {0}", drive));

            string szCmd = sb.ToString();
            Dictionary<int, string> messages = new Dictionary<int, string>();
            int exitCode = 0;
            bool isSuccess = ce.Exec(_boxMega, szCmd, out messages, out exitCode);

            ret.ExitCode = exitCode;
            if (isSuccess)
            {
                if (exitCode == 0)
                {
                    ret.Result = true;
                }
                else
                {
                    if (messages.Count >= 1)
                        ret.Msg = messages[1];
                    else
                        ret.Msg = string.Format("Received a failure as a result of the requested operation. Process=[{0}], CmdLine=[{1}].", _boxMega, szCmd);
                }
            }
            else
            {
                ret.Msg = string.Format("Failed to exec. Process=[{0}], CmdLine=[{1}].", _boxMega, szCmd);
            }

            return ret;
        }

        /// <summary>
        /// Starts the service with the account id, password, npw value and notp value; only id, pw
        /// and npw are passed through QuoteArg, and the result mapping matches installService.
        /// </summary>
        public ResponseModel startService(string server, int port, string id, string pw, string npw, string notp, string drive)
        {
            ResponseModel ret = new ResponseModel();
            ret.Result = false;

            ConsoleExcute ce = new ConsoleExcute();

            StringBuilder sb = new StringBuilder();
            sb.Append(" ");
            sb.Append(@"-gui");
            sb.Append(" ");
            sb.Append(@"-start");
            sb.Append(" ");
            sb.Append(string.Format(@"-server {0}", server));
            sb.Append(" ");
            sb.Append(string.Format(@"-port {0}", port));
            sb.Append(" ");
            sb.Append(string.Format(@"-id {0}", ConsoleExcute.QuoteArg(id)));
            sb.Append(" ");
            sb.Append(string.Format(@"-pw {0}", ConsoleExcute.QuoteArg(pw)));
            sb.Append(" ");
            sb.Append(string.Format(@"-npw {0}", ConsoleExcute.QuoteArg(npw)));
            sb.Append(" ");
            sb.Append(string.Format(@"-notp {0}", notp));
            sb.Append(" ");
            sb.Append(string.Format(@"-drive {0}", drive));

            string szCmd = sb.ToString();
            Dictionary<int, string> messages = new Dictionary<int, string>();
            int exitCode = 0;
            bool isSuccess = ce.Exec(_boxMega, szCmd, out messages, out exitCode);

            ret.ExitCode = exitCode;
            if (isSuccess)
            {
                if (exitCode == 0)
                {
                    ret.Result = true;
                }
                else
                {
                    if (messages.Count >= 1)
                        ret.Msg = messages[1];
                    else
                        ret.Msg = string.Format("Received a failure as a result of the requested operation. Process=[{0}], CmdLine=[{1}].", _boxMega, szCmd);
                }
            }
            else
            {
                ret.Msg = string.Format("Failed to exec. Process=[{0}], CmdLine=[{1}].", _boxMega, szCmd);
            }

            return ret;
        }

        /// <summary>
        /// Stops the service with the same credential arguments as removeService; the result
        /// mapping matches installService.
        /// </summary>
        public ResponseModel stopService(string server, int port, string id, string pw, string drive)
        {
            ResponseModel ret = new ResponseModel();
            ret.Result = false;

            ConsoleExcute ce = new ConsoleExcute();

            StringBuilder sb = new StringBuilder();
            sb.Append(" ");
            sb.Append(@"-gui");
            sb.Append(" ");
            sb.Append(@"-stop");
            sb.Append(" ");
            sb.Append(string.Format(@"-server {0}", server));
            sb.Append(" ");
            sb.Append(string.Format(@"-port {0}", port));
            sb.Append(" ");
            sb.Append(string.Format(@"-id {0}", ConsoleExcute.QuoteArg(id)));
            sb.Append(" ");
            sb.Append(string.Format(@"-pw {0}", ConsoleExcute.QuoteArg(pw)));
            sb.Append(" ");
            sb.Append(string.Format(@"-drive {0}", drive));

            string szCmd = sb.ToString();
            Dictionary<int, string> messages = new Dictionary<int, string>();
            int exitCode = 0;
            bool isSuccess = ce.Exec(_boxMega, szCmd, out messages, out exitCode);

            ret.ExitCode = exitCode;
            if (isSuccess)
            {
                if (exitCode == 0)
                {
                    ret.Result = true;
                }
                else
                {
                    if (messages.Count >= 1)
                        ret.Msg = messages[1];
                    else
                        ret.Msg = string.Format("Received a failure as a result of the requested operation. Process=[{0}], CmdLine=[{1}].", _boxMega, szCmd);
                }
            }
            else
            {
                ret.Msg = string.Format("Failed to exec. Process=[{0}], CmdLine=[{1}].", _boxMega, szCmd);
            }

            return ret;
        }
        /// <summary>
        /// Runs the tool's setup step with an account name and password and a target QR-code file
        /// path, then loads that file into bitampSource whatever the run's outcome, so the image
        /// can be null or stale when the run failed.
        /// </summary>
        public ResponseModel registerAdmin(string accountName, string accountPwd, string qrcodeFile, out BitmapSource bitampSource)
        {
            bitampSource = null;

            ResponseModel ret = new ResponseModel();
            ret.Result = false;

            ConsoleExcute ce = new ConsoleExcute();

            StringBuilder sb = new StringBuilder();
            sb.Append(" ");
            sb.Append(@"-gui");
            sb.Append(" ");
            sb.Append(@"-setup");
            sb.Append(" ");
            sb.Append(string.Format(@"-t {0}", ConsoleExcute.QuoteArg(accountName)));
            sb.Append(" ");
            sb.Append(string.Format(@"-pwd {0}", ConsoleExcute.QuoteArg(accountPwd)));
            sb.Append(" ");
            // The QR file path is wrapped in literal double quotes so a path with spaces stays one
            // argument; a path that itself contains a quote would break this.
            sb.Append(string.Format(@"-q ""{0}""", qrcodeFile));

            string szCmd = sb.ToString();
            Dictionary<int, string> messages = new Dictionary<int, string>();
            int exitCode = 0;
            bool isSuccess = ce.Exec(_boxMega, szCmd, out messages, out exitCode);

            ret.ExitCode = exitCode;
            // Loading happens before the success checks, so a file left by an earlier run can be
            // returned alongside a failed Result.
            bitampSource = QRCodeHelper.QRCodeFromFile(qrcodeFile);

            if (isSuccess)
            {
                if (exitCode == 0)
                {
                    ret.Result = true;
                }
                else
                {
                    if (messages.Count >= 1)
                        ret.Msg = messages[1];
                    else
                        ret.Msg = string.Format("Received a failure as a result of the requested operation. Process=[{0}], CmdLine=[{1}].", _boxMega, szCmd);
                }
            }
            else
            {
                ret.Msg = string.Format("Failed to exec. Process=[{0}], CmdLine=[{1}].", _boxMega, szCmd);
            }

            return ret;
        }

        /// <summary>
        /// Inverts the exit code of the setup check while keeping its Result and Msg: a check that
        /// exited 0 is returned with ExitCode 3, and any other exit code, failure included, is
        /// returned as 0; e.g. exit 0 gives ExitCode 3 with Result true, exit 5 gives ExitCode 0
        /// with Result false.
        /// </summary>
        public ResponseModel isCompleted_RegisterAdmin(string pw)
        {
            ResponseModel response = isCompleted_RegisterAdmin_From(pw);

            if (response.ExitCode == 0)
            {
                response.ExitCode = 3;
                return response;
            }
            else
            {
                response.ExitCode = 0;
                return response;
            }
        }
        /// <summary>
        /// Sends "-setup -check" with the password; the raw exit code is returned, which
        /// isCompleted_RegisterAdmin then remaps.
        /// </summary>
        public ResponseModel isCompleted_RegisterAdmin_From(string pw)
        {
            ResponseModel ret = new ResponseModel();
            ret.Result = false;

            ConsoleExcute ce = new ConsoleExcute();

            StringBuilder sb = new StringBuilder();
            sb.Append(" ");
            sb.Append(@"-gui");
            sb.Append(" ");
            sb.Append(@"-setup -check");
            sb.Append(" ");
            sb.Append(string.Format(@"-pw {0}", ConsoleExcute.QuoteArg(pw)));

            string szCmd = sb.ToString();
            Dictionary<int, string> messages = new Dictionary<int, string>();
            int exitCode = 0;
            bool isSuccess = ce.Exec(_boxMega, szCmd, out messages, out exitCode);

            ret.ExitCode = exitCode;
            if (isSuccess)
            {
                if (exitCode == 0)
                {
                    ret.Result = true;
                }
                else
                {
                    if (messages.Count >= 1)
                        ret.Msg = messages[1];
                    else
                        ret.Msg = string.Format("Received a failure as a result of the requested operation. Process=[{0}], CmdLine=[{1}].", _boxMega, szCmd);
                }
            }
            else
            {
                ret.Msg = string.Format("Failed to exec. Process=[{0}], CmdLine=[{1}].", _boxMega, szCmd);
            }

            return ret;
        }

        /// <summary>
        /// Sends "-setup -finish" with the password to close the setup sequence that registerAdmin
        /// starts; the result mapping matches installService.
        /// </summary>
        public ResponseModel completedRegisterAdmin(string pw)
        {
            ResponseModel ret = new ResponseModel();
            ret.Result = false;

            ConsoleExcute ce = new ConsoleExcute();

            StringBuilder sb = new StringBuilder();
            sb.Append(" ");
            sb.Append(@"-gui");
            sb.Append(" ");
            sb.Append(@"-setup -finish");
            sb.Append(" ");
            sb.Append(string.Format(@"-pw {0}", ConsoleExcute.QuoteArg(pw)));

            string szCmd = sb.ToString();
            Dictionary<int, string> messages = new Dictionary<int, string>();
            int exitCode = 0;
            bool isSuccess = ce.Exec(_boxMega, szCmd, out messages, out exitCode);

            ret.ExitCode = exitCode;
            if (isSuccess)
            {
                if (exitCode == 0)
                {
                    ret.Result = true;
                }
                else
                {
                    if (messages.Count >= 1)
                        ret.Msg = messages[1];
                    else
                        ret.Msg = string.Format("Received a failure as a result of the requested operation. Process=[{0}], CmdLine=[{1}].", _boxMega, szCmd);
                }
            }
            else
            {
                ret.Msg = string.Format("Failed to exec. Process=[{0}], CmdLine=[{1}].", _boxMega, szCmd);
            }

            return ret;
        }

        /// <summary>
        /// Asks the tool to verify an account password against the server; this command uses -pwd
        /// where removeService and stopService use -pw.
        /// </summary>
        public ResponseModel verityAccountPwd(string server, int port, string id, string pwd, string drive)
        {
            ResponseModel ret = new ResponseModel();
            ret.Result = false;

            ConsoleExcute ce = new ConsoleExcute();

            StringBuilder sb = new StringBuilder();
            sb.Append(" ");
            sb.Append(@"-gui");
            sb.Append(" ");
            sb.Append(@"-verify");
            sb.Append(" ");
            sb.Append(string.Format(@"-server {0}", server));
            sb.Append(" ");
            sb.Append(string.Format(@"-port {0}", port));
            sb.Append(" ");
            sb.Append(string.Format(@"-id {0}", ConsoleExcute.QuoteArg(id)));
            sb.Append(" ");
            sb.Append(string.Format(@"-pwd {0}", ConsoleExcute.QuoteArg(pwd)));
            sb.Append(" ");
            sb.Append(string.Format(@"-drive {0}", drive));

            string szCmd = sb.ToString();
            Dictionary<int, string> messages = new Dictionary<int, string>();
            int exitCode = 0;
            bool isSuccess = ce.Exec(_boxMega, szCmd, out messages, out exitCode);

            ret.ExitCode = exitCode;
            if (isSuccess)
            {
                if (exitCode == 0)
                {
                    ret.Result = true;
                }
                else
                {
                    if (messages.Count >= 1)
                        ret.Msg = messages[1];
                    else
                        ret.Msg = string.Format("Received a failure as a result of the requested operation. Process=[{0}], CmdLine=[{1}].", _boxMega, szCmd);
                }
            }
            else
            {
                ret.Msg = string.Format("Failed to exec. Process=[{0}], CmdLine=[{1}].", _boxMega, szCmd);
            }

            return ret;
        }

        /// <summary>
        /// Sends a one-time code for verification; when isSetup is true "-setup" is inserted right
        /// after "-verify", so the tool treats it as part of the setup flow.
        /// </summary>
        public ResponseModel verityTOTP(string totp, bool isSetup, string server, int port, string id, string pw, string drive)
        {
            ResponseModel ret = new ResponseModel();
            ret.Result = false;

            ConsoleExcute ce = new ConsoleExcute();

            StringBuilder sb = new StringBuilder();
            sb.Append(" ");
            sb.Append(@"-gui");
            sb.Append(" ");
            sb.Append(@"-verify");
            if (isSetup)
            {
                sb.Append(" ");
                sb.Append(@"-setup");
            }
            sb.Append(" ");
            // The code is appended bare, so it must contain no spaces.
            sb.Append(string.Format(@"-otp {0}", totp));
            sb.Append(" ");
            sb.Append(string.Format(@"-server {0}", server));
            sb.Append(" ");
            sb.Append(string.Format(@"-port {0}", port));
            sb.Append(" ");
            sb.Append(string.Format(@"-id {0}", ConsoleExcute.QuoteArg(id)));
            sb.Append(" ");
            sb.Append(string.Format(@"-pw {0}", ConsoleExcute.QuoteArg(pw)));
            sb.Append(" ");
            sb.Append(string.Format(@"-drive {0}", drive));

            string szCmd = sb.ToString();
            Dictionary<int, string> messages = new Dictionary<int, string>();
            int exitCode = 0;
            bool isSuccess = ce.Exec(_boxMega, szCmd, out messages, out exitCode);

            ret.ExitCode = exitCode;
            if (isSuccess)
            {
                if (exitCode == 0)
                {
                    ret.Result = true;
                }
                else
                {
                    if (messages.Count >= 1)
                        ret.Msg = messages[1];
                    else
                        ret.Msg = string.Format("Received a failure as a result of the requested operation. Process=[{0}], CmdLine=[{1}].", _boxMega, szCmd);
                }
            }
            else
            {
                ret.Msg = string.Format("Failed to exec. Process=[{0}], CmdLine=[{1}].", _boxMega, szCmd);
            }

            return ret;
        }

        /// <summary>
        /// Adds an allow-list entry pairing an application path with a folder and access mode;
        /// unlike most commands, a non-zero exit still counts as success when the first output line
        /// contains lowercase "success".
        /// </summary>
        public ResponseModel add_AlwApp(string appFullPath, string alwFolder, int mode, bool isActive, string server, int port, string id, string pwd, string totp, string drive)
        {
            ResponseModel ret = new ResponseModel();
            ret.Result = false;

            ConsoleExcute ce = new ConsoleExcute();

            StringBuilder sb = new StringBuilder();
            sb.Append(" ");
            sb.Append(@"-gui");
            sb.Append(" ");
            sb.Append(@"-alwapp");
            sb.Append(" ");
            sb.Append(@"-add");
            sb.Append(" ");
            sb.Append(string.Format(@"-p ""{0}""", appFullPath));
            // Drops one trailing backslash so the quoted value does not end in \" inside the
            // command line; "D:\data\" becomes "D:\data", while "D:\data\\" keeps one backslash.
            if (alwFolder.EndsWith(@"\"))
                alwFolder = alwFolder.Substring(0, alwFolder.Length - 1);
            sb.Append(" ");
            sb.Append(string.Format(@"-d ""{0}""", alwFolder));
            sb.Append(" ");
            // Mode codes: 0 gives "rw", 1 gives "r", 2 gives "ao", and any other number, e.g. 3 or
            // -1, gives "rwv", the mode parseAwpAll labels "History".
            sb.Append(string.Format(@"-o {0}", mode == 0 ? "rw" : (mode == 1 ? "r" : (mode == 2 ? "ao" : "rwv"))));
            sb.Append(" ");
            sb.Append(string.Format(@"-active {0}", isActive == true ? "true" : "false"));
            sb.Append(" ");
            sb.Append(string.Format(@"-server {0}", server));
            sb.Append(" ");
            sb.Append(string.Format(@"-port {0}", port));
            sb.Append(" ");
            sb.Append(string.Format(@"-id {0}", ConsoleExcute.QuoteArg(id)));
            sb.Append(" ");
            sb.Append(string.Format(@"-pwd {0}", ConsoleExcute.QuoteArg(pwd)));
            sb.Append(" ");
            sb.Append(string.Format(@"-otp {0}", totp));
            sb.Append(" ");
            sb.Append(string.Format(@"-drive {0}", drive));

            string szCmd = sb.ToString();
            Dictionary<int, string> messages = new Dictionary<int, string>();
            int exitCode = 0;
            bool isSuccess = ce.Exec(_boxMega, szCmd, out messages, out exitCode);

            ret.ExitCode = exitCode;
            if (isSuccess)
            {
                if (exitCode == 0)
                {
                    ret.Result = true;
                }
                else if (messages.Count >= 1 && messages[1].Contains("success"))
                {
                    ret.Result = true;
                }
                else
                {
                    if (messages.Count >= 1)
                        ret.Msg = messages[1];
                    else
                        ret.Msg = string.Format("Received a failure as a result of the requested operation. Process=[{0}], CmdLine=[{1}].", _boxMega, szCmd);
                }
            }
            else
            {
                ret.Msg = string.Format("Failed to exec. Process=[{0}], CmdLine=[{1}].", _boxMega, szCmd);
            }

            return ret;
        }

        /// <summary>
        /// Changes an existing allow-list entry with the same path, folder, mode and active
        /// arguments as add_AlwApp; here a non-zero exit is always a failure.
        /// </summary>
        public ResponseModel mod_AlwApp(string appFullPath, string alwFolder, int mode, bool isActive, string server, int port, string id, string pwd, string totp, string drive)
        {
            ResponseModel ret = new ResponseModel();
            ret.Result = false;

            ConsoleExcute ce = new ConsoleExcute();

            StringBuilder sb = new StringBuilder();
            sb.Append(" ");
            sb.Append(@"-gui");
            sb.Append(" ");
            sb.Append(@"-alwapp");
            sb.Append(" ");
            sb.Append(@"-mod");
            sb.Append(" ");
            sb.Append(string.Format(@"-p ""{0}""", appFullPath));
            // Same single trailing backslash trim as add_AlwApp.
            if (alwFolder.EndsWith(@"\"))
                alwFolder = alwFolder.Substring(0, alwFolder.Length - 1);
            sb.Append(" ");
            sb.Append(string.Format(@"-d ""{0}""", alwFolder));
            sb.Append(" ");
            sb.Append(string.Format(@"-o {0}", mode == 0 ? "rw" : (mode == 1 ? "r" : (mode == 2 ? "ao" : "rwv"))));
            sb.Append(" ");
            sb.Append(string.Format(@"-active {0}", isActive == true ? "true" : "false"));
            sb.Append(" ");
            sb.Append(string.Format(@"-server {0}", ServerIP));
            sb.Append(" ");
            sb.Append(string.Format(@"-port {0}", ServerPort));
            sb.Append(" ");
            sb.Append(string.Format(@"-server {0}", server));
            sb.Append(" ");
            sb.Append(string.Format(@"-port {0}", port));
            sb.Append(" ");
            sb.Append(string.Format(@"-id {0}", ConsoleExcute.QuoteArg(id)));
            sb.Append(" ");
            sb.Append(string.Format(@"-pwd {0}", ConsoleExcute.QuoteArg(pwd)));
            sb.Append(" ");
            sb.Append(string.Format(@"-otp {0}", totp));
            sb.Append(" ");
            sb.Append(string.Format(@"-drive {0}", drive));

            string szCmd = sb.ToString();
            Dictionary<int, string> messages = new Dictionary<int, string>();
            int exitCode = 0;
            bool isSuccess = ce.Exec(_boxMega, szCmd, out messages, out exitCode);

            ret.ExitCode = exitCode;
            if (isSuccess)
            {
                if (exitCode == 0)
                {
                    ret.Result = true;
                }
                else
                {
                    if (messages.Count >= 1)
                        ret.Msg = messages[1];
                    else
                        ret.Msg = string.Format("Received a failure as a result of the requested operation. Process=[{0}], CmdLine=[{1}].", _boxMega, szCmd);
                }
            }
            else
            {
                ret.Msg = string.Format("Failed to exec. Process=[{0}], CmdLine=[{1}].", _boxMega, szCmd);
            }

            return ret;
        }

        /// <summary>
        /// Removes an allow-list entry for an application and folder; success is an exit code of 0
        /// or a first output line containing "success" or "Success".
        /// </summary>
        public ResponseModel del_AlwApp(string appFullPath, string folder, string server, int port, string id, string pwd, string totp, string drive)
        {
            ResponseModel ret = new ResponseModel();
            ret.Result = false;

            ConsoleExcute ce = new ConsoleExcute();

            StringBuilder sb = new StringBuilder();
            sb.Append(" ");
            sb.Append(@"-gui");
            sb.Append(" ");
            sb.Append(@"-alwapp");
            sb.Append(" ");
            sb.Append(@"-rm");
            sb.Append(" ");
            sb.Append(string.Format(@"-p ""{0}""", appFullPath));
            sb.Append(" ");
            sb.Append(string.Format(@"-server {0}", server));
            sb.Append(" ");
            sb.Append(string.Format(@"-port {0}", port));
            // Same single trailing backslash trim as add_AlwApp, applied before the folder is
            // quoted.
            if (folder.EndsWith(@"\"))
                folder = folder.Substring(0, folder.Length - 1);
            sb.Append(" ");
            sb.Append(string.Format(@"-d ""{0}""", folder));
            sb.Append(" ");
            sb.Append(string.Format(@"-id {0}", ConsoleExcute.QuoteArg(id)));
            sb.Append(" ");
            sb.Append(string.Format(@"-pwd {0}", ConsoleExcute.QuoteArg(pwd)));
            sb.Append(" ");
            sb.Append(string.Format(@"-otp {0}", totp));
            sb.Append(" ");
            sb.Append(string.Format(@"-drive {0}", drive));

            string szCmd = sb.ToString();
            Dictionary<int, string> messages = new Dictionary<int, string>();
            int exitCode = 0;
            bool isSuccess = ce.Exec(_boxMega, szCmd, out messages, out exitCode);

            ret.ExitCode = exitCode;

            // Gate on output or exit code: a run with a non-zero exit and no output returns Result
            // false with Msg left at ResponseModel's default, without the fixed failure texts.
            if (messages.Count >= 1 || exitCode == 0)
            {
                if (isSuccess)
                {
                    if (exitCode == 0)
                    {
                        ret.Result = true;
                    }
                    else if (messages.Count >= 1 && (messages[1].Contains("success") || messages[1].Contains("Success")))
                    {
                        ret.Result = true;
                    }
                    else
                    {
                        if (messages.Count >= 1)
                            ret.Msg = messages[1];
                        else
                        {
                            ret.Result = true;
                            ret.Msg = string.Format("Received a failure as a result of the requested operation. Process=[{0}], CmdLine=[{1}].", _boxMega, szCmd);
                        }
                    }
                }
                else
                {
                    ret.Msg = string.Format("Failed to exec. Process=[{0}], CmdLine=[{1}].", _boxMega, szCmd);
                }
            }

            return ret;
        }

        /// <summary>
        /// Turns one tab-separated output line into an AlwAppModel: field 0 IP, 1 mode, 2 app, 3
        /// active flag, 4 folder; blank input returns null.
        /// </summary>
        private AlwAppModel parseAwpAll(string strList)
        {
            // Built from the Drive property, so Init must have read the service key first; a null
            // or empty Drive gives just ":".
            string DriveLabel = string.Format(@"{0}:", Drive);
            AlwAppModel item = null;
            string strFolder = string.Empty;
            if (string.IsNullOrWhiteSpace(strList))
                return item;

            try
            {
                string[] vals = strList.Split(Convert.ToChar('\t'));

                item = new AlwAppModel();
                item.IP = vals[0];
                item.ReadWrite_Mode = vals[1];
                // Only the exact lowercase "rwv" mode is labelled "History"; every other mode
                // leaves Revision empty.
                if (vals[1].Equals(@"rwv"))
                    item.Revision = "History";
                else
                    item.Revision = "";

                // App and Active are guarded by length, but fields 1 and 4 are read unguarded, so
                // a line with fewer than five fields throws; the catch traces it and the partly
                // filled item is still returned.
                if (vals.Length >= 3)
                    item.App = vals[2];

                bool result = false;
                // A missing or unparsable flag leaves result false, so Active is false.
                if (vals.Length >= 4)
                    bool.TryParse(vals[3], out result);
                item.Active = result;

                string folder = vals[4];
                // Folder on the stored drive: slashes become backslashes and a trailing backslash
                // is ensured, so with Drive "Z", "Z:/docs" becomes "Z:\docs\".
                if (folder.StartsWith(DriveLabel, StringComparison.CurrentCultureIgnoreCase))
                {
                    if (folder.EndsWith(@"\") == false)
                        item.Folder = string.Format(@"{0}\", folder.Replace('/', '\\'));
                    else
                        item.Folder = folder.Replace('/', '\\');
                }
                else
                {
                    // Other folders are taken as relative to the stored drive: ":/docs" and
                    // "/docs" both become "Z:\docs", without a trailing backslash.
                    if (folder.StartsWith(":"))
                        folder = folder.Substring(1);
                    item.Folder = string.Format(@"{0}{1}", DriveLabel, folder.Replace('/', '\\'));
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
            }
            finally
            {
            }

            return item;
        }

        /// <summary>
        /// Lists allow-list entries like getList_AlwApp and also writes the line count and every
        /// output line to the daily log through WriteToFile.
        /// </summary>
        public ResponseModel Mega2GetList_AlwApp(out List<AlwAppModel> list, string server, int port, string id, string PW, string drive)
        {
            list = new List<AlwAppModel>();

            ResponseModel ret = new ResponseModel();
            ret.Result = false;

            ConsoleExcute ce = new ConsoleExcute();

            StringBuilder sb = new StringBuilder();
            sb.Append(" ");
            sb.Append(@"-gui");
            sb.Append(" ");
            sb.Append(@"-alwapp");
            sb.Append(" ");
            // This piece begins with its own space, so the command line carries two spaces before
            // -list.
            sb.Append(@" -list");
            sb.Append(" ");
            sb.Append(string.Format(@"-server {0}", server));
            sb.Append(" ");
            sb.Append(string.Format(@"-port {0}", port));
            sb.Append(" ");
            sb.Append(string.Format(@"-id {0}", ConsoleExcute.QuoteArg(id)));
            sb.Append(" ");
            sb.Append(string.Format(@"-pw {0}", ConsoleExcute.QuoteArg(PW)));
            sb.Append(" ");
            sb.Append(string.Format(@"-drive {0}", drive));

            string szCmd = sb.ToString();
            Dictionary<int, string> messages = new Dictionary<int, string>();
            int exitCode = 0;
            bool isSuccess = ce.Exec(_boxMega, szCmd, out messages, out exitCode);

            ret.ExitCode = exitCode;
            if (isSuccess)
            {
                if (exitCode == 0)
                {
                    ret.Result = true;
                    WriteToFile("exitCode == 0 " + messages.Count.ToString());
                    // Key 1 is skipped and keys 2 through Count are parsed, so the loop assumes
                    // keys run from 1 without gaps; a blank line yields a null entry in the list.
                    for (int i = 2; i <= messages.Count; i++)
                    {
                        AlwAppModel item = parseAwpAll(messages[i]);
                        list.Add(item);
                        WriteToFile("app(" + i.ToString() + ")  " + messages[i]);
                    }
                }
                else
                {
                    if (messages.Count >= 1)
                        ret.Msg = messages[1];
                    else
                    {
                        ret.Msg = string.Format("Received a failure as a result of the requested operation. Process=[{0}], CmdLine=[{1}].", _boxMega, szCmd);
                    }
                }
            }
            else
            {
                ret.Msg = string.Format("Failed to exec. Process=[{0}], CmdLine=[{1}].", _boxMega, szCmd);
            }

            return ret;
        }

        /// <summary>
        /// Returns the allow list from keys 2 onward of the tool's output, each line parsed by
        /// parseAwpAll; the list is empty whenever Result is false.
        /// </summary>
        public ResponseModel getList_AlwApp(out List<AlwAppModel> list, string server, int port, string id, string pw, string drive)
        {
            list = new List<AlwAppModel>();

            ResponseModel ret = new ResponseModel();
            ret.Result = false;

            ConsoleExcute ce = new ConsoleExcute();

            StringBuilder sb = new StringBuilder();
            sb.Append(" ");
            sb.Append(@"-gui");
            sb.Append(" ");
            sb.Append(@"-alwapp");
            sb.Append(" ");
            sb.Append(@" -list");
            sb.Append(" ");
            sb.Append(string.Format(@"-server {0}", server));
            sb.Append(" ");
            sb.Append(string.Format(@"-port {0}", port));
            sb.Append(" ");
            sb.Append(string.Format(@"-id {0}", ConsoleExcute.QuoteArg(id)));
            sb.Append(" ");
            sb.Append(string.Format(@"-pw {0}", ConsoleExcute.QuoteArg(pw)));
            sb.Append(" ");
            sb.Append(string.Format(@"-drive {0}", drive));

            string szCmd = sb.ToString();
            Dictionary<int, string> messages = new Dictionary<int, string>();
            int exitCode = 0;
            bool isSuccess = ce.Exec(_boxMega, szCmd, out messages, out exitCode);

            ret.ExitCode = exitCode;
            if (isSuccess)
            {
                if (exitCode == 0)
                {
                    ret.Result = true;
                    // Same key walk as in Mega2GetList_AlwApp: key 1 is not parsed, and a blank
                    // line adds a null entry.
                    for (int i = 2; i <= messages.Count; i++)
                    {
                        AlwAppModel item = parseAwpAll(messages[i]);
                        list.Add(item);
                    }
                }
                else
                {
                    if (messages.Count >= 1)
                        ret.Msg = messages[1];
                    else
                    {
                        ret.Msg = string.Format("Received a failure as a result of the requested operation. Process=[{0}], CmdLine=[{1}].", _boxMega, szCmd);
                    }
                }
            }
            else
            {
                ret.Msg = string.Format("Failed to exec. Process=[{0}], CmdLine=[{1}].", _boxMega, szCmd);
            }

            return ret;
        }

        /// <summary>
        /// Runs one of the revision commands on a path: "rrm" and "rrs" select their own switch and
        /// any other cmd falls back to -rls; unlike the other commands, no -gui switch is sent.
        /// </summary>
        public ResponseModel revision_Command(string cmd, string dir, string server, int port, string id, string pw, string otp, string drive)
        {
            ResponseModel ret = new ResponseModel();
            ret.Result = false;

            ConsoleExcute ce = new ConsoleExcute();

            StringBuilder sb = new StringBuilder();
            // Surrounding whitespace is trimmed before the path is wrapped in literal quotes.
            string befProcess = dir.Trim();

            sb.Append(" ");
            if (cmd.Equals("rrm"))
                sb.Append("-rrm");
            else if (cmd.Equals("rrs"))
                sb.Append("-rrs");
            else
                sb.Append("-rls");
            sb.Append(" ");
            sb.Append(string.Format(@"-path ""{0}""", befProcess));
            sb.Append(" ");
            sb.Append(string.Format(@"-server {0}", server));
            sb.Append(" ");
            sb.Append(string.Format(@"-port {0}", port));
            sb.Append(" ");
            sb.Append(string.Format(@"-id {0}", ConsoleExcute.QuoteArg(id)));
            sb.Append(" ");
            sb.Append(string.Format(@"-pwd {0}", ConsoleExcute.QuoteArg(pw)));
            sb.Append(" ");
            sb.Append(string.Format(@"-otp {0}", otp));
            sb.Append(" ");
            sb.Append(string.Format(@"-drive {0}", drive));

            string szCmd = sb.ToString();
            Dictionary<int, string> messages = new Dictionary<int, string>();
            int exitCode = 0;
            bool isSuccess = ce.Exec(_boxMega, szCmd, out messages, out exitCode);

            ret.ExitCode = exitCode;
            if (isSuccess)
            {
                string message;
                // Any output counts as success here, even with a non-zero exit code; the first
                // line is returned with each "$" turned into a newline, so "a$b" becomes "a" and
                // "b" on two lines.
                if (exitCode == 0)
                {
                    ret.Result = true;
                    // With exit 0 and no output, Msg becomes an empty string rather than a failure
                    // text.
                    message = messages.Count >= 1 ? messages[1] : string.Empty;
                    ret.Msg = message.Replace("$", "\n");

                }
                else
                {
                    if (messages.Count >= 1)
                    {
                        ret.Result = true;
                        message = messages[1];
                        ret.Msg = message.Replace("$", "\n");
                    }
                    else
                    {
                        ret.Msg = string.Format("Received a failure as a result of the requested operation. Process=[{0}], CmdLine=[{1}].", _boxMega, szCmd);
                    }
                }
            }
            else
            {
                ret.Msg = string.Format("Failed to exec. Process=[{0}], CmdLine=[{1}].", _boxMega, szCmd);
            }

            return ret;
        }

        /// <summary>
        /// Enables or disables the explorer feature for an application; the one-time code is sent
        /// only when enabling, so a disable call ignores totp.
        /// </summary>
        public ResponseModel Activation_Mega_Explorer(bool isActive, string app, string pwd, string totp)
        {
            ResponseModel ret = new ResponseModel();
            ret.Result = false;

            ConsoleExcute ce = new ConsoleExcute();

            StringBuilder sb = new StringBuilder();
            sb.Append(" ");
            sb.Append(@"-gui");
            sb.Append(" ");
            sb.Append(string.Format(@"-explorer ""{0}""", isActive ? "enable" : "disable"));
            sb.Append(" ");
            sb.Append(string.Format(@"-p ""{0}""", app));
            sb.Append(" ");
            sb.Append(string.Format(@"-pwd {0}", ConsoleExcute.QuoteArg(pwd)));
            if (isActive)
            {
                sb.Append(" ");
                sb.Append(string.Format(@"-otp {0}", totp));
            }

            string szCmd = sb.ToString();
            Dictionary<int, string> messages = new Dictionary<int, string>();
            int exitCode = 0;
            bool isSuccess = ce.Exec(_boxMega, szCmd, out messages, out exitCode);

            ret.ExitCode = exitCode;
            if (isSuccess)
            {
                if (exitCode == 0)
                {
                    ret.Result = true;
                }
                else
                {
                    if (messages.Count >= 1)
                        ret.Msg = messages[1];
                    else
                    {
                        ret.Msg = string.Format("Received a failure as a result of the requested operation. Process=[{0}], CmdLine=[{1}].", _boxMega, szCmd);
                    }
                }
            }
            else
            {
                ret.Msg = string.Format("Failed to exec. Process=[{0}], CmdLine=[{1}].", _boxMega, szCmd);
            }

            return ret;
        }

        /// <summary>
        /// Verifies an account on the server; the exit code is copied but not tested, and success
        /// depends only on the first output line containing "success" or "Success", which is also
        /// returned in Msg either way.
        /// </summary>
        public ResponseModel Mega2UserAccountVerification(string serverip, string serverport, string ID, string PW, string drive)
        {
            ResponseModel ret = new ResponseModel();
            ret.Result = false;

            ConsoleExcute ce = new ConsoleExcute();

            StringBuilder sb = new StringBuilder();
            sb.Append(" ");
            sb.Append(@"-gui -mega2 -account");
            sb.Append(" ");
            sb.Append(string.Format(@"-server {0}", serverip));
            sb.Append(" ");
            sb.Append(string.Format(@"-port {0}", serverport));
            sb.Append(" ");
            sb.Append(string.Format(@"-id {0}", ConsoleExcute.QuoteArg(ID)));
            sb.Append(" ");
            sb.Append(string.Format(@"-pw {0}", ConsoleExcute.QuoteArg(PW)));
            sb.Append(" ");
            sb.Append(string.Format(@"-drive {0}", drive));

            string szCmd = sb.ToString();
            Dictionary<int, string> messages = new Dictionary<int, string>();
            int exitCode = 0;
            bool isSuccess = ce.Exec(_boxMega, szCmd, out messages, out exitCode);

            ret.ExitCode = exitCode;
            if (isSuccess)
            {
                if (messages.Count >= 1)
                {
                    if ((messages[1].Contains("success") || messages[1].Contains("Success")))
                        ret.Result = true;
                    ret.Msg = messages[1];
                }
                else
                {
                    ret.Msg = string.Format("Received a failure as a result of the requested operation. Process=[{0}], CmdLine=[{1}].", _boxMega, szCmd);
                }
            }
            else
            {
                ret.Msg = string.Format("Failed to exec. Process=[{0}], CmdLine=[{1}].", _boxMega, szCmd);
            }

            return ret;
        }
        /// <summary>
        /// Registers a session, or with Release set releases the given session id; on exit 0 the
        /// first output line, when present, is returned in Msg.
        /// </summary>
        public ResponseModel Mega2SetRegisterSession(string server, int port, string ID, string PW, bool Release, string SessionId, string drive)
        {
            ResponseModel ret = new ResponseModel();
            ret.Result = false;

            ConsoleExcute ce = new ConsoleExcute();

            StringBuilder sb = new StringBuilder();
            sb.Append(" ");
            sb.Append(@"-gui -mega2 -session");
            // The -release and -sessionid pair is inserted right after -session, before the server
            // arguments; SessionId is appended bare.
            if (Release)
            {
                sb.Append(" ");
                sb.Append(@"-release");
                sb.Append(" ");
                sb.Append(string.Format(@"-sessionid {0}", SessionId));
            }
            sb.Append(" ");
            sb.Append(string.Format(@"-server {0}", server));
            sb.Append(" ");
            sb.Append(string.Format(@"-port {0}", port));
            sb.Append(" ");
            sb.Append(string.Format(@"-id {0}", ConsoleExcute.QuoteArg(ID)));
            sb.Append(" ");
            sb.Append(string.Format(@"-pw {0}", ConsoleExcute.QuoteArg(PW)));
            sb.Append(" ");
            sb.Append(string.Format(@"-drive {0}", drive));

            string szCmd = sb.ToString();
            Dictionary<int, string> messages = new Dictionary<int, string>();

            int exitCode = 0;
            bool isSuccess = ce.Exec(_boxMega, szCmd, out messages, out exitCode);

            ret.ExitCode = exitCode;
            if (isSuccess)
            {
                if (exitCode == 0)
                {
                    ret.Result = true;
                    if (messages.Count >= 1)
                    {
                        ret.Msg = messages[1];
                    }
                }
                else
                {
                    if (messages.Count >= 1)
                    {
                        ret.Msg = messages[1];
                    }
                    else
                    {
                        ret.Msg = string.Format("Received a failure as a result of the requested operation. Process=[{0}], CmdLine=[{1}].", _boxMega, szCmd);
                    }
                }
            }
            else
            {
                ret.Msg = string.Format("Failed to exec. Process=[{0}], CmdLine=[{1}].", _boxMega, szCmd);
            }

            return ret;
        }

        /// <summary>
        /// Requests package information for a session; on exit 0 the first output line, when
        /// present, comes back in Msg for the caller to read.
        /// </summary>
        public ResponseModel Mega2GetPackageInfo(string server, int port, string ID, string PW, string SessionId, string drive)
        {
            ResponseModel ret = new ResponseModel();
            ret.Result = false;

            ConsoleExcute ce = new ConsoleExcute();

            StringBuilder sb = new StringBuilder();
            sb.Append(" ");
            sb.Append(@"-gui -mega2 -getpackage");
            sb.Append(" ");
            sb.Append(string.Format(@"-server {0}", server));
            sb.Append(" ");
            sb.Append(string.Format(@"-port {0}", port));
            sb.Append(" ");
            sb.Append(string.Format(@"-id {0}", ConsoleExcute.QuoteArg(ID)));
            sb.Append(" ");
            sb.Append(string.Format(@"-pw {0}", ConsoleExcute.QuoteArg(PW)));
            sb.Append(" ");
            sb.Append(string.Format(@"-sessionid {0}", SessionId));
            sb.Append(" ");
            sb.Append(string.Format(@"-drive {0}", drive));

            string szCmd = sb.ToString();
            Dictionary<int, string> messages = new Dictionary<int, string>();

            int exitCode = 0;
            bool isSuccess = ce.Exec(_boxMega, szCmd, out messages, out exitCode);

            ret.ExitCode = exitCode;
            if (isSuccess)
            {
                if (exitCode == 0)
                {
                    ret.Result = true;
                    if (messages.Count >= 1)
                    {
                        ret.Msg = messages[1];
                    }
                }
                else
                {
                    if (messages.Count >= 1)
                    {
                        ret.Msg = messages[1];
                    }
                    else
                    {
                        ret.Msg = string.Format("Received a failure as a result of the requested operation. Process=[{0}], CmdLine=[{1}].", _boxMega, szCmd);
                    }
                }
            }
            else
            {
                ret.Msg = string.Format("Failed to exec. Process=[{0}], CmdLine=[{1}].", _boxMega, szCmd);
            }

            return ret;
        }

        /// <summary>
        /// Asks the tool to update the package file for a session; unlike Mega2GetPackageInfo,
        /// -sessionid is appended after -drive, and the result mapping is the same.
        /// </summary>
        public ResponseModel Mega2UpdatePackageFile(string server, int port, string ID, string PW, string SessionId, string drive)
        {
            ResponseModel ret = new ResponseModel();
            ret.Result = false;

            ConsoleExcute ce = new ConsoleExcute();

            StringBuilder sb = new StringBuilder();
            sb.Append(" ");
            sb.Append(@"-gui -mega2 -update");
            sb.Append(" ");
            sb.Append(string.Format(@"-server {0}", server));
            sb.Append(" ");
            sb.Append(string.Format(@"-port {0}", port));
            sb.Append(" ");
            sb.Append(string.Format(@"-id {0}", ConsoleExcute.QuoteArg(ID)));
            sb.Append(" ");
            sb.Append(string.Format(@"-pw {0}", ConsoleExcute.QuoteArg(PW)));
            sb.Append(" ");
            sb.Append(string.Format(@"-drive {0}", drive));
            sb.Append(" ");
            sb.Append(string.Format(@"-sessionid {0}", SessionId));

            string szCmd = sb.ToString();
            Dictionary<int, string> messages = new Dictionary<int, string>();

            int exitCode = 0;
            bool isSuccess = ce.Exec(_boxMega, szCmd, out messages, out exitCode);

            ret.ExitCode = exitCode;
            if (isSuccess)
            {
                if (exitCode == 0)
                {
                    ret.Result = true;
                    if (messages.Count >= 1)
                    {
                        ret.Msg = messages[1];
                    }
                }
                else
                {
                    if (messages.Count >= 1)
                    {
                        ret.Msg = messages[1];
                    }
                    else
                    {
                        ret.Msg = string.Format("Received a failure as a result of the requested operation. Process=[{0}], CmdLine=[{1}].", _boxMega, szCmd);
                    }
                }
            }
            else
            {
                ret.Msg = string.Format("Failed to exec. Process=[{0}], CmdLine=[{1}].", _boxMega, szCmd);
            }

            return ret;
        }
        /// <summary>
        /// Runs the package copy with no server or account arguments, so it relies only on what the
        /// tool itself holds.
        /// </summary>
        public ResponseModel Mega2PackageCopy()
        {
            ResponseModel ret = new ResponseModel();
            ret.Result = false;


            ConsoleExcute ce = new ConsoleExcute();


            StringBuilder sb = new StringBuilder();
            sb.Append(" ");
            sb.Append(@"-gui -mega2 -copy");


            string szCmd = sb.ToString();
            Dictionary<int, string> messages = new Dictionary<int, string>();


            int exitCode = 0;
            // Unlike every other call in this class, Exec gets a fifth argument, false.
            bool isSuccess = ce.Exec(_boxMega, szCmd, out messages, out exitCode, false);


            ret.ExitCode = exitCode;
            if (isSuccess)
            {
                if (exitCode == 0)
                {
                    ret.Result = true;
                    if (messages.Count >= 1)
                    {
                        ret.Msg = messages[1];
                    }
                }
                else
                {
                    if (messages.Count >= 1)
                    {
                        ret.Msg = messages[1];
                    }
                    else
                    {
                        ret.Msg = string.Format("Received a failure as a result of the requested operation. Process=[{0}], CmdLine=[{1}].", _boxMega, szCmd);
                    }
                }
            }
            else
            {
                ret.Msg = string.Format("Failed to exec. Process=[{0}], CmdLine=[{1}].", _boxMega, szCmd);
            }


            return ret;
        }
        /// <summary>
        /// Starts two-factor setup for an account, asking the tool to write a QR code to
        /// qrcodeFile, then loads that file into bitampSource whatever the outcome; Msg carries a
        /// numeric code rather than the tool's text when a known pattern is found.
        /// </summary>
        public ResponseModel Mega2TwoFactorauthUseQRCode(string server, int port, string accountName, string accountPwd, string qrcodeFile, out BitmapSource bitampSource, string drive)
        {
            ResponseModel ret = new ResponseModel();
            ret.Result = false;

            ConsoleExcute ce = new ConsoleExcute();

            StringBuilder sb = new StringBuilder();
            sb.Append(" ");
            sb.Append(@"-gui -mega2 -account -two");
            sb.Append(" ");
            sb.Append(string.Format(@"-server {0}", server));
            sb.Append(" ");
            sb.Append(string.Format(@"-port {0}", port));
            sb.Append(" ");
            sb.Append(string.Format(@"-t {0}", ConsoleExcute.QuoteArg(accountName)));
            sb.Append(" ");
            sb.Append(string.Format(@"-pwd {0}", ConsoleExcute.QuoteArg(accountPwd)));
            sb.Append(" ");
            sb.Append(string.Format(@"-q ""{0}""", qrcodeFile));
            sb.Append(" ");
            sb.Append(string.Format(@"-drive {0}", drive));

            string szCmd = sb.ToString();
            Dictionary<int, string> messages = new Dictionary<int, string>();
            int exitCode = 0;
            bool isSuccess = ce.Exec(_boxMega, szCmd, out messages, out exitCode);

            ret.ExitCode = exitCode;
            bitampSource = QRCodeHelper.QRCodeFromFile(qrcodeFile);

            if (isSuccess)
            {
                // The exit code is not tested; only the first output line decides the result.
                if (messages.Count < 1)
                {
                    ret.Result = false;
                    ret.Msg = string.Format("Received a failure as a result of the requested operation. Process=[{0}], CmdLine=[{1}].", _boxMega, szCmd);
                }
                else
                {
                    // Codes: "result=1", "result=2" or "result=3" give Result true and Msg "1",
                    // "2" or "3", plus 100 when "useotp=1" is also present; e.g. "result=2
                    // useotp=1" gives "102".
                    if (messages[1].Contains("result=1"))
                    {
                        ret.Result = true;
                        if (messages[1].Contains("useotp=1"))
                            ret.Msg = "101";
                        else
                            ret.Msg = "1";
                    }
                    else if (messages[1].Contains("result=2"))
                    {
                        ret.Result = true;
                        if (messages[1].Contains("useotp=1"))
                            ret.Msg = "102";
                        else
                            ret.Msg = "2";
                    }
                    else if (messages[1].Contains("result=3"))
                    {
                        ret.Result = true;
                        if (messages[1].Contains("useotp=1"))
                            ret.Msg = "103";
                        else
                            ret.Msg = "3";
                    }
                    else if (messages[1].Contains("useotp=1"))
                    {
                        ret.Msg = "100";
                    }
                    else
                    {
                        // Any other first line fails and is passed through as Msg.
                        ret.Result = false;
                        ret.Msg = messages[1];
                    }
                }
            }
            else
            {
                ret.Msg = string.Format("Failed to exec. Process=[{0}], CmdLine=[{1}].", _boxMega, szCmd);
            }

            return ret;
        }
        /// <summary>
        /// Verifies a one-time code for an account; setupConfirm is sent as "1" or "0", and the
        /// result mapping matches installService.
        /// </summary>
        public ResponseModel Mega2verityTOTP(string server, int port, string totp, string ID, string PW, string drive, bool setupConfirm)
        {
            ResponseModel ret = new ResponseModel();
            ret.Result = false;

            ConsoleExcute ce = new ConsoleExcute();

            StringBuilder sb = new StringBuilder();
            sb.Append(" ");
            sb.Append(@"-gui -mega2 -totp");
            sb.Append(" ");
            sb.Append(string.Format(@"-server {0}", server));
            sb.Append(" ");
            sb.Append(string.Format(@"-port {0}", port));
            sb.Append(" ");
            sb.Append(string.Format(@"-id {0}", ConsoleExcute.QuoteArg(ID)));
            sb.Append(" ");
            sb.Append(string.Format(@"-pw {0}", ConsoleExcute.QuoteArg(PW)));
            sb.Append(" ");
            sb.Append(string.Format(@"-drive {0}", drive));
            sb.Append(" ");
            sb.Append(string.Format(@"-otp {0}", totp));
            sb.Append(" ");
            sb.Append(string.Format(@"-setupconfirm {0}", setupConfirm ? "1" : "0"));

            string szCmd = sb.ToString();
            Dictionary<int, string> messages = new Dictionary<int, string>();
            int exitCode = 0;
            bool isSuccess = ce.Exec(_boxMega, szCmd, out messages, out exitCode);

            ret.ExitCode = exitCode;
            if (isSuccess)
            {
                if (exitCode == 0)
                {
                    ret.Result = true;
                }
                else
                {
                    if (messages.Count >= 1)
                        ret.Msg = messages[1];
                    else
                        ret.Msg = string.Format("Received a failure as a result of the requested operation. Process=[{0}], CmdLine=[{1}].", _boxMega, szCmd);
                }
            }
            else
            {
                ret.Msg = string.Format("Failed to exec. Process=[{0}], CmdLine=[{1}].", _boxMega, szCmd);
            }

            return ret;
        }

        /// <summary>
        /// Logs the account out on the server; the result mapping matches installService.
        /// </summary>
        public ResponseModel Mega2UserLogout(string server, int port, string UID, string PWD, string drive)
        {
            ResponseModel ret = new ResponseModel();
            ret.Result = false;

            ConsoleExcute ce = new ConsoleExcute();

            StringBuilder sb = new StringBuilder();
            sb.Append(" ");
            sb.Append(@"-gui -mega2 -logout");
            sb.Append(" ");
            sb.Append(string.Format(@"-server {0}", server));
            sb.Append(" ");
            sb.Append(string.Format(@"-port {0}", port));
            sb.Append(" ");
            sb.Append(string.Format(@"-id {0}", ConsoleExcute.QuoteArg(UID)));
            sb.Append(" ");
            sb.Append(string.Format(@"-pw {0}", ConsoleExcute.QuoteArg(PWD)));
            sb.Append(" ");
            sb.Append(string.Format(@"-drive {0}", drive));

            string szCmd = sb.ToString();
            Dictionary<int, string> messages = new Dictionary<int, string>();
            int exitCode = 0;
            bool isSuccess = ce.Exec(_boxMega, szCmd, out messages, out exitCode);

            ret.ExitCode = exitCode;
            if (isSuccess)
            {
                if (exitCode == 0)
                {
                    ret.Result = true;
                }
                else
                {
                    if (messages.Count >= 1)
                    {
                        ret.Msg = messages[1];
                    }
                    else
                    {
                        ret.Msg = string.Format("Received a failure as a result of the requested operation. Process=[{0}], CmdLine=[{1}].", _boxMega, szCmd);
                    }
                }
            }
            else
            {
                ret.Msg = string.Format("Failed to exec. Process=[{0}], CmdLine=[{1}].", _boxMega, szCmd);
            }

            return ret;
        }

        /// <summary>
        /// Sends an event with quoted type, ip, key and value fields; the drive argument travels as
        /// -device and port is taken as a string, and the result mapping matches installService.
        /// </summary>
        public ResponseModel AddEvent(string type, string ip, string key, string value, string server, string port, string id, string pw, string drive)
        {
            ResponseModel ret = new ResponseModel();
            ret.Result = false;

            ConsoleExcute ce = new ConsoleExcute();

            StringBuilder sb = new StringBuilder();
            sb.Append(" ");
            sb.Append(@"-gui -mega2 -addevent");
            sb.Append(" ");
            sb.Append(string.Format(@"-type ""{0}""", type));
            sb.Append(" ");
            sb.Append(string.Format(@"-ip ""{0}""", ip));
            sb.Append(" ");
            sb.Append(string.Format(@"-id {0}", ConsoleExcute.QuoteArg(id)));
            sb.Append(" ");
            sb.Append(string.Format(@"-pw {0}", ConsoleExcute.QuoteArg(pw)));
            sb.Append(" ");
            sb.Append(string.Format(@"-key ""{0}""", key));
            sb.Append(" ");
            sb.Append(string.Format(@"-server {0}", server));
            sb.Append(" ");
            sb.Append(string.Format(@"-port {0}", port));
            sb.Append(" ");
            sb.Append(string.Format(@"-device {0}", drive));
            sb.Append(" ");
            sb.Append(string.Format(@"-value ""{0}""", value));

            string szCmd = sb.ToString();
            Dictionary<int, string> messages = new Dictionary<int, string>();
            int exitCode = 0;
            bool isSuccess = ce.Exec(_boxMega, szCmd, out messages, out exitCode);

            ret.ExitCode = exitCode;
            if (isSuccess)
            {
                if (exitCode == 0)
                {
                    ret.Result = true;
                }
                else
                {
                    if (messages.Count >= 1)
                        ret.Msg = messages[1];
                    else
                        ret.Msg = string.Format("Received a failure as a result of the requested operation. Process=[{0}], CmdLine=[{1}].", _boxMega, szCmd);
                }
            }
            else
            {
                ret.Msg = string.Format("Failed to exec. Process=[{0}], CmdLine=[{1}].", _boxMega, szCmd);
            }

            return ret;
        }

        /// <summary>
        /// Sends a heartbeat for the account, again passing the drive as -device; a non-zero exit
        /// returns the first output line or the fixed failure text.
        /// </summary>
        public ResponseModel HeartBeat(string server, string port, string id, string pw, string drive)
        {
            ResponseModel ret = new ResponseModel();
            ret.Result = false;

            ConsoleExcute ce = new ConsoleExcute();

            StringBuilder sb = new StringBuilder();
            sb.Append(" ");
            sb.Append(@"-gui -mega2 -heartbeat");
            sb.Append(" ");
            sb.Append(string.Format(@"-id {0}", ConsoleExcute.QuoteArg(id)));
            sb.Append(" ");
            sb.Append(string.Format(@"-pw {0}", ConsoleExcute.QuoteArg(pw)));
            sb.Append(" ");
            sb.Append(string.Format(@"-server {0}", server));
            sb.Append(" ");
            sb.Append(string.Format(@"-port {0}", port));
            sb.Append(" ");
            sb.Append(string.Format(@"-device {0}", drive));

            string szCmd = sb.ToString();
            Dictionary<int, string> messages = new Dictionary<int, string>();
            int exitCode = 0;
            bool isSuccess = ce.Exec(_boxMega, szCmd, out messages, out exitCode);

            ret.ExitCode = exitCode;
            if (isSuccess)
            {
                if (exitCode == 0)
                {
                    ret.Result = true;
                }
                else
                {
                    if (messages.Count >= 1)
                        ret.Msg = messages[1];
                    else
                        ret.Msg = string.Format("Received a failure as a result of the requested operation. Process=[{0}], CmdLine=[{1}].", _boxMega, szCmd);
                }
            }
            else
            {
                ret.Msg = string.Format("Failed to exec. Process=[{0}], CmdLine=[{1}].", _boxMega, szCmd);
            }

            return ret;
        }
    }
}
