using System;
using System.Threading.Tasks;

namespace FBUpdate.Model.SchTaskModel
{
    public class cPrincipal
    {
        public string LogonType = "InteractiveToken";
        public string RunLevel = "HighestAvailable";
    }

    public class cPrincipals
    {
        [System.Xml.Serialization.XmlAttribute("id")]
        public cPrincipal Principal = new cPrincipal();
    }

    public class cIdleSettings
    {
        public bool RestartOnIdle = false;
        public string Duration = "PT10M"; // Time 형식 (PT 어쩌구는 일단 default)
        public string WaitTimeout = "PT1H";
        public bool StopOnIdleEnd = true;
    }

    public class cSettings
    {
        public bool DisallowStartIfOnBatteries = false;
        public bool StopIfGoingOnBatteries = true;
        public bool AllowHardTerminate = true;
        public bool StartWhenAvailable = false;     // (잠시 중단 후) 이전 스케줄이 실행되지 않았다면, 스케줄 대상 작업이 일어나지 않고 마는가?
        public bool RunOnlyIfNetworkAvailable = false;
        public string MultipleInstancesPolicy = "IgnoreNew";
        public bool AllowStartOnDemand = false;     // 온디멘드 . 사용자가 시작…
        public bool Enabled = false;
        public bool Hidden = false;
        public bool RunOnlyIfIdle = false;
        public cIdleSettings IdleSettings = new cIdleSettings();
        public string ExecutionTimeLimit = "PT72H";      // Time 형식 
        public int Priority = 7;
        public bool WakeToRun = false;
    }

    public class cExec
    {
        public string Command = @"C:\Program Files\FilingBox\Box.exe";
        public string Arguments = ""; 
    }

    public class cActions
    {
        [System.Xml.Serialization.XmlAttribute()]
        public cExec Exec = new cExec();
    }

    [System.Xml.Serialization.XmlRoot("Task", Namespace = "http://schemas.microsoft.com/windows/2004/02/mit/task")]
    public class cTask
    {
        public cRegistrationInfo RegistrationInfo = new cRegistrationInfo();
        public cTriggers Triggers = new cTriggers();
        public cPrincipals Principals = new cPrincipals();
        public cSettings Settings = new cSettings();
        public cActions Actions = new cActions();
    }
}
