using System.Xml.Serialization;

namespace InstallHelper.Model.SchTaskModel
{
  public class cPrincipal
  {
    [XmlAttribute("id")]
    public string ID = "Author";
    public string LogonType = "InteractiveToken";
    /// <summary>
    /// XmlSerializer writes ID as the id attribute and the other fields as child elements, in
    /// the order they are declared.
    /// </summary>
    public string RunLevel = "HighestAvailable";
  }

  public class cPrincipals
  {
    public cPrincipal Principal = new cPrincipal();
  }
}
