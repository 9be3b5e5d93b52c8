/*
 * Models a task's action: XmlSerializer writes Context as an attribute, and Exec's command and
 * arguments as child elements.
 */
using System.Xml.Serialization;

namespace InstallHelper.Model.SchTaskModel
{
  public class cExec
  {
    public string Command = @"C:\Program Files\FilingBox\Box.exe";
    public string Arguments = "";
  }

  public class cActions
  {
    [XmlAttribute]
    public string Context = "Author";
    public cExec Exec = new cExec();
  }
}
