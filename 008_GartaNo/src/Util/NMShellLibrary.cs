/*
 * Creates and deletes Windows shell library (.library-ms) files in a user's Roaming Libraries
 * folder using the Windows API Code Pack ShellLibrary type. Add_Library validates its inputs and
 * picks the profile of the current user or, when the process identity does not contain that user
 * name, the active session user from NMWTSApi. It returns the new library's parsing name.
 * Remove_Library always uses the active session user's folder. Both report failure as false and
 * pass exceptions to CyraVan.Exception.
 */
using System;
using System.Linq;
using System.Security.Principal;
using System.IO;

using Microsoft.WindowsAPICodePack.Shell;

using System.ServiceProcess;

namespace GartaNo.Util
{
    public class NMShellLibrary
    {
        public static bool Add_Library(string libraryName, string path, string resourceModule, int resourceID, out string librayPath)
        {
            librayPath = string.Empty;

            if (string.IsNullOrWhiteSpace(libraryName))
                return false;

            if (string.IsNullOrWhiteSpace(path))
                return false;

            // path must be an existing .lnk file, with the extension compared case-insensitively,
            // or an existing folder; any other file or a missing path returns false.
            if(System.IO.File.Exists(path))
            {
                if(Path.GetExtension(path).ToLower() != ".lnk")
                {
                    return false; //바로가기만 허용
                }
            }
            else if(!System.IO.Directory.Exists(path))
            {
                return false; //폴더 or 바로가기 지정
            }


            try
            {
                string strHomepath = System.IO.Path.Combine( System.Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), @"AppData\Roaming");

                //Check Admin
                string curUser = System.Environment.UserName.ToLower();

                // When the Windows identity name does not contain Environment.UserName, the
                // library goes into the active session user's profile instead of the running
                // account's.
                if(System.Security.Principal.WindowsIdentity.GetCurrent().Name.ToLower().Contains(curUser) == false)
                {
                    strHomepath = System.IO.Path.Combine( NMWTSApi.GetActiveSessionUserPath(false), @"AppData\Roaming");
                }

                string strDir = System.IO.Path.Combine( strHomepath, @"Microsoft\Windows\Libraries");

                // The true argument overwrites any existing library of the same name, so the
                // library ends up holding only the newly added path.
                ShellLibrary library = new ShellLibrary(libraryName, strDir, true);

                library.Add(path);
                library.LibraryType = LibraryFolderType.Documents;

                if (!string.IsNullOrWhiteSpace(resourceModule))
                {
                    if (System.IO.File.Exists(resourceModule))
                    {
                        library.IconResourceId = new IconReference(resourceModule, resourceID);
                    }
                }

                    // ParsingName is read before Close so the caller receives the library's
                    // location.
                    librayPath = library.ParsingName;

                    library.Close();

            }
            catch(Exception ex1)
            {
                CyraVan.Exception(ex1.ToString());
                return false;
            }

            return true;
        }


        public static bool Remove_Library(string libraryName)
        {
            if (string.IsNullOrWhiteSpace(libraryName))
                return false;

            // Always resolves the active session user's profile, never the running account's.
            string strHomepath = NMWTSApi.GetActiveSessionUserPath(false);

            string strDir = System.IO.Path.Combine( strHomepath, @"AppData\Roaming\Microsoft\Windows\Libraries");

            string filePath = $"{strDir}\\{libraryName}.library-ms";

            if (string.IsNullOrWhiteSpace(filePath))
                return false;
    
            // A missing library file returns false, the same result as a failed delete.
            if (!System.IO.File.Exists(filePath))
                return false;

            try
            {
                FileAttributes attr = System.IO.File.GetAttributes(filePath);

                if (!attr.HasFlag(FileAttributes.Directory) && System.IO.File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
                
            }
            catch(Exception ex1)
            {
                CyraVan.Exception(ex1.ToString());
                return false;
            }

            return true;
            

        }


    }

}
