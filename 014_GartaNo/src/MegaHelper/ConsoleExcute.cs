/*
 * Runs an external program with no window and collects its standard output into a dictionary keyed
 * from 1. Exec passes the args string on unchanged, so values inside it are meant to be wrapped
 * with QuoteArg first. It reads lines until the first empty or whitespace-only one, drains the
 * rest, waits for exit and reports the exit code through both the out parameter and ExitCode. Each
 * trace write happens only while a marker file exists.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Security.AccessControl;
using System.Text.RegularExpressions;

namespace MegaHelper
{
    public class ConsoleExcute
    {
        /// <summary>
        /// Set by Exec only after the process exits; a failed start or an exception leaves the
        /// previous run's value in place.
        /// </summary>
        private int _exitCode = -1;
        public int ExitCode
        {
            get => _exitCode;
            private set => _exitCode = value;
        }
        /// <summary>
        /// Checked anew at each trace point, so logging follows the marker file even while a
        /// process is running.
        /// </summary>
        public bool IsLoggingFileExist()
        {
            string logging_signal_file = @"C:\Windows\Temp\logging.dat";
            if (System.IO.File.Exists(logging_signal_file))
                return true;
            return false;
        }
        /// <summary>
        /// One value as one command-line argument: quoted, its quotes escaped and the backslashes
        /// before them doubled, so that spaces and quotes in an ID or a password stay in it.
        /// </summary>
        public static string QuoteArg(string value)
        {
            // Backslashes are doubled only where they come right before a quote or the end, and
            // each quote becomes \"; for example a"b gives "a\"b" and C:\dir\ gives "C:\dir\\",
            // while other backslashes stay single. A null value becomes an empty quoted pair.
            return "\"" + Regex.Replace(value ?? "", @"(\\*)(""|\z)", m => m.Groups[1].Value + m.Groups[1].Value + (m.Groups[2].Length > 0 ? "\\\"" : "")) + "\"";
        }
        /// <summary>
        /// Returns true once the process has started and exited. It returns false with exitCode -1
        /// when Start reports no process, or false with -2 on any exception, such as a missing
        /// program. The output dictionary is a new instance even on failure.
        /// </summary>
        public bool Exec(string runPath, string args, out Dictionary<int, string> output, out int exitCode, bool blocking = true)
        {
            bool _ret = false;

            output = new Dictionary<int, string>();
            exitCode = -1;

            try
            {
                Process p = new Process();
                p.StartInfo.Arguments = args;
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.RedirectStandardOutput = true;
                p.StartInfo.FileName = runPath;
                p.EnableRaisingEvents = true;
                p.Exited += new EventHandler(P_Exited);
                p.StartInfo.CreateNoWindow = true;
                p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;

                bool started = p.Start();
                blocking = true;

                if (IsLoggingFileExist())
                    Trace.WriteLine(args);

                if (started)
                {
                    int index = 0;
                    while (true)
                    {
                        string line = p.StandardOutput.ReadLine();

                        if (blocking)
                        {
                            // ReadLine gives null at end of stream, which this test also catches;
                            // an empty line in the middle of the output ends collection too, so
                            // later lines are not returned.
                            if (string.IsNullOrWhiteSpace(line))
                            {
                                // Draining the rest keeps the child from stalling on a full output
                                // pipe before WaitForExit below.
                                p.StandardOutput.ReadToEnd();
                                break;
                            }
                        }
                        else
                        {
                            if (index > 100)
                            {
                                if (args.Contains("list"))
                                {
                                    string logging_mesg = $" linecount  over ....";
                                    Trace.WriteLine(logging_mesg);
                                }

                                break;
                            }
                        }

                        index++;
                        // index is incremented first, so keys run 1, 2, 3 in the order the lines
                        // were read.
                        output.Add(index, line);

                        if (IsLoggingFileExist())
                            Trace.Write($"[{index}] ");

                        if (IsLoggingFileExist())
                            Trace.WriteLine(line);

                    }

                    if (blocking)
                    {
                        p.WaitForExit();
                        ExitCode = p.ExitCode;
                    }
                    else
                    {
                        ExitCode = -1;
                    }

                    if (IsLoggingFileExist())
                        Trace.WriteLine($"End Process. ExitCode=[{ExitCode}]", "info");

                    _ret = true;
                    exitCode = ExitCode;
                }

            }
            catch (Exception ex)
            {
                if (IsLoggingFileExist())
                    Trace.WriteLine(ex.ToString());
                exitCode = -2;
                _ret = false;
            }
            finally
            {

            }

            return _ret;
        }


        private void P_Exited(object sender, EventArgs e)
        {
            if(IsLoggingFileExist())
                Trace.WriteLine(" @ P_Exited.");
        }
    }
}
