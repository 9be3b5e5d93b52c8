using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace InstallHelper.Model.SchTaskModel
{
  /// <summary>
  /// Registers, removes and queries a logon task through schtasks.exe. The task is the cTask read
  /// from an XML template; a relative template or program path is taken from the program's folder.
  /// </summary>
  public class SchTaskApi
  {
    /// <summary>
    /// delay: seconds between the logon and the start of exe.
    /// </summary>
    public bool RegisterTask(string name, string exe, string args, string xmlFile, int delay)
    {
      string file = Path.Combine(Path.GetTempPath(), name + ".xml");
      WriteTaskXml(file, name, exe, args, xmlFile, delay);
      bool ret = RunSchtasks(string.Format("/create /tn \"{0}\" /xml \"{1}\" /f", name, file)) == 0;
      File.Delete(file);
      return ret;
    }

    public bool UnRegisterTask(string name)
    {
      return RunSchtasks(string.Format("/delete /tn \"{0}\" /f", name)) == 0;
    }

    public bool IsRegister(string name)
    {
      return RunSchtasks(string.Format("/query /tn \"{0}\"", name)) == 0;
    }

    /// <summary>
    /// Writes the template's task, set to start exe with args delay seconds after logon, as
    /// UTF-16 Task Scheduler XML.
    /// </summary>
    public void WriteTaskXml(string file, string name, string exe, string args, string xmlFile, int delay)
    {
      XmlSerializer serializer = new XmlSerializer(typeof(cTask));
      cTask task;
      using (StreamReader reader = new StreamReader(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, xmlFile)))
        task = (cTask)serializer.Deserialize(reader);

      task.RegistrationInfo.URI = @"\" + name;
      task.Triggers.LogonTrigger.Delay = string.Format("PT{0}S", delay);
      task.Actions.Exec.Command = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, exe);
      task.Actions.Exec.Arguments = args;

      using (StreamWriter writer = new StreamWriter(file, false, Encoding.Unicode))
        serializer.Serialize(writer, task);
    }

    static int RunSchtasks(string arguments)
    {
      ProcessStartInfo info = new ProcessStartInfo("schtasks.exe", arguments);
      info.UseShellExecute = false;
      info.CreateNoWindow = true;
      using (Process process = Process.Start(info))
      {
        process.WaitForExit();
        return process.ExitCode;
      }
    }
  }
}
