/*
 * Backs up the mounted drive into a zip file in a folder the user picks, and moves the admin setup
 * window to other dialogs. BackUpData asks for confirmation, turns fake-file mode off and picks a
 * destination folder. It then runs ZipFiles on a worker task while the window shows a loading
 * overlay. ZipFiles walks the list from GenerateFileList and reports progress through
 * SetBackupFileCount after every entry. BackupCancel and the zip loop share the CancelBackUp flag:
 * setting it stops the loop after the current file, and BackUpData then deletes the partial
 * archive. When the backup ends, the admin window is closed and shown again.
 */
using BoxMini.View;
using BoxMini.ViewModel;

using GrpClient;

using ICSharpCode.SharpZipLib.Zip;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using GartaNo.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Policy;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;


namespace BoxMini.Model
{
    public class AdminSetupModel
    {
        /// <summary>
        /// Set by BackupCancel and polled by ZipFiles after each entry. BackUpData resets it to
        /// false before each run, so an earlier cancel does not stop the next backup.
        /// </summary>
        public bool CancelBackUp = false;

        /// <summary>
        /// Closes the admin window first, then blocks on the device search dialog until that dialog
        /// closes.
        /// </summary>
        public void SelecteDevice()
        {
            Common.Instance.AdminSetupWindow.Close();
            SearchDeviceWindow win = new SearchDeviceWindow();
            win.ShowDialog();
        }

        public void FactoryReset()
        {
        }


        /// <summary>
        /// Hides the admin window rather than closing it while the modal user dialog is open, so
        /// the same window instance is shown again once ShowDialog returns.
        /// </summary>
        public void SetUser()
        {
            UserSetWindow userSetWin = new UserSetWindow();
            Common.Instance.AdminSetupWindow.Visibility = Visibility.Hidden;
            userSetWin.ShowDialog();
            Common.Instance.AdminSetupWindow.Visibility = Visibility.Visible;
        }





        #region section - Backup

