/*
 * Declares an internal interface through which an object raises a request to close.
 */
using System;
using System.Windows;

using GartaNo.Util;
using System.Runtime.CompilerServices;

namespace GartaNo.ViewModel {
  interface ICloseable {
    event EventHandler<EventArgs> RequestClose;
  }
}
