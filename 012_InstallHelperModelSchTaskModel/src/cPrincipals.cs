using System.Xml.Serialization;

namespace InstallHelper.Model.SchTaskModel
{
  public class cPrincipal
  {
    public string LogonType = "InteractiveToken";
    /// <summary>
    /// XmlSerializer writes the fields of this class as child elements, in the order they are
    /// declared.
    /// </summary>
    public string RunLevel = "HighestAvailable";
  }

  public class cPrincipals
  {
    [XmlAttribute("id")]
    string ID = "Author";
    public cPrincipal Principal = new cPrincipal();
  }
}
