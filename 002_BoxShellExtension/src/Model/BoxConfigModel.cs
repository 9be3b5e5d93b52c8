#if FBTEXT
using FBTExt.Ctrl;
#else
using BoxShellExtension.Ctrl;
#endif
using System;
using System.IO;
using System.Xml;
#if FBTEXT
using static FBTExt.Ctrl.LogHelper;
#else
using static BoxShellExtension.Ctrl.LogHelper;
#endif

#if FBTEXT
namespace FBTExt.Model
#else
namespace BoxShellExtension.Model
#endif
{
    /// <summary>
    /// Feature switches from HKCU software\EldaDex\Box. Each get reads the registry again, so a
    /// changed value takes effect on the next access.
    /// </summary>
    public class BoxConfigModel
    {
        public BoxConfigModel()
        {

        }

        public bool SendingFile
        {
            get
            {
                // A switch is on only when the value reads "true" in any letter case. Any other
                // text means off.
                string sendingFile = Common.Instance.RegEditCtrl.Reg_KeyReadValue( RegstrEditHelper.Reg_Type.HKCU_TYPE, @"software\EldaDex\Box", "SendingFile" );
                if( sendingFile.ToUpper().Equals( "TRUE" ) )
                {
                    return true;
                }
                return false;
            }
        }
        public bool AccessMode
        {
            get
            {
                string accessMode = Common.Instance.RegEditCtrl.Reg_KeyReadValue( RegstrEditHelper.Reg_Type.HKCU_TYPE, @"software\EldaDex\Box", "Accessmode" );
                if( accessMode.ToUpper().Equals( "TRUE" ) )
                {
                    return true;
                }
                return false;
            }
        }
        public bool ManualLockMode
        {
            get
            {
                string manualLockMode = Common.Instance.RegEditCtrl.Reg_KeyReadValue( RegstrEditHelper.Reg_Type.HKCU_TYPE, @"software\EldaDex\Box", "Manuallockmode" );
                if( manualLockMode.ToUpper().Equals( "TRUE" ) )
                {
                    return true;
                }
                return false;
            }
        }
        public bool WebDownLoadLinkMenu
        {
            get
            {
                string WebdowLoadLinkMenu = Common.Instance.RegEditCtrl.Reg_KeyReadValue( RegstrEditHelper.Reg_Type.HKCU_TYPE, @"software\EldaDex\Box", "UseWebLink" );
                if( WebdowLoadLinkMenu.ToUpper().Equals( "TRUE" ) )
                {
                    return true;
                }

                return false;
            }
        }
        public bool SecureMode
        {
            get
            {
                var result = Common.Instance.RegEditCtrl.Reg_KeyReadValue(RegstrEditHelper.Reg_Type.HKCU_TYPE, @"software\EldaDex\Box", "SecureMode");
                if (result.ToUpper().Equals("TRUE"))
                {
                    return true;
                }

                return false;
            }
        }
        public bool SendFileMenu
        {
            get
            {
                string SendFileMenu = Common.Instance.RegEditCtrl.Reg_KeyReadValue( RegstrEditHelper.Reg_Type.HKCU_TYPE, @"software\EldaDex\Box", "SendFileMenu" );
                if( SendFileMenu.ToUpper().Equals( "TRUE" ) )
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// This comes from a running process named "Box", not from the registry.
        /// </summary>
        public bool RunFilingBox
        {
            get
            {
                return Common.Instance.CheckProcess( "Box" );
            }
        }
        public bool SendFileInternalMenu
        {
            get
            {
                string SendFileInternalMenu = Common.Instance.RegEditCtrl.Reg_KeyReadValue( RegstrEditHelper.Reg_Type.HKCU_TYPE, @"software\EldaDex\Box", "sendfileinternal" );
                if( SendFileInternalMenu.ToUpper().Equals( "TRUE" ) )
                {
                    return true;
                }
                return false;
            }
        }
        public string UserID
        {
            get
            {
                return Common.Instance.RegEditCtrl.Reg_KeyReadValue( RegstrEditHelper.Reg_Type.HKCU_TYPE, @"software\EldaDex\Box", "UserID" );
            }
        }
        public UInt64 FakeMode
        {
            get
            {
                // Read through the 64-bit integer reader rather than as text.
                return Common.Instance.RegEditCtrl.Reg_KeyReadValueInt64( RegstrEditHelper.Reg_Type.HKCU_TYPE, @"software\EldaDex\Box", "FakeMode" );

            }
        }
        /// <summary>
        /// Not filled by the constructor. The caller assigns it.
        /// </summary>
        public XmlInfoConfig XmlInfo { get; set; }
    }

    /// <summary>
    /// Loads Info.xml in its constructor. Each menu flag stays false unless the file contains its
    /// element with a true value.
    /// </summary>
    public class XmlInfoConfig
    {
        public XmlInfoConfig()
        {
            GetInfo();
        }

        public bool CoAuthorMenu { get; set; }
        public bool FileHistoryMenu { get; set; }
        public bool LocalFileUpload { get; set; }
        public bool WrapupDriveMount { get; set; }
        public void GetInfo()
        {
            Common.Instance.Log.LogWrite( LogType.Trace, "GetInfo() enter" );

            try
            {
                // The key's default value is taken as the base folder. The FilingBox Enterprise
                // key is tried only when Info.xml is not found under the first one.
                string basePath = Common.Instance.RegEditCtrl.Reg_KeyReadValue( RegstrEditHelper.Reg_Type.HKCU_TYPE, @"software\EldaDex\FilingBox", "" );
                string filePath = $@"{basePath}\Resources\Info.xml";
                FileInfo Fi = new FileInfo( filePath );

                if( !Fi.Exists )
                {
                    basePath = Common.Instance.RegEditCtrl.Reg_KeyReadValue( RegstrEditHelper.Reg_Type.HKCU_TYPE, @"software\EldaDex\FilingBox Enterprise", "" );
                    filePath = $@"{basePath}\Resources\Info.xml";
                    Fi = new FileInfo( filePath );
                }

                if( Fi.Exists )
                {
                    XmlDocument xDoc = new XmlDocument();
                    // With no resolver, the document's external DTDs and entities are not fetched.
                    xDoc.XmlResolver = null;
                    xDoc.Load( filePath );

                    XmlNode nodeCommon = xDoc.SelectSingleNode( "/info/common" );
                    if( null != nodeCommon.SelectSingleNode( "title" ) )
                    {
                        Common.Instance.Title = nodeCommon["title"].InnerText;
                    }
                    // The element name is matched exactly as spelled here, so the file must use
                    // that same name.
                    XmlNode nodeBoxShell = xDoc.SelectSingleNode( "/info/boxshllextension" );
                    // Each element is optional. Only elements that are present overwrite the
                    // default false.
                    if( null != nodeBoxShell.SelectSingleNode( "menu_coauthor" ) )
                    {
                        this.CoAuthorMenu = nodeBoxShell["menu_coauthor"].InnerText.ToUpper().Equals( "TRUE" ) ? true : false;
                    }
                    if( null != nodeBoxShell.SelectSingleNode( "menu_filehistory" ) )
                    {
                        this.FileHistoryMenu = nodeBoxShell["menu_filehistory"].InnerText.ToUpper().Equals( "TRUE" ) ? true : false;
                    }
                    if( null != nodeBoxShell.SelectSingleNode( "menu_localfileupload" ) )
                    {
                        this.LocalFileUpload = nodeBoxShell["menu_localfileupload"].InnerText.ToUpper().Equals( "TRUE" ) ? true : false;
                    }
                    XmlNode nodeBox = xDoc.SelectSingleNode( "/info/box" );
                    XmlNode wrapup_drives_mount = nodeBox.SelectSingleNode( "wrapup_drives_mount" );

                    Common.Instance.Log.LogWrite( LogType.Debug, $"nodeBox[wrapup_drives_mount]={nodeBox["wrapup_drives_mount"].InnerText}" );
                    
                    if( null != wrapup_drives_mount )
                    {
                        this.WrapupDriveMount = nodeBox["wrapup_drives_mount"].InnerText.ToUpper().Equals( "TRUE" ) ? true : false;
                    }
                    
                }
            }
            catch( Exception ex )
            {
                // Any load or parse error is logged here. Flags set before the error keep their
                // values.
                Common.Instance.Log.LogWrite( LogType.Exception, ex.ToString() );
            }
            Common.Instance.Log.LogWrite( LogType.Trace, "GetInfo() leave" );
        }
    }
}
