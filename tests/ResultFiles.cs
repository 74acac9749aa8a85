using System;
using System.IO;

namespace Melmedex.ASMPost.Controller.Interop.Tests
{
  /// <summary>
  /// Writes result files in the stand-in's text format into a folder of the test's own.
  /// </summary>
  internal static class ResultFiles
  {
    /// <summary>
    /// Four nodes of body 1 along x (0, 1, 2, 3), a node of body 2 above them, two sets with SEQV
    /// and the displacements of set 1.
    /// </summary>
    public const string Beam = @"
# a line of nodes along x, and one above it
node 1 1 0 0 0
node 2 1 1 0 0
node 3 1 2 0 0
node 4 1 3 0 0
node 5 2 1 1 0
face 1 2 5
face 2 3 5
set 1 1 1 0.5
set 2 1 2 1.0
result 1 SEQV 10 20 30 40 50
result 2 SEQV 15 -25 35 45 -5
result 1 UX 0.1 0.2 0.3 0.4 0.5
result 1 UY 0 0 0 0 0.01
result 1 UZ 0 0 0 0 -0.02
";

    public static string Write(string contents)
    {
      string folder = Path.Combine(Path.GetTempPath(), "asmpost-tests-" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(folder);
      string path = Path.Combine(folder, "file.rst");
      File.WriteAllText(path, contents);
      return path;
    }
  }
}
