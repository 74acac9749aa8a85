/*
 * Checks that the tessellation API cuts a small plate model into stored regions, builds
 * iso-surface regions, and evaluates, smooths and exports a shape to STL. Each test gets a fresh
 * instance, so the constructor writes the model, initialises the post controller on it and hands
 * the same catalog to the API. Every cut or shape is stored under a reference id, and `Points`
 * reads it back. A call that fails, or `Reset`, leaves no region behind, so reading that id
 * throws.
 */
using System;
using System.IO;
using System.Linq;
using Melmedex.DataInterfaces;
using Melviren.Interop.Graphics;
using Melviren.Interop.PostGraphics;
using Xunit;

namespace Melmedex.ASMPost.Controller.Interop.Tests
{
  public class TessellationTests
  {
    /// <summary>
    /// Body 1: a 3 x 3 grid of nodes (id = 1 + x + 3y) in z = 0, two triangles a cell; body 2: a
    /// square at x 5..6. DENS is x on body 1 and 1 on body 2 on set 1, y and 1 on set 2.
    /// </summary>
    private const string Plate = @"
node 1 1 0 0 0
node 2 1 1 0 0
node 3 1 2 0 0
node 4 1 0 1 0
node 5 1 1 1 0
node 6 1 2 1 0
node 7 1 0 2 0
node 8 1 1 2 0
node 9 1 2 2 0
node 10 2 5 0 0
node 11 2 6 0 0
node 12 2 5 1 0
node 13 2 6 1 0
face 1 2 5
face 1 5 4
face 2 3 6
face 2 6 5
face 4 5 8
face 4 8 7
face 5 6 9
face 5 9 8
face 10 11 13
face 10 13 12
set 1 1 1 1.0
set 2 1 2 2.0
result 1 DENS 0 1 2 0 1 2 0 1 2 1 1 1 1
result 2 DENS 0 0 0 1 1 1 2 2 2 1 1 1 1
";

    private readonly string _path = ResultFiles.Write(Plate);
    private readonly RegionCatalog _catalog = new RegionCatalog();
    private readonly MelmedexPostTessellationAPI _api = new MelmedexPostTessellationAPI();

    public TessellationTests()
    {
      // The API must share this catalog, or `Points` would not see the regions it stores.
      ASMPostControllerAPI.InitializePost(_path, _catalog, 0);
      _api.SetRegionCatalog(_catalog);
    }

    private static Tuple<double, double, double> P(double x, double y, double z) => Tuple.Create(x, y, z);

    /// <summary>
    /// Returns one `[x, y, z]` triple per point of the region stored under `refId`, in catalog
    /// order. The three coordinate arrays are zipped, so any surplus entries in a longer array are
    /// dropped.
    /// </summary>
    private double[][] Points(uint refId)
    {
      ASMPostControllerAPI.ExtractChartPointsFromRegionCatalog(new[] { new ScopingRefData { RefId = refId } }, _catalog,
        out var x, out var y, out var z);
      return x.Zip(y, (a, b) => new[] { a, b }).Zip(z, (ab, c) => new[] { ab[0], ab[1], c }).ToArray();
    }

    private double[] Xs(uint refId) => Points(refId).Select(p => p[0]).ToArray();

    [Fact]
    public void CutsTheMeshIntoRegions()
    {
      // The nearest node to (0.9, 0.1, 0.3) is node 2 at (1, 0, 0), which becomes the only point.
      Assert.Equal(AnalyticResultCode.Success, _api.CutMeshWithPoint(40, P(0.9, 0.1, 0.3)));
      Assert.Equal(new[] { new[] { 1.0, 0, 0 } }, Points(40));
      // Nodes 9, 5 and 1 lie on this line, and they come back ordered from the first end, so x is
      // 2, 1, 0.
      Assert.Equal(AnalyticResultCode.Success, _api.CutMeshWithLine(41, P(2, 2, 0), P(0, 0, 0)));
      Assert.Equal(new[] { 2.0, 1, 0 }, Xs(41));
      // A plane through x = 1 with normal (2, 0, 0) holds nodes 2, 5 and 8, so y is 0, 1, 2 and
      // every x is 1.
      Assert.Equal(AnalyticResultCode.Success, _api.CutMeshWithPlane(42, P(1, 0, 0), P(2, 0, 0), null));
      Assert.Equal(new[] { 0.0, 1, 2 }, Points(42).Select(p => p[1]));
      Assert.All(Xs(42), x => Assert.Equal(1, x));
      Assert.Equal(AnalyticResultCode.Success, _api.CutMeshWithCircle(43, P(1, 1, 0), P(0, 0, 1), 1));
      Assert.Equal(5, Points(43).Length);
      // Nodes 1, 2 and 4 lie within radius 1 of the origin, giving x values 0, 1, 0.
      Assert.Equal(AnalyticResultCode.Success, _api.CutMeshWithSphere(44, P(0, 0, 0), 1, null));
      Assert.Equal(new[] { 0.0, 1, 0 }, Xs(44));
      // An empty body array does not block body 1: node 1 at the origin is the only node within
      // radius 0.5 of the axis.
      Assert.Equal(AnalyticResultCode.Success, _api.CutMeshWithCylinder(45, P(0, 0, -1), P(0, 0, 1), 0.5, new ulong[0]));
      Assert.Equal(new[] { new[] { 0.0, 0, 0 } }, Points(45));

      _api.Reset(45);
      Assert.Throws<InvalidOperationException>(() => Points(45));
    }

