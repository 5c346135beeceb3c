/*
 * Reads a text file's lines for the patient bridge without throwing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using RalraTra.Logging_Core;

namespace RalraTra.Unified_Core.PatientBridge
{
  [SuppressMessage("Minor Code Smell", "S1118:Utility classes should not have public constructors", Justification="<Pending>")]
  public class SimpleFileLoader : IFileLoader
  {
    public IEnumerable<string> ReadAllLines(string path)
    {
      // Any failure, such as a missing or locked file, is logged with the path and yields an empty
      // list, so callers cannot tell it from an empty file.
      try
      {
        return File.ReadAllLines(path);
      }
      catch(Exception e)
      {
        Log.Error(path, e);
        return new List<string>();
      }
    }

    private static readonly ILog Log = LogManager.GetLogger(typeof(SimpleFileLoader));
  }
}
