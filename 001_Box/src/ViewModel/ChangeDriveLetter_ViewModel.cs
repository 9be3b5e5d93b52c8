/*
 * Lets the user pick a free drive letter and reassign it to entries of Common.Instance.cifsInfos.
 * The constructor fills Letter with the letters not in use, from a starting letter set by policy
 * through Z. The view binds SelectedDrive to the current letter and ChangeDrive to the new one. On
 * OK a UI theme flag decides the outcome: either the choice goes back to the ChangeDriveLetterView
 * as DialogValue, or the matching cifsInfos entries are rewritten. Close reports a false dialog
 * result.
 */
using Box.Model;
using Box.View;
using GartaNo;
using GartaNo.Util;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Input;

using System.Windows.Controls;


namespace Box.ViewModel
{
    public class ChangeDriveLetter_ViewModel : ModelBase
    {
        private string _ChangeDrive;

        //로고 이미지
        public String ProductLogo
        {
            get
            {
                return Common.TitleImage;
            }
        }
        public String SelectedDrive
        {
            get
            {
                return _SelectedDrive;
            }
            set
            {
                _SelectedDrive = value;
                OnPropertyChanged("SelectedDrive");
            }
        }
        public String ChangeDrive
        {
            get
            {
                return _ChangeDrive;
            }
            set
            {
                _ChangeDrive = value;
                OnPropertyChanged("ChangeDrive");
            }
        }

         
        public ObservableCollection<String> Letter
        {
            get
            {
                return letter;
            }
            set
            {
                letter = value;
                OnPropertyChanged("Letter");
            }
        }


        /// <summary>
        /// The "..." placeholder equals no upper-cased drive letter, so OK without a selection
        /// changes no cifsInfos entry.
        /// </summary>
        private String _SelectedDrive = "...";
        private ObservableCollection<String> letter = new ObservableCollection<String>();
        public ChangeDriveLetter_ViewModel()
        {
            GetUsedDrive();
        }

        public ICommand OkCommand
        {
            get
            {
                return (new CommandBase(OkBtnClick));
            }
        }

        private void OkBtnClick(object obj)
        {
            Window win = obj as Window;
            // The dialog result is set before either branch, so the caller of ShowDialog sees true
            // on OK whichever branch runs.
            win.DialogResult = true;

            if(Common.Instance.UIThema.WrapupDrivesMount) // 범용탈로그 단말기 Dirve 설정 처리
            {
                ((ChangeDriveLetterView)win).DialogValue = this.ChangeDrive; 
            }
            else  // 일반 단말기 Dirve 설정 처리 
            {
                for (int i = 0; i < Common.Instance.cifsInfos.Count; i++)
                {
                    // Only the stored letter is upper-cased, so SelectedDrive must already be
                    // upper-case to match. Every matching entry is updated, not just the first;
                    // each keeps its old letter in ChangeLetter and is flagged with
                    // SetChangeLetter.
                    if (Common.Instance.cifsInfos[i].Letter.ToUpper().Equals(this.SelectedDrive))
                    {
                        Common.Instance.cifsInfos[i].Letter = this.ChangeDrive;
                        Common.Instance.cifsInfos[i].ChangeLetter = this.SelectedDrive;
                        Common.Instance.cifsInfos[i].SetChangeLetter = true;
                    }
                }
            }
            win.Close();
        }
        public ICommand CloseCommand
        {
            get
            {
                return (new CommandBase(CloseBtnClick));
            }
        }

        private void CloseBtnClick(object obj)
        {
            Window win = obj as Window;
            win.DialogResult = false;
            win.Close();
        }

        private void GetUsedDrive()
        {
            try
            {
                string[] strArrlogicalDrives = Directory.GetLogicalDrives();
                // Index 2 is 'C', so by default A and B are never offered. A policy Beginletter of
                // "F" gives 70 - 65 = 5, so the list starts at F.
                int Begin = 2;
                if (!string.IsNullOrEmpty(Common.Instance.WebPolicy.Beginletter))
                    Begin = Common.Instance.WebPolicy.Beginletter[0] - 65;

                for (Int32 i = Begin; i < 26; i++)
                {
                    String alphbet = String.Format("{0}", (char)(65 + i)).Substring(0, 1);
                    Boolean b = false;
                    foreach (String str in strArrlogicalDrives)
                    {
                        // GetLogicalDrives returns roots such as "C:\", so the first character is
                        // the drive letter compared against the candidate.
                        String t = str.Substring(0, 1);
                        if (alphbet.ToUpper().Equals(t.ToUpper()))
                        {
                            b = true;
                            break;
                        }
                    }

                    if (b == false)
                        Letter.Add(String.Format("{0}", (char)(65 + i)));
                }
            }           
            catch (Exception e)
            {
                // On failure the error is logged, and Letter keeps whatever letters were added
                // before the exception.
                GartaNo.Util.CyraVan.Exception(e.ToString());
            }
        }


        

    }

}
