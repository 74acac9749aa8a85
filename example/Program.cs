using System;
using System.IO;
using System.Linq;
using Melmedex.ASMPost.Controller.Interop;
using Melmedex.Common.Interop.WBPostMesh;
using Melmedex.DataInterfaces;
using Melviren.Interop.ASMPost;
using Melviren.Interop.Graphics;
using Melviren.Interop.PostGraphics;

namespace Melmedex.ASMPost.Example
{
  /// <summary>
  /// Plays the host's part: opens the result file named on the command line, evaluates the first
  /// result type of its last set and prints the step info, the result's min and max with their
  /// locations, a chart along the path from the min to the max location and the nodes of the
  /// plane cut half way along that path when the cut meets the mesh.
  /// </summary>
  public static class Program
  {
    private const uint PathRegion = 1;
    private const uint PlaneRegion = 2;

    public static void Main(string[] args)
    {
      string path = Path.GetFullPath(args[0]);
      var catalog = new RegionCatalog();

      Console.WriteLine($"Result sets of {Path.GetFileName(path)}:");
      var steps = ASMPostControllerAPI.GetResultStepInfo(path).ToList();
      foreach (var row in steps)
        Console.WriteLine($"  set {row.ResultSet}: step {row.Step}, substep {row.Substep}, time {row.SetPoint}");

      ASMPostControllerAPI.InitializePost(path, catalog, 0);
      int set = steps.Last().ResultSet;
      string type = ASMPostControllerAPI.GetResultTypesPerSet(path)[set].First();
      var definition = new ResultDefinitionData { Name = type + " on set " + set, Type = type, Set = set };
      ASMPostControllerAPI.EvaluateResults(path, new[] { definition }, false, catalog);
      ASMPostControllerAPI.GetResultMinMax(definition.Name, out double min, out double max);
      ASMPostControllerAPI.GetMinMaxLocations(definition.Name, new ScopingRefData[0], catalog, out var minAt, out var maxAt);
      Console.WriteLine($"{definition.Name}: min {min} at {Describe(minAt)}, max {max} at {Describe(maxAt)}");

      var tessellation = new MelmedexPostTessellationAPI();
      tessellation.SetRegionCatalog(catalog);
      var from = Tuple.Create(minAt.X, minAt.Y, minAt.Z);
      var to = Tuple.Create(maxAt.X, maxAt.Y, maxAt.Z);
      var scoping = new[] { new ScopingRefData { RefId = PathRegion } };
      tessellation.CutMeshWithLine(PathRegion, from, to);
      ASMPostControllerAPI.ExtractChartDistanceFromRegionCatalog(scoping, catalog, out var distances);
      ASMPostControllerAPI.ExtractChartDataFromRegionCatalog(definition.Name, scoping, catalog, out var values);
      Console.WriteLine($"Chart along the path from node {minAt.NodeId} to node {maxAt.NodeId}:");
      foreach (var point in distances.Zip(values, (distance, value) => new { distance, value }))
        Console.WriteLine($"  distance {point.distance}: {point.value}");

      var middle = Tuple.Create((minAt.X + maxAt.X) / 2, (minAt.Y + maxAt.Y) / 2, (minAt.Z + maxAt.Z) / 2);
      var normal = Tuple.Create(maxAt.X - minAt.X, maxAt.Y - minAt.Y, maxAt.Z - minAt.Z);
      var code = tessellation.CutMeshWithPlane(PlaneRegion, middle, normal, null);
      Console.WriteLine($"Plane cut through {middle}, normal {normal}: {code}");
      if (code != AnalyticResultCode.Success)
        return;
      ASMPostControllerAPI.ExtractChartPointsFromRegionCatalog(new[] { new ScopingRefData { RefId = PlaneRegion } }, catalog,
        out var x, out var y, out var z);
      foreach (var point in x.Zip(y, Tuple.Create).Zip(z, (xy, zz) => Tuple.Create(xy.Item1, xy.Item2, zz)))
        Console.WriteLine($"  node at {point}");
    }

    private static string Describe(LocationInfo location) => $"node {location.NodeId} ({location.X}, {location.Y}, {location.Z})";
  }
}