    [Fact]
    public void ActiveAndScopeBodiesLimitACut()
    {
      // Scoping to body 2 keeps only the z = 0 nodes 10 to 13.
      Assert.Equal(AnalyticResultCode.Success, _api.CutMeshWithPlane(40, P(0, 0, 0), P(0, 0, 1), new ulong[] { 2 }));
      Assert.Equal(new[] { 5.0, 6, 5, 6 }, Xs(40));
      Assert.Equal(AnalyticResultCode.NoIntersection, _api.CutMeshWithPlane(41, P(5, 0, 0), P(1, 0, 0), new ulong[] { 1 }));
      Assert.Throws<InvalidOperationException>(() => Points(41));

      // With only body 1 active, the cylinder around body 2 finds nothing. The nearest node to (5,
      // 0, 0) becomes node 3 at x = 2.
      _api.SetActiveBodies(new ulong[] { 1 });
      Assert.Equal(AnalyticResultCode.NoIntersection, _api.CutMeshWithCylinder(42, P(5.5, 0.5, -1), P(5.5, 0.5, 1), 2, null));
      Assert.Equal(AnalyticResultCode.Success, _api.CutMeshWithPoint(43, P(5, 0, 0)));
      Assert.Equal(new[] { 2.0 }, Xs(43));
      // An empty active set lets body 2 count again, and reusing id 43 replaces the earlier point
      // with node 10.
      _api.SetActiveBodies(new ulong[0]);
      Assert.Equal(AnalyticResultCode.Success, _api.CutMeshWithPoint(43, P(5, 0, 0)));
      Assert.Equal(new[] { 5.0 }, Xs(43));
    }

    [Fact]
    public void RejectsADegenerateCut()
    {
      // A zero normal, equal line ends, a zero or negative radius and a zero-length axis are all
      // InvalidInput. So is an API that was never given a catalog.
      Assert.Equal(AnalyticResultCode.InvalidInput, _api.CutMeshWithPlane(40, P(0, 0, 0), P(0, 0, 0), null));
      Assert.Equal(AnalyticResultCode.InvalidInput, _api.CutMeshWithLine(40, P(1, 1, 0), P(1, 1, 0)));
      Assert.Equal(AnalyticResultCode.InvalidInput, _api.CutMeshWithCircle(40, P(1, 1, 0), P(0, 0, 1), 0));
      Assert.Equal(AnalyticResultCode.InvalidInput, _api.CutMeshWithSphere(40, P(1, 1, 0), -1, null));
      Assert.Equal(AnalyticResultCode.InvalidInput, _api.CutMeshWithCylinder(40, P(1, 1, 0), P(1, 1, 0), 1, null));
      Assert.Equal(AnalyticResultCode.InvalidInput, new MelmedexPostTessellationAPI().CutMeshWithPoint(40, P(0, 0, 0)));
      // A sphere far from the plate returns NoIntersection and stores nothing under id 40.
      Assert.Equal(AnalyticResultCode.NoIntersection, _api.CutMeshWithSphere(40, P(100, 100, 100), 1, null));
      Assert.Throws<InvalidOperationException>(() => Points(40));
    }

