#if FBTEXT
using FBTExt.Ctrl;
#else
using BoxShellExtension.Ctrl;
#endif
using System;

#if FBTEXT
namespace FBTExt.Model
#else
namespace BoxShellExtension.Model
#endif
{
    /// <summary>
    /// Same switches as BoxConfigModel, but read from the FilingBox Team key, again on every
    /// access.
    /// </summary>
    public class MiniConfigModel
    {
        public MiniConfigModel()
        {

        }
        public bool AccessMode
        {
            get
            {
                string accessMode = Common.Instance.RegEditCtrl.Reg_KeyReadValue( RegstrEditHelper.Reg_Type.HKCU_TYPE, @"software\EldaDex\FilingBox Team", "Accessmode" );
                // On only for "true" in any letter case.
                if( !accessMode.ToUpper().Equals( "TRUE" ) )
                {
                    return false;
                }
                return true;
            }
        }
        public string UserID
        {
            get
            {
                return Common.Instance.RegEditCtrl.Reg_KeyReadValue( RegstrEditHelper.Reg_Type.HKCU_TYPE, @"software\EldaDex\FilingBox Team", "UserID" );
            }
        }
        public UInt64 FakeMode
        {
            get
            {
                return Common.Instance.RegEditCtrl.Reg_KeyReadValueInt64( RegstrEditHelper.Reg_Type.HKCU_TYPE, @"software\EldaDex\FilingBox Team", "FakeMode" );
            }
        }
    }
}
