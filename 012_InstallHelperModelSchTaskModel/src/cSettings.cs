/*
 * Holds a task's settings block: XmlSerializer writes each field as a child element in declaration
 * order, and booleans left uninitialized serialize as false.
 */
namespace InstallHelper.Model.SchTaskModel
{
  public class cIdleSettings
  {
    public bool RestartOnIdle;
    /// <summary>
    /// These strings are ISO 8601 durations: PT10M is ten minutes, PT1H is one hour, and PT72H
    /// below is seventy-two hours.
    /// </summary>
    public string Duration = "PT10M";
    public string WaitTimeout = "PT1H";
    public bool StopOnIdleEnd = true;
  }

  public class cSettings
  {
    public bool DisallowStartIfOnBatteries;
    public bool StartWhenAvailable;
    public bool RunOnlyIfNetworkAvailable;
    public bool AllowStartOnDemand;
    public bool Enabled;
    public bool Hidden;
    public bool RunOnlyIfIdle;
    public bool WakeToRun;
    public string MultipleInstancesPolicy = "IgnoreNew";
    public bool StopIfGoingOnBatteries = true;
    public bool AllowHardTerminate = true;
    public cIdleSettings IdleSettings = new cIdleSettings();
    public string ExecutionTimeLimit = "PT72H";
    public int Priority = 7;
  }
}