        /// <summary>
        /// Being async void, callers cannot await it. Failures are reported by message box inside
        /// the method rather than thrown.
        /// </summary>
        public async void BackUpData()
        {
            string TargetPath;
            // A No answer returns before any mode change or folder dialog.
            if (Common.Instance.ShowMessageBox(Common.Instance.AdminSetupWindow, Common.GetString("MainTitle"), Common.GetString("ManualCopyDelayMsg"), MessageViewModel.ButtonType.TYPE_YESNO) == false)
            {
                return;
            }

            // Fake-file mode is switched off so that the backup reads the real file contents.
            if (Common.Instance.checkFakeFileMode)
            {
                BridgeWrapper.UpdateFileFakeMode("false");
                BridgeWrapper.BoxApplianceSetManualAccessModeFused(true);
                Common.Instance.checkFakeFileMode = false;
            }


            string CreateZipFile = "";

            try
            {
                string FilePath = string.Empty;

                FolderBrowserDialog Dialog = new FolderBrowserDialog();
                if (Dialog.ShowDialog() == DialogResult.OK)
                {
                    FilePath = Dialog.SelectedPath;
                }
                else
                {
                    // Cancelling the folder dialog hides the overlay and returns without the
                    // close-and-reopen step at the end of the method.
                    Common.Instance.AdminSetupWindow.LoadingCtrl(false, Common.GetString("FolderBackpupRunning2"));
                    return;
                }



                Common.Instance.AdminSetupWindow.Loading_Cancel.Visibility = Visibility.Visible;
                Common.Instance.AdminSetupWindow.LoadingCtrl(true, Common.GetString("FolderBackpupRunning2"));

                // Local time in yyyyMMdd_HHmmss form, so backup names sort by start time.
                // File.Create in ZipFiles replaces any file that already has that name.
                string CreateTime = DateTime.Now.ToString("yyyyMMdd_HHmmss");
                string CreateFileName = string.Format("{0}_FilingBoxTeam.zip", CreateTime);

                CreateZipFile = Path.Combine(FilePath, CreateFileName);

                // The drive root is three characters long (letter, colon, backslash), and ZipFiles
                // relies on that when it trims entry names.
                TargetPath = Common.Instance.MountDriveLetter + @":\";

                CancelBackUp = false;

                await Task.Run(() =>
                {
                    try
                    {
                        bool Ret = ZipFiles(TargetPath , CreateZipFile, Common.Instance.UserPassword);
                        CyraVan.Debug($"BackUpData() : ret={Ret.ToString()}, CancelBackUp={CancelBackUp.ToString()}");
                        // ZipFiles returns true both on success and after a cancel, so the flag
                        // decides which of the two happened.
                        if (Ret == true)
                        {
                            if (CancelBackUp == true)
                            {
                                // On cancel it pauses a second and shows the cancel message, then
                                // deletes the partial zip if it exists.
                                System.Threading.Thread.Sleep(1000);
                                Common.Instance.ShowMessageBox(Common.Instance.AdminSetupWindow, Common.GetString("MainTitle"), Common.GetString("FolderBackpupCanceled"), MessageViewModel.ButtonType.TYPE_OK);

                                if (File.Exists(CreateZipFile)) {
                                    File.Delete(CreateZipFile);
                                }                              

                            }
                            else
                            {
                                Common.Instance.ShowMessageBox(Common.Instance.AdminSetupWindow, Common.GetString("MainTitle"), Common.GetString("FolderBackpupComplete"), MessageViewModel.ButtonType.TYPE_OK);
                            }
                        }
                        else
                        {
                            // False means either the drive root did not exist or writing an entry
                            // threw before the loop finished.
                            Common.Instance.ShowMessageBox(Common.Instance.AdminSetupWindow, Common.GetString("MainTitle"), Common.GetString("FolderBackpupCreateError1"), MessageViewModel.ButtonType.TYPE_OK);
                        }
                    }
                    catch (Exception ex)
                    {
                        CyraVan.Exception(ex.ToString());
                        Common.Instance.ShowMessageBox(Common.Instance.AdminSetupWindow, Common.GetString("MainTitle"), Common.GetString("FolderBackpupCreateError2"), MessageViewModel.ButtonType.TYPE_OK);
                    }
                });

            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.ToString());
                Common.Instance.ShowMessageBox(Common.Instance.AdminSetupWindow, Common.GetString("MainTitle"), Common.GetString("FolderBackpupCreateError3"), MessageViewModel.ButtonType.TYPE_OK);
            }

            // Reached after success, failure or cancel. The window is closed and, after a
            // one-second pause, shown again through Common.ShowAdminSetupWindow.
            Common.Instance.AdminSetupWindow.Close();

            System.Threading.Thread.Sleep(1000);
            Common.ShowAdminSetupWindow();
        }



