namespace InstallHelper.Model.SchTaskModel
{
  public class cRegistrationInfo
  {
    public string Date = "2017-08-21T00:00:03"; // DateTime 형식
    public string Author = "Eldadex";
    public string URI = @"\FilingBox"; // 유니크값
  }
}
