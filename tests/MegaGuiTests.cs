using BoxMegaGUI.Model;
using BoxMegaGUI.ViewModel;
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
        public void ConnectModelRejectsBadAddressAndPort()
        {
            var connect = new ConnectModel { IP = "127.0.0.1", Port = "9000" };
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
    }
}
