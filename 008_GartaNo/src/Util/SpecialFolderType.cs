/*
 * Gives each special system folder kind a fixed integer code, listed out of numeric order.
 */
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.ServiceProcess;

namespace GartaNo.Util
{
  public enum SpecialFolderType {
      AdministrativeTools = 48,
      CommonAdministrativeTools = 47,
      ApplicationData = 26,
      CommonAppData = 35,
      CommonDocuments = 46,
      Cookies = 33,
      /// <summary>
      /// CreateFlag, at 32768, sits far above the other codes, which all lie between 5 and 48.
      /// </summary>
      CreateFlag = 32768,
      History = 34,
      InternetCache = 32,
      LocalApplicationData = 28,
      MyPictures = 39,
      Personal = 5,
      ProgramFiles = 38,
      CommonProgramFiles = 43,
      System = 37,
      Windows = 36,
      Fonts = 20
  }
}