        /// <summary>
        /// Returns false when the target folder does not exist (no zip is created then) or when
        /// writing an entry throws. Returns true on completion, or whenever CancelBackUp is set,
        /// even if an exception occurred. With isDeleteFolder true the source folder is removed
        /// recursively afterwards, and errors from that are ignored.
        /// </summary>
        public bool ZipFiles(string targetFolderPath, string zipFilePath, string password, bool isDeleteFolder = false)  
        {
            bool Ret = false;
            if (Directory.Exists(targetFolderPath) == true)
            {
                ArrayList fil = GenerateFileList(targetFolderPath);
                // Shows 0 of the total before the first entry is written.
                SetBackupFileCount(fil.Count, 0);
                // Strips the drive root so entry names are relative, e.g. "E:\Docs\a.txt" becomes
                // the entry "Docs\a.txt".
                int TrimLength = 3;
                byte[] Buffer;
                ICSharpCode.SharpZipLib.Zip.ZipOutputStream OutputStream = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(File.Create(zipFilePath));
                try
                {
                    // A null or empty password leaves the archive without a password.
                    if (password != null && password != string.Empty)
                    {
                        OutputStream.Password = password;
                    }
                    OutputStream.SetLevel(9);  // maximum compression

                    int CurrentFileIndex = 0;
                    foreach (string filePath in fil)
                    {
                        Console.WriteLine(filePath);
                        ICSharpCode.SharpZipLib.Zip.ZipEntry ZipEntry = new ICSharpCode.SharpZipLib.Zip.ZipEntry(filePath.Remove(0, TrimLength));
                        OutputStream.PutNextEntry(ZipEntry);

                        // Names ending in a slash are the empty-folder markers from
                        // GenerateFileList and get no data written.
                        if (!filePath.EndsWith(@"/"))
                        {
                            using (FileStream StreamReader = File.OpenRead(filePath))
                            {
                                // The whole file is read into one buffer sized to its length, then
                                // written into the entry.
                                Buffer = new byte[StreamReader.Length];
                                StreamReader.Read(Buffer, 0, Buffer.Length);
                                OutputStream.Write(Buffer, 0, Buffer.Length);
                            }
                        }

                        CurrentFileIndex = CurrentFileIndex + 1;
                        SetBackupFileCount(fil.Count, CurrentFileIndex);
                        // Cancel is checked only between files, so a file already in progress is
                        // written in full first.
                        if (CancelBackUp == true)
                        {
                            break;
                        }
                    }
                    Ret = true;
                }
                catch
                {
                    Ret = false;
                }
                finally
                {
                    // Runs on success, error and cancel alike, so the output stream is finished
                    // and closed in every case.
                    OutputStream.Finish();
                    OutputStream.Close();
                    if (CancelBackUp == true)
                    {
                        Ret = true;
                    }
                }

                if (isDeleteFolder)
                {
                    try
                    {
                        Directory.Delete(targetFolderPath, true);
                    }
                    catch { }
                }
            }

            return Ret;
        }

        /// <summary>
        /// Lists paths depth-first: a folder's own files come first, then each subfolder's list. A
        /// folder with no files and no subfolders is added as its path plus "/" so the zip keeps
        /// it, while a folder holding only subfolders adds nothing for itself.
        /// </summary>
        private ArrayList GenerateFileList(string Dir)
        {
            ArrayList fils = new ArrayList();
            bool empty = true;
            foreach (string file in Directory.GetFiles(Dir))
            {
                fils.Add(file);
                empty = false;
            }

            if (empty && Directory.GetDirectories(Dir).Length == 0)
            {
                fils.Add(Dir + @"/");
            }

            foreach (string dirs in Directory.GetDirectories(Dir))
            {
                foreach (object obj in GenerateFileList(dirs))
                {
                    fils.Add(obj);
                }
            }
            return fils;
        }

        /// <summary>
        /// Called from the worker task, so the text is set through Common.RunUI. It reads like
        /// "&lt;running message&gt; [3/10]".
        /// </summary>
        private void SetBackupFileCount(int total, int count) {
            Common.RunUI(() => {
                Common.Instance.AdminSetupWindow.Comment_Text.Text = string.Format("{0} [{1}/{2}]", Common.GetString("FolderBackpupRunning"), count.ToString(), total.ToString());
            });
        }

        /// <summary>
        /// Updates the overlay text and hides its cancel button, then sets the flag the zip loop
        /// reads after its current file.
        /// </summary>
        public void BackupCancel()
        {
            Common.RunUI(()=> {
                Common.Instance.AdminSetupWindow.Comment_Text.Text = Common.GetString("FolderBackpupCancel");
                ((AdminSetupViewModel)Common.Instance.AdminSetupWindow.DataContext).LoadingCancel_Visibility = Visibility.Collapsed;
            });
            CancelBackUp = true;
        }


        #endregion

    }
}
