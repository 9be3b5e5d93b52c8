/*
 * Declares a converter class that has no members or logic.
 */
using System;
using GartaNo.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace GartaNo.Converter {
  public class NMConverter {

  }
}
