/*
 * Reports the running assembly's version through a method that reads it on each call, and through
 * static fields that capture its name and version once.
 */
using System;
using System.Reflection;

namespace LANNOTRA
{
  ///////////////////////////////////////////
  // Module Revision Recorder
  ///////////////////////////////////////////
  /// <summary>
  /// summary describtion of class IOModule.
  /// </summary>
  public static class IOModule
  {

    public static string GetVersion()
    {
      return Assembly.GetExecutingAssembly().GetName().Version.ToString();
    }

    private static Assembly assem = Assembly.GetExecutingAssembly();
    /// <summary>
    /// Static initializers run in textual order, so assem must stay above this line; otherwise it
    /// would still be null here and type initialization would fail.
    /// </summary>
    private static AssemblyName assemN = assem.GetName();
    public static string assemName = assemN.Name;
    public static string assemVer = assemN.Version.ToString();

  }
}
