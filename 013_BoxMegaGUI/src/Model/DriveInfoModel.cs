/*
 * Describes one entry of a drive list: a path in Name, a display label in VolName and a kind in
 * DriveType, each raising change notifications. SetType fills all three from a
 * System.IO.DriveInfo; a flag forces the Mega kind. GetVolumLabel chooses between the volume's own
 * label and a resource default. SetShourtCut instead points the entry at the desktop, documents or
 * downloads folder. The SetType overloads and GetVolumLabel log errors through CyraVan rather than
 * throwing.
 */
using GartaNo.Util;
using System;
using System.Runtime.InteropServices;

namespace BoxMegaGUI.Model
{
    public class DriveInfoModel : ModelBase
    {
        [DllImport("Shell32.dll")]
        private static extern int SHGetKnownFolderPath(
        [MarshalAs(UnmanagedType.LPStruct)] Guid rfid,
        uint dwFlags,
        IntPtr hToken,
        out IntPtr ppszPath);

        /// <summary>
        /// Indexed by the KnownFolder enum value, so both must keep the same order;
        /// KnownFolder.Downloads (3) selects the fourth entry.
        /// </summary>
        private static string[] KnownFolderGuids = new string[]
        {
            "{56784854-C6CB-462B-8169-88E350ACB882}", // KnownFolder.Contacts  
            "{B4BFCC3A-DB2C-424C-B029-7FE99A87C641}", // KnownFolder.Desktop  
            "{FDD39AD0-238F-46AF-ADB4-6C85480369C7}", // KnownFolder.Documents  
            "{374DE290-123F-4565-9164-39C4925E467B}", // KnownFolder.Downloads  
            "{1777F761-68AD-4D8A-87BD-30B759FA33DD}", // KnownFolder.Favorites  
            "{BFB9D5E0-C6A9-404C-B2B2-AE6DB6AF4968}", // KnownFolder.Links  
            "{4BD8D571-6D19-48D3-BE97-422220080E43}", // KnownFolder.Music  
            "{33E28130-4E1E-4676-835A-98395C3BC3BB}", // KnownFolder.Pictures  
            "{4C5C32FF-BB9D-43B0-B5B4-2D72E54EAAA4}", // KnownFolder.SavedGames  
            "{7D1D3A04-DEBB-4115-95CF-2F29DA2920DA}", // KnownFolder.SavedSearches  
            "{18989B1D-99B5-455B-841C-AB7C74E4DDFC}"  // KnownFolder.Videos  
        };

        // From Known folder GUIDs you can get  
        // Special folder enumeration  
        public enum KnownFolder : uint
        {
            Contacts = 0,
            Desktop = 1,
            Documents = 2,
            Downloads = 3,
            Favorites = 4,
            Links = 5,
            Music = 6,
            Pictures = 7,
            SavedGames = 8,
            SavedSearches = 9,
            Videos = 10
        }



        private string _name = string.Empty;
        public string Name
        {
            get => _name;
            set
            {
                _name = value; 
                OnPropertyChanged("Name");
            }
        }

        private string _volName = string.Empty;
        public string VolName 
        {
            get => _volName;
            set
            {
                _volName = value;
                OnPropertyChanged("VolName");
            }
        }

        /// <summary>
        /// SetType assigns Local, Removable or Mega to DriveType. The shortcut values are only
        /// inputs to SetShourtCut and are never stored in DriveType.
        /// </summary>
        public enum Type : uint
        {
            None = 0,
            Local = 1,
            Removable = 2,
            Mega = 3,
            Shortcut_Desktop = 4,
            Shortcut_MyDocument = 5,
            Shortcut_Download = 6,
        }

        private Type _Type = Type.None;
        public DriveInfoModel.Type DriveType
        {
            get => _Type;
            private set
            {
                _Type = value;
                OnPropertyChanged("DriveType");
            }
        }

