using System.IO;
using System.Xml.Linq;
using System.Xml.Serialization;
using InstallHelper.Model.SchTaskModel;
using Xunit;

namespace Tests
{
    public class SchTaskModelTests
    {
        [Fact]
        public void LogonTaskSerialisesToTaskSchedulerXml()
        {
            var task = new cTask();
            task.Actions.Exec.Command = @"C:\Apps\Box.exe";
            var text = new StringWriter();
            new XmlSerializer(typeof(cTask)).Serialize(text, task);

            XNamespace ns = "http://schemas.microsoft.com/windows/2004/02/mit/task";
            var root = XDocument.Parse(text.ToString()).Root;
            Assert.Equal(ns + "Task", root.Name);
            Assert.Equal("PT30S", (string)root.Element(ns + "Triggers").Element(ns + "LogonTrigger").Element(ns + "Delay"));
            Assert.Equal("InteractiveToken", (string)root.Element(ns + "Principals").Element(ns + "Principal").Element(ns + "LogonType"));
            Assert.Equal("IgnoreNew", (string)root.Element(ns + "Settings").Element(ns + "MultipleInstancesPolicy"));
            Assert.Equal(@"C:\Apps\Box.exe", (string)root.Element(ns + "Actions").Element(ns + "Exec").Element(ns + "Command"));
        }
    }
}
