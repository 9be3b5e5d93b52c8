using BoxMegaGUI.Model;
using BoxMegaGUI.ViewModel;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The MEGA controller's plain logic (013); its screens need WPF and do not load under Mono.
    /// </summary>
    public class MegaGuiTests
    {
        [Fact]
        public void NewPasswordRulesNeedEachKindOfCharacter()
        {
            Assert.True(NewPasswordOnlyViewModel.HasSpecialChar("Abc#1234"));
            Assert.False(NewPasswordOnlyViewModel.HasSpecialChar("Abcdefg123"));
            Assert.False(NewPasswordOnlyViewModel.HasNumericChar("Abcdefg#"));
            Assert.False(NewPasswordOnlyViewModel.HasSmallChar("ABC#123"));
            Assert.False(NewPasswordOnlyViewModel.HasBigChar("abc#123"));
        }

        [Fact]
        public void ConnectModelKeepsCredentialsEncodedAndRejectsBadAddress()
        {
            var connect = new ConnectModel { UserID = "관리자", UserPassword = "p@ss wörd", IP = "127.0.0.1", Port = "9000" };
            Assert.Equal("관리자", connect.UserID);
            Assert.Equal("p@ss wörd", connect.UserPassword);

            connect.IP = "127.0.0 .2";
            connect.Port = "90a";
            Assert.Equal("127.0.0.1", connect.IP);
            Assert.Equal("9000", connect.Port);
        }

        [Fact]
        public void AllowedAppSplitsPathAndIsValidOnlyWithAppAndFolder()
        {
            var app = new AllowedInfoModel();
            app.FileFullPath = @"C:\Tools\app.exe";
            Assert.Equal("app.exe", app.FileFullPath);
            Assert.Equal("app.exe", app.ExcuteFile);
            Assert.EndsWith("Tools", app.Path);
            Assert.False(app.IsValidationInputData);

            app.AccessFolder = @"M:\work";
            Assert.True(app.IsValidationInputData);

            app.IsReadOnly = 3;
            Assert.Equal("RW/Revision", app.TxtFilePermissions);
            Assert.Equal("Revision", app.TxtRevision);
        }

        [Fact]
        public void RegistryValuesRoundTrip()
        {
            const string key = @"Software\Eldadex\MegaGuiTest";
            var reg = new RegstrCtrl();
            try
            {
                Assert.True(reg.Reg_KeySetValue(RegstrCtrl.Reg_Type.HKCU_TYPE, key, "login", "true"));
                Assert.True(reg.Reg_KeySetValue(RegstrCtrl.Reg_Type.HKCU_TYPE, key, "count", "12", true));
                Assert.False(reg.Reg_KeySetValue(RegstrCtrl.Reg_Type.HKCU_TYPE, key, "bad", "abc", true));

                Assert.Equal("true", reg.Reg_KeyReadValue(RegstrCtrl.Reg_Type.HKCU_TYPE, key, "login"));
                Assert.Equal("12", reg.Reg_KeyReadValue(@"HKEY_CURRENT_USER\" + key, "count"));
                Assert.Equal(string.Empty, reg.Reg_KeyReadValue(RegstrCtrl.Reg_Type.HKCU_TYPE, key, "bad"));
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(key, false);
            }
        }
    }
}