        /// <summary>
        /// Handles only the three shortcut kinds; any other value returns false and changes
        /// nothing. DriveType is never changed here.
        /// </summary>
        public bool SetShourtCut(Type type)
        {
            bool ret = true;
            if (type == Type.Shortcut_Desktop)
            {
                VolName = Common.GetResString("ShortCut_Desktop");
                Name = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            }
            else if (type == Type.Shortcut_MyDocument)
            {
                VolName = Common.GetResString("Shortcut_MyDocument");
                Name = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }
            else if (type == Type.Shortcut_Download)
            {
                VolName = Common.GetResString("Shortcut_Download");
                string downloadFolderPath = string.Empty;

                try
                {
                    string downloadGUID = KnownFolderGuids[(int)KnownFolder.Downloads];
                    // The path is read from the per-user Shell Folders registry key, with the GUID
                    // string as the value name. A missing value becomes an empty Name, and the
                    // method still returns true.
                    var res = Microsoft.Win32.Registry.GetValue(@"HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Explorer\Shell Folders", downloadGUID, string.Empty);
                    downloadFolderPath = Convert.ToString(res);

                    Name = downloadFolderPath;

                }catch (Exception ex)
                {
                    // VolName was set before the try, so a failure leaves the new label in place
                    // with Name unchanged.
                    ret = false;
                    CyraVan.Exception(ex.Message);
                }finally
                {
                }
            }
            else
            {
                ret = false;
            }

            return ret;
        }

        public void SetType(string drivePath, bool isMegaDrive = false)
        {
            try
            {
                // An invalid path makes the DriveInfo constructor throw; the error is logged and
                // the entry stays as it was.
                System.IO.DriveInfo drive = new System.IO.DriveInfo(drivePath);
                SetType(drive, isMegaDrive);
            }
            catch (Exception ex)
            {
                CyraVan.Error(ex.Message);
            }
            finally
            {
            }
        }

        public void SetType(System.IO.DriveInfo drive, bool isMegaDrive = false)
        {
            try
            {
                Name = drive.Name;
                // The Mega flag takes precedence over the reported drive type. Every other drive
                // that is not removable counts as Local.
                if (isMegaDrive)
                {
                    DriveType = Type.Mega;                    
                }
                else if(drive.DriveType == System.IO.DriveType.Removable)
                {
                    DriveType = Type.Removable;                   
                }
                else
                {
                    DriveType = Type.Local;                    
                }

                
                VolName = GetVolumLabel(drive, isMegaDrive);
            }
            catch (Exception ex)
            {
                // Assignments made before the failure, such as Name, remain in place.
                CyraVan.Error(ex.Message);
            }
            finally
            {
            }
        }

        /// <summary>
        /// Also sets Name as a side effect. It picks a resource default by kind and returns the
        /// volume's own label when that is not blank. The finally block substitutes the default
        /// whenever the result is blank, also after an exception from reading VolumeLabel. Example:
        /// a removable drive with no label returns the Def_Removeable_Volume_Label text.
        /// </summary>
        public string GetVolumLabel(System.IO.DriveInfo drive, bool isMegaDrive = false)
        {
            string volLabel = string.Empty;
            string myVolLabel = string.Empty;
            try
            {
                Name = drive.Name;
                
                if (isMegaDrive)
                {
                    myVolLabel = Common.GetResString("MainTitle");
                    if (!string.IsNullOrWhiteSpace(drive.VolumeLabel))
                    {
                        volLabel = drive.VolumeLabel;
                    }                    
                }
                else if (drive.DriveType == System.IO.DriveType.Removable)
                {
                    myVolLabel = Common.GetResString("Def_Removeable_Volume_Label");
                    if (!string.IsNullOrWhiteSpace(drive.VolumeLabel))
                    {
                        volLabel = drive.VolumeLabel;
                    }
                }
                else
                {
                    myVolLabel = Common.GetResString("Def_Local_Volume_Label");
                    if (!string.IsNullOrWhiteSpace(drive.VolumeLabel))
                    {
                        volLabel = drive.VolumeLabel;
                    }
                }                
            }
            catch (Exception ex)
            {
                CyraVan.Error(ex.Message);
            }
            finally
            {
                if (string.IsNullOrWhiteSpace(volLabel))
                    volLabel = myVolLabel;
            }
            return volLabel.Clone() as string;
        }
    }
}
