/*
 * Declares a view state converter class whose body holds no members, fields or conversion logic.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using MemberFlags = System.Reflection.BindingFlags;
using GartaNo.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using GartaNo.ViewModel;

namespace GartaNo.Converter
{
  public class NMViewStateConverter
  {

  }
}
