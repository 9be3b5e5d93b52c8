using Box.Model;
using Xunit;

namespace Tests
{
    /// <summary>Box.exe's plain logic; its WPF types (Common, the views) cannot load under Mono.</summary>
    public class BoxTests
    {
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