    [Fact]
    public void MakesIsoSurfaceRegions()
    {
      // On set 1, DENS equals x on body 1. Level 0.5, limited to body 1, yields one surface, and
      // all its points have x of at most 1.
      var code = _api.CreateIsoSurfaceRegion(50, "DENS", SetOrTime.Set, 1, 0, IsoSurfaceMethod.ByValues, 0, new[] { 0.5 }, _path, 0,
        new ulong[] { 1 }, out var outData, out var actual);
      Assert.Equal(AnalyticResultCode.Success, code);
      Assert.Equal(new[] { 0.5 }, actual);
      Assert.Equal((1, 6), (outData.NumberOfSurfaces, outData.NumberOfNodes));
      Assert.All(Xs(50), x => Assert.True(x <= 1));

      // Set 1 values span 0 to 2. Three levels requested by count come back as 0.5, 1.0 and 1.5,
      // splitting that range into four equal steps.
      code = _api.CreateIsoSurfaceRegion(51, "DENS", SetOrTime.Set, 1, 0, IsoSurfaceMethod.ByCount, 3, null, _path, 0, null,
        out outData, out actual);
      Assert.Equal(AnalyticResultCode.Success, code);
      Assert.Equal(new[] { 0.5, 1.0, 1.5 }, actual);
      Assert.Equal((3, 9), (outData.NumberOfSurfaces, outData.NumberOfNodes));

      // Time 1.9 is expected to use set 2, where DENS equals y. Level 7 lies outside the values
      // and adds no surface, so one surface remains, with every y at least 1.
      code = _api.CreateIsoSurfaceRegion(52, "DENS", SetOrTime.Time, 0, 1.9, IsoSurfaceMethod.ByValues, 0, new[] { 1.5, 7 }, _path, 0,
        null, out outData, out actual);
      Assert.Equal(AnalyticResultCode.Success, code);
      Assert.Equal((1, 6), (outData.NumberOfSurfaces, outData.NumberOfNodes));
      Assert.All(Points(52), p => Assert.True(p[1] >= 1));

      // A level above every value returns NoIntersection with zero surfaces. An unknown result
      // name returns InvalidInput.
      Assert.Equal(AnalyticResultCode.NoIntersection, _api.CreateIsoSurfaceRegion(53, "DENS", SetOrTime.Set, 1, 0,
        IsoSurfaceMethod.ByValues, 0, new[] { 5.0 }, _path, 0, null, out outData, out _));
      Assert.Equal(0, outData.NumberOfSurfaces);
      Assert.Equal(AnalyticResultCode.InvalidInput, _api.CreateIsoSurfaceRegion(53, "TEMP", SetOrTime.Set, 1, 0,
        IsoSurfaceMethod.ByCount, 2, null, _path, 0, null, out _, out _));
    }

    [Fact]
    public void EvaluatesSmoothsAndExportsAShape()
    {
      // At threshold 1.0, the four body-1 triangles with x ≥ 1 and both body-2 triangles remain: 6
      // faces on 10 nodes.
      var code = _api.EvaluateShape("DENS", 60, 1, 1.0, _path, 0, null, out var outData);
      Assert.Equal(AnalyticResultCode.Success, code);
      Assert.Equal((10, 6), (outData.NumberOfNodes, outData.NumberOfFaces));
      // With these arguments, only body 1's six nodes remain, at unchanged x. Level 10 is
      // rejected, and (0, 9) on a fresh shape leaves only body 2's nodes.
      Assert.Equal(AnalyticResultCode.Success, _api.SmoothShape(60, 2, 0, _path));
      Assert.Equal(new[] { 1.0, 2, 1, 2, 1, 2 }, Xs(60));
      Assert.Equal(AnalyticResultCode.InvalidInput, _api.SmoothShape(60, 10, 0, _path));
      Assert.Equal(AnalyticResultCode.Success, _api.EvaluateShape("DENS", 61, 1, 1.0, _path, 0, null, out _));
      Assert.Equal(AnalyticResultCode.Success, _api.SmoothShape(61, 0, 9, _path));
      Assert.Equal(new[] { 5.0, 6, 5, 6 }, Xs(61));
      // Threshold 3 is above every DENS value, so nothing remains.
      Assert.Equal(AnalyticResultCode.NoIntersection, _api.EvaluateShape("DENS", 62, 1, 3, _path, 0, null, out _));

      string stl = Path.ChangeExtension(_path, ".stl");
      // All six triangles lie in z = 0 with counter-clockwise node order, so each facet normal is
      // 0 0 1.
      Assert.True(_api.ExportShapeToStl("DENS", 1, 1.0, false, new ShapeProtectedParams(), _path, 0, null, stl, out var infos));
      Assert.Equal(new[] { ("shape", 6u) }, infos.Select(i => (i.Name, i.NumberOfTriangles)));
      string text = File.ReadAllText(stl);
      Assert.StartsWith("solid shape", text);
      Assert.Equal(6, text.Split('\n').Count(l => l.Contains("facet normal 0 0 1")));

      var protectedBody = new ShapeProtectedParams { BodyId = 2 };
      // Protecting body 2 moves its two triangles into a separate "protected" solid. At threshold
      // 10, only those two remain, written as "shape".
      Assert.True(_api.ExportShapeToStl("DENS", 1, 1.0, true, protectedBody, _path, 0, null, stl, out infos));
      Assert.Equal(new[] { ("shape", 4u), ("protected", 2u) }, infos.Select(i => (i.Name, i.NumberOfTriangles)));
      Assert.True(_api.ExportShapeToStl("DENS", 1, 10, false, protectedBody, _path, 0, null, stl, out infos));
      Assert.Equal(new[] { ("shape", 2u) }, infos.Select(i => (i.Name, i.NumberOfTriangles)));
      // With no protected body, threshold 10 leaves nothing and export fails. Export also fails
      // when the target path sits under the STL file as if it were a directory.
      Assert.False(_api.ExportShapeToStl("DENS", 1, 10, false, new ShapeProtectedParams(), _path, 0, null, stl, out infos));
      Assert.False(_api.ExportShapeToStl("DENS", 1, 1.0, false, protectedBody, _path, 0, null, Path.Combine(stl, "no", "dir.stl"), out _));
    }
  }
}
