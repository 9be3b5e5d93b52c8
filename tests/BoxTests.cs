using System;
using Box.Ctrl;
using Box.Model;
using Xunit;

namespace Tests
{
    /// <summary>Box.exe's plain logic; its WPF types (Common, the views) cannot load under Mono.</summary>
    public class BoxTests
    {
        [Fact]
        public void RegistryValueIsReadBackByKeyAndByFullPath()
        {
            var reg = new RegstrCtrl();
            string key = @"software\EldaDex\BoxTest" + Guid.NewGuid().ToString("N");
            try
            {
                Assert.True(reg.Reg_KeySetValue(RegstrCtrl.Reg_Type.HKCU_TYPE, key, "ServerIP", "127.0.0.1:8080"));
                Assert.Equal("127.0.0.1:8080", reg.Reg_KeyReadValue(RegstrCtrl.Reg_Type.HKCU_TYPE, key, "ServerIP"));
                // The /data: login names its registry value by full path.
                Assert.Equal("127.0.0.1:8080", reg.Reg_KeyReadValue(@"HKEY_CURRENT_USER\" + key, "ServerIP"));
                Assert.Equal(string.Empty, reg.Reg_KeyReadValue(RegstrCtrl.Reg_Type.HKCU_TYPE, key, "missing"));
            }
            finally
            {
                reg.Reg_DeleteKey(RegstrCtrl.Reg_Type.HKCU_TYPE, key);
            }
        }

        [Fact]
        public void PushMessageIsSortedIntoBoxWebOrGrpClientData()
        {
            var ctrl = new PushModelCtrl();
            PushJsonData data = null;
            ctrl.OnReceiveMsg += (s, e) => data = e.Data;

            ctrl.DoReceiveMsg("{\"Header\":{\"cmd\":35,\"domain\":\"box\"},\"Body\":{\"userid\":\"kim\"}}");
            Assert.Equal(MSG_TYPE.TYPE_0, data.Type);
            Assert.Null(data.GrpNetData);
            Assert.Equal(35, data.BoxWebData.Header.cmd);
            Assert.Equal("kim", data.BoxWebData.Body.userid);

            ctrl.DoReceiveMsg("{\"internal_push\":\"true\",\"command\":\"COPY\",\"response_type\":\"START\"}");
            Assert.Equal(MSG_TYPE.TYPE_1, data.Type);
            Assert.Null(data.BoxWebData);
            Assert.Equal("COPY", data.GrpNetData.command);

            data = null;
            ctrl.DoReceiveMsg("not json");
            Assert.Null(data);
        }
    }
}
