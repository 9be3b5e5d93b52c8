/*
 * Forms the root Task element in the task schema namespace; XmlSerializer writes the five
 * sections, each created here, as child elements in declaration order.
 */
using System.Xml.Serialization;

namespace InstallHelper.Model.SchTaskModel
{
  [XmlRoot("Task", Namespace = @"http://schemas.microsoft.com/windows/2004/02/mit/task")]
  public class cTask
  {
    public cRegistrationInfo RegistrationInfo = new cRegistrationInfo();
    public cTriggers Triggers = new cTriggers();
    public cPrincipals Principals = new cPrincipals();
    public cSettings Settings = new cSettings();
    public cActions Actions = new cActions();
  }
}
