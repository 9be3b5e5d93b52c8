namespace InstallHelper.Model.SchTaskModel
{
  public class cLogonTrigger
  {
    public string StartBoundary = "2017-08-21T18:40:00";
    public string EndBoundary = "2900-12-30T08:00:00";
    public bool Enabled = true;
    public string Delay = "PT30S";
  }

  public class cTriggers
  {
    public cLogonTrigger LogonTrigger = new cLogonTrigger();
  }
}
