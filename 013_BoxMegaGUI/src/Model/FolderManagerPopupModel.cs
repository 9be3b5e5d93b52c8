/*
 * Holds the state behind a folder-manager popup: its type, title, the selected paths and the
 * chosen name. It also picks a free name for a new folder. Only PopupType raises a change
 * notification, so bindings see the other properties only as they were when read. The name search
 * reads the current folder from Common.Engine.MegaExplorer and checks the disk for each candidate.
 */
using System;
using System.Windows;

using GartaNo.Util;


using System.IO;

namespace BoxMegaGUI.Model
{
    public class FolderManagerPopupModel : ModelBase
    {
        #region [Private Member]

        POPUP_TYPE _popupType = POPUP_TYPE.Confirm;
        string _popupTitle = string.Empty;
        string[] _InputDataArray = null;
        string _TargetData = null;

        #endregion

        #region [생성자]

        public FolderManagerPopupModel()
        {
            Init();
        }

        #endregion

        #region [Method]

        public void Init()
        {

        }

        #endregion

        #region [public property]
        /// <summary>
        /// 확인창 type
        /// </summary>
        public POPUP_TYPE PopupType
        {
            get { return _popupType; }
            set
            {
                _popupType = value;
                // The literal "PopupType" has to match the property name, or bound views won't
                // refresh.
                OnPropertyChanged("PopupType");
            }
        }



        /// <summary>
        /// Title
        /// </summary>
        public string PopupTitle
        {
            get { return _popupTitle; }
            set
            {
                _popupTitle = value;
            }
        }

        /// <summary>
        /// Make New Folder Name
        /// </summary>
        public string MakeNewFodlerName()
        {
            string krFolderName = Common.GetResString("FolderName_ToCreate");
            string CreateFolderName = string.Empty;
            string FolderFullPath = string.Empty;

            // Index 0 tries the plain localized name, and each later pass appends a counter. For
            // example, if "N" and "N (1)" already exist as folders, passes 0 and 1 fail the Exists
            // test and "N (2)" is returned.
            int index = 0;
            do
            {
                try
                {
                    if (index > 0)
                    {
                        CreateFolderName = $"{krFolderName} ({index})";
                    }
                    else
                    {
                        CreateFolderName = krFolderName;
                    }

                    CyraVan.Debug($"CurrentFolderPath=[{Common.Engine.MegaExplorer.CurrentFolder.CurrentFolderPath}]");
                    CyraVan.Debug($"create_folder=[{CreateFolderName}]");
                    // The candidate is combined with the explorer's current folder, so the
                    // existence test checks that folder and not a path relative to the process
                    // directory.
                    FolderFullPath = System.IO.Path.Combine(Common.Engine.MegaExplorer.CurrentFolder.CurrentFolderPath, CreateFolderName);


                }
                catch (Exception e)
                {
                    // A failure is only logged, and FolderFullPath keeps its previous value. The
                    // loop test then rechecks that older path instead of the new candidate.
                    CyraVan.Exception(e.Message);
                    CyraVan.Exception(e.ToString());
                }
                index++;
            } while (System.IO.Directory.Exists(FolderFullPath));

            // Returns only the name, not the full path, and creates no folder.
            return CreateFolderName;

        }

        /// <summary>
        /// 선택된 file or folder path
        /// </summary>
        public string[] InputDataArray
        {
            get { return _InputDataArray; }
            set
            {
                _InputDataArray = value;
            }
        }


        /// <summary>
        /// 선택된(유저가) file name or folder name
        /// </summary>
        public string TargetData
        {
            get { return _TargetData; }
            set
            {
                _TargetData = value;
            }
        }

        #endregion
    }
}
