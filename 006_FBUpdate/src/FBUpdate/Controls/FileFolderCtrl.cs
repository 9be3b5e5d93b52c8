using System;
using GartaNo.Util;
using System.IO;

namespace FBUpdate.Controls
{
    public class FileFolderCtrl
    {
        public bool CopyFile(string currentPath, string UpdatePath)
        {
            CyraVan.Trace2("Enter");
            bool bRet = true;
            try
            {
                CyraVan.Debug(string.Format("COPY FILE : current [{0}] / update[{1}]", currentPath, UpdatePath));
                CreateDirectory(Path.GetDirectoryName(UpdatePath));
                File.Copy(currentPath,UpdatePath, true);
                
                if(File.Exists(UpdatePath))
                {
                    File.Delete(currentPath);
                }
            }
            catch(Exception ee)
            {
                CyraVan.Exception(ee.ToString());
                return false;
            }
            CyraVan.Trace2("Leave");
            return bRet;
        }
        //폴더 이동
        public bool  MoveFolder(string currentPath, string UpdatePath)
        {
            CyraVan.Trace2("Enter");
            bool bRet = true;
                try
                {
                    CyraVan.Debug("currentPath - " + currentPath + " / UpdatePath - " + UpdatePath);
                    if (Directory.Exists(UpdatePath))
                    {
                        Directory.Delete(UpdatePath, true);
                    }

                    Directory.Move(currentPath, UpdatePath);
                    
                }
                catch (Exception ee)
                {
                    CyraVan.Exception(ee.ToString());
                    return false;
                }
            CyraVan.Trace2("Leave");
            return bRet;
        
        }
        //폴들 생성
        public bool CreateDirectory(string path)
        {
            try
            {
                DirectoryInfo dirHold = new DirectoryInfo(path);
                if (!dirHold.Exists)
                {
                    Directory.CreateDirectory(path);
                }
                else
                    return false;
                  
            }
            catch (Exception e)
            {
                CyraVan.Exception(e.ToString());
                return false;
            }
            return true;
        }
        //폴더 제거
        public bool DeleteFolder(string path)
        {
            try
            {
                if (Directory.Exists(path))
                {
                    Directory.Delete(path, true);
                }
            }
            catch (Exception e)
            {
                CyraVan.Warrning(string.Format("폴더 삭제 오류 [{0}]", path));
                CyraVan.Exception(e.ToString());
                return false;
            }
            return true;
        }
    }
}
