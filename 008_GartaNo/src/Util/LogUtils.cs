using System;
using System.Diagnostics;

using GartaNo.ViewModel;

namespace GartaNo.Util
{
  #region ----- Enum -----
  /// <summary>
  /// Values rise with severity from Notused at -2 to Exception at 5, so levels can be compared
  /// numerically.
  /// </summary>
  public enum LogLevel {
    Notused = -2,  // no log output
    Trace = -1,    // for debug
    Debug,         // information during development
    Info,          // minimum imformation indispensable for status monitoring
    Warn,          // informs improper state but able to continue NM update
    Err,           // Error will quit NM update
    Critical,      // urgent error level which influence the update of the other node
    /// <summary>
    /// Exception takes the next value after Critical, which is 5.
    /// </summary>
    Exception
  }
  #endregion

  #region ----- Delegate -----
  /// <summary>
  /// Signatures for log and address-change notifications raised elsewhere.
  /// </summary>
  public delegate void CyraVanEventHandler(object sender, CyraVanEventArgs arg);
  public delegate void NMNetworkAddressChangedEventHandler(object sender, NMNetworkAddressChangedEventArgs arg);
  #endregion

  public class NMNetworkAddressChangedEventArgs : EventArgs
  {
  }
}
