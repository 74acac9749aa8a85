/*
 * Checks region-scoped queries of the static post API against the Beam result file: min/max
 * locations and deformation, charts along node paths, through-thickness linearization, response
 * PSD, shear-moment diagrams and adapted meshes. xUnit builds a new instance for each test, so
 * every test starts from a fresh post on a newly written file with the same four regions. Evaluate
 * then defines one result at a time on that post. Set 1 of SEQV reads 10, 20, 30, 40 and 50 at
 * nodes 1 to 5, and nodes 1 to 4 sit at x = 0, 1, 2 and 3; most expected numbers below follow from
 * these.
 */
using System;
using System.Linq;
using Melmedex.ASMPost.Controller.Interop.ResultDefinitionExtensions;
using Melmedex.DataInterfaces;
using Melmedex.Libraries.MathObjects;
using Melviren.Interop.ASMPost;
using Melviren.Interop.Graphics;
using Xunit;

namespace Melmedex.ASMPost.Controller.Interop.Tests
{
  public class RegionResultTests
  {
    /// <summary>
    /// Field initializers run before the constructor body, so the file and catalog exist by the
    /// time InitializePost uses them.
    /// </summary>
    private readonly string _path = ResultFiles.Write(ResultFiles.Beam);
    private readonly RegionCatalog _catalog = new RegionCatalog();

    public RegionResultTests()
    {
      ASMPostControllerAPI.InitializePost(_path, _catalog, 0);
      // Each region is an id followed by node ids: 10 is nodes 1-2-3, 11 is 3-4, 12 is 2-3 and 13
      // is node 1 alone. They are added after InitializePost, in the same order PostSessionTests
      // uses.
      _catalog.AddRegion(10, 1, 2, 3);
      _catalog.AddRegion(11, 3, 4);
      _catalog.AddRegion(12, 2, 3);
      _catalog.AddRegion(13, 1);
    }

    /// <summary>
    /// Returns the definition it evaluated, so the PSD and diagram tests can pass it, Extension
    /// pointer included, to later queries. A default Extension leaves it a plain result.
    /// </summary>
    private ResultDefinitionData Evaluate(string name, string type, int set, uint refId = 0, IntPtr extension = default(IntPtr))
    {
      var definition = new ResultDefinitionData { Name = name, Type = type, Set = set, RefId = refId, Extension = extension };
      ASMPostControllerAPI.EvaluateResults(_path, new[] { definition }, false, _catalog);
      return definition;
    }

    /// <summary>
    /// An empty scoping means the whole model, as the first GetMinMaxLocations call shows by
    /// reaching nodes 1 and 5.
    /// </summary>
    private static ScopingRefData[] Scoping(params uint[] refIds) => refIds.Select(r => new ScopingRefData { RefId = r }).ToArray();

    [Fact]
    public void FindsMinMaxLocationsAndTheDeformationThere()
    {
      Evaluate("Stress", "SEQV", 1);
      Assert.True(ASMPostControllerAPI.GetMinMaxLocations("Stress", Scoping(), _catalog, out var min, out var max));
      Assert.Equal((1u, 0.0), (min.NodeId, min.X));
      Assert.Equal((5u, 1.0, 1.0), (max.NodeId, max.X, max.Y));
      // Scoped to region 11 (nodes 3 and 4), the extremes become node 3 at 30 and node 4 at 40.
      Assert.True(ASMPostControllerAPI.GetMinMaxLocations("Stress", Scoping(11), _catalog, out min, out max));
      Assert.Equal((3u, 4u), (min.NodeId, max.NodeId));

      // max is now node 4's location, whose deformation is (0.4, 0, 0). A LocationInfo carrying
      // only a node id is enough to look up node 5.
      Assert.True(ASMPostControllerAPI.GetLocationDeformation("Stress", max, _catalog, out Vector3D deformation));
      Assert.Equal(new[] { 0.4, 0, 0 }, deformation.ToArray());
      Assert.True(ASMPostControllerAPI.GetLocationDeformation("Stress", new Melmedex.Common.Interop.WBPostMesh.LocationInfo { NodeId = 5 },
        _catalog, out deformation));
      Assert.Equal(new[] { 0.5, 0.01, -0.02 }, deformation.ToArray());

      Evaluate("Late", "SEQV", 2, 12);
      // Late exists only on region 12 (nodes 2 and 3). Scoping to region 13, or asking at node 4,
      // finds nothing and returns false instead of throwing; only the unknown region id 99 throws.
      Assert.False(ASMPostControllerAPI.GetMinMaxLocations("Late", Scoping(13), _catalog, out _, out _));
      Assert.False(ASMPostControllerAPI.GetLocationDeformation("Late", max, _catalog, out _));
      Assert.Throws<InvalidOperationException>(() => ASMPostControllerAPI.GetMinMaxLocations("Stress", Scoping(99), _catalog, out _, out _));
    }

    [Fact]
    public void ChartsAlongAPath()
    {
      Evaluate("Middle", "SEQV", 2, 12);
      // Regions 10 and then 11 chain into the path 1-2-3-4, with the shared node 3 taken once.
      // Middle has set-2 values only at nodes 2 and 3 (-25 and 35), so both ends are null.
      Assert.True(ASMPostControllerAPI.ExtractChartDataFromRegionCatalog("Middle", Scoping(10, 11), _catalog, out var data));
      Assert.Equal(new double?[] { null, -25, 35, null }, data);
      Assert.True(ASMPostControllerAPI.ExtractChartDistanceFromRegionCatalog(Scoping(10, 11), _catalog, out var distance));
      // Distance accumulates along the path from node 1, one unit per step here.
      Assert.Equal(new double?[] { 0, 1, 2, 3 }, distance);
      ASMPostControllerAPI.ExtractChartPointsFromRegionCatalog(Scoping(11, 13), _catalog, out var x, out var y, out var z);
      // Regions 11 and 13 share no node, so all three nodes 3, 4 and 1 come out, with x values of
      // 2, 3 and 0.
      Assert.Equal(new[] { 2.0, 3, 0 }, x);
      Assert.Equal(new[] { 0.0 }, y.Concat(z).Distinct());

      // Region 10's ends are its first and last nodes, 1 and 3, and node 3 lies at x = 2.
      ASMPostControllerAPI.GetLineEndNodes(10, _catalog, out var start, out var end);
      Assert.Equal((1u, 3u, 2.0), (start.NodeId, end.NodeId, end.X));

      // Once region 11 is deleted, every query naming it throws, and so does deleting it again.
      ASMPostControllerAPI.DeleteRegion(11, _catalog);
      Assert.Throws<InvalidOperationException>(() => ASMPostControllerAPI.ExtractChartDistanceFromRegionCatalog(Scoping(11), _catalog, out _));
      Assert.Throws<InvalidOperationException>(() => ASMPostControllerAPI.GetLineEndNodes(11, _catalog, out _, out _));
      Assert.Throws<InvalidOperationException>(() => ASMPostControllerAPI.DeleteRegion(11, _catalog));
      Assert.Throws<InvalidOperationException>(() => ASMPostControllerAPI.ExtractChartDataFromRegionCatalog("Unknown", Scoping(10), _catalog, out _));
    }

    [Fact]
    public void LinearizesAStressThroughTheThickness()
    {
      _catalog.AddRegion(20, 1, 2, 3, 4);
      var extension = new LinearizedResultExtension { LinearizeResult = true };
      Evaluate("Through", "SEQV", 1, 20, extension.Component());
      // NumberOfValues is 4 because region 20 spans nodes 1 to 4, and LinearizeResult comes back
      // as 1 for true.
      var parameters = ASMPostControllerAPI.GetLinearizedParameters("Through");
      Assert.Equal((1, 4), (parameters.LinearizeResult, parameters.NumberOfValues));

      // sigma = 10 + 10x on t = 3: m = 25, b = (6/t^2) * integral of sigma (t/2 - x) = -15.
      int status = ASMPostControllerAPI.GetLinearizedResults("Through", 20, _catalog, out double startOffset, out double endOffset,
        out var distance, out var membrane, out var bending, out var membranePlusBending, out var peak, out var total);
      Assert.Equal(0, status);
      // Status 0 marks success. The two offsets equal the total stress at the ends, 10 and 40.
      Assert.Equal((10.0, 40.0), (startOffset, endOffset));
      Assert.Equal(new[] { 0.0, 1, 2, 3 }, distance);
      Assert.All(membrane, m => Assert.Equal(25, m, 9));
      // Bending is linear about mid-thickness: -15 at x = 0, rising 10 per unit to 15 at x = 3.
      // Adding the membrane 25 rebuilds the linear total 10 to 40 and leaves zero peak.
      Assert.Equal(new[] { -15.0, -5, 5, 15 }, bending.Select(b => Math.Round(b, 9)));
      Assert.Equal(new[] { 10.0, 20, 30, 40 }, membranePlusBending.Select(b => Math.Round(b, 9)));
      Assert.All(peak, p => Assert.Equal(0, p, 9));
      Assert.Equal(new[] { 10.0, 20, 30, 40 }, total);

      Evaluate("Plain", "SEQV", 1);
      Assert.Equal(0, ASMPostControllerAPI.GetLinearizedParameters("Plain").LinearizeResult);
      // Without the linearize extension, a known region gives a non-zero status instead of
      // throwing, while an unknown region or result name throws.
      Assert.NotEqual(0, ASMPostControllerAPI.GetLinearizedResults("Plain", 13, _catalog, out _, out _, out distance,
        out _, out _, out _, out _, out _));
      Assert.Throws<InvalidOperationException>(() => ASMPostControllerAPI.GetLinearizedResults("Plain", 99, _catalog,
        out _, out _, out _, out _, out _, out _, out _, out _));
      Assert.Throws<InvalidOperationException>(() => ASMPostControllerAPI.GetLinearizedParameters("Unknown"));
    }

    [Fact]
    public void ComputesAResponsePsd()
    {
      // Two points make one 100 Hz band from 10 to 110 Hz; a single point fails further down with
      // a non-zero status.
      var input = new PsdInputExtension { Frequencies = new[] { 10.0, 110 }, Values = new[] { 0.01, 0.01 }, LoadType = PsdType.Displacement };
      var definition = Evaluate("Response", "SEQV", 1, 13, input.Component());

      // h = 10 at node 1, so a flat input of 0.01 gives a flat response of 1 over 100 Hz.
      Assert.Equal(0, ASMPostControllerAPI.GetResponsePsdResults(definition, PsdType.Displacement, true,
        out var frequencies, out var response, out double rms, out double expectedFrequency));
      Assert.Equal(new[] { 10.0, 110 }, frequencies);
      Assert.Equal(new[] { 1.0, 1.0 }, response.Select(r => Math.Round(r, 12)));
      // rms is the square root of the area under the response: sqrt(1 * 100) = 10.
      Assert.Equal(10, rms, 9);
      // Expected frequency is the square root of the f-squared moment over the area. The moment is
      // taken by trapezoid over the one band: (10^2 + 110^2) / 2 * 100, then divided by the area
      // 100.
      Assert.Equal(Math.Sqrt(100 * (100 + 12100) / 2.0 / 100), expectedFrequency, 9);

      ASMPostControllerAPI.GetResponsePsdResults(definition, PsdType.Displacement, false, out _, out _, out rms, out _);
      Assert.Equal(Math.Sqrt(101), rms, 9);

      // The definition keeps the extension pointer, so changing the input after evaluation changes
      // the next query. An acceleration PSD asked for as displacement is divided by (2*pi*f)^4,
      // giving 1 / (2*pi*10)^4 at 10 Hz.
      input.LoadType = PsdType.Acceleration;
      ASMPostControllerAPI.GetResponsePsdResults(definition, PsdType.Displacement, true, out _, out response, out _, out _);
      Assert.Equal(1 / Math.Pow(2 * Math.PI * 10, 4), response.First(), 12);

      input.Frequencies = new[] { 10.0 };
      input.Values = new[] { 0.01 };
      Assert.NotEqual(0, ASMPostControllerAPI.GetResponsePsdResults(definition, PsdType.Displacement, true, out _, out _, out _, out _));
      // GC.KeepAlive keeps input reachable up to here, past every call above that reads its
      // settings through definition.Extension.
      GC.KeepAlive(input);
      definition.Extension = IntPtr.Zero;
      // A zero extension gives a non-zero status, while an unknown name below throws.
      Assert.NotEqual(0, ASMPostControllerAPI.GetResponsePsdResults(definition, PsdType.Displacement, true, out _, out _, out _, out _));
      definition.Name = "Unknown";
      Assert.Throws<InvalidOperationException>(() =>
        ASMPostControllerAPI.GetResponsePsdResults(definition, PsdType.Displacement, true, out _, out _, out _, out _));
    }

    [Fact]
    public void DrawsAShearMomentDiagramAlongSortedEdges()
    {
      var diagram = new ShearMomentDiagramExtension
      {
        SortedEdgeRegionIds = new ulong[] { 10, 11 },
        StartCoord = new Point3D(new[] { -1.0, 0, 0 })
      };
      var definition = Evaluate("Moment", "SEQV", 1, 0, diagram.Component());
      // Edges 10 and then 11 give nodes 1 to 4 at x = 0 to 3. Distances are measured from
      // StartCoord at x = -1, so they read 1 to 4, and the values are the set-1 stresses at those
      // nodes.
      Assert.Equal(0, ASMPostControllerAPI.GetShearMomentDiagramResult(definition, _catalog, out var distances, out var values));
      Assert.Equal(new[] { 1.0, 2, 3, 4 }, distances);
      Assert.Equal(new[] { 10.0, 20, 30, 40 }, values);

      diagram.SortedEdgeRegionIds = new ulong[] { 10, 99 };
      // An edge region that does not exist makes this query return non-zero rather than throw,
      // unlike GetMinMaxLocations.
      Assert.NotEqual(0, ASMPostControllerAPI.GetShearMomentDiagramResult(definition, _catalog, out _, out _));
      // diagram stays reachable until the query above has read its edge list through the
      // definition's Extension pointer.
      GC.KeepAlive(diagram);
    }

    [Fact]
    public void LoadsAndResetsAdaptedMeshes()
    {
      // Only the two nodes whose second field is 3 end up in region 30, with z values of 5 and 6.
      // Asking for 8 below matches no node and returns false.
      string adapted = ResultFiles.Write("node 101 3 0 0 5\nnode 102 3 0 0 6\nnode 103 4 9 9 9\n");
      Assert.True(ASMPostControllerAPI.LoadPolyflowAdaptedMesh(_catalog, 30, 3, "Die", adapted, "die.geom", "SI"));
      ASMPostControllerAPI.ExtractChartPointsFromRegionCatalog(Scoping(30), _catalog, out _, out _, out var z);
      Assert.Equal(new[] { 5.0, 6 }, z);
      Assert.False(ASMPostControllerAPI.LoadPolyflowAdaptedMesh(_catalog, 31, 8, "None", adapted, "die.geom", "SI"));

      // ResetPolyflowMeshes removes the adapted region again. Loading from a file that is gone
      // throws rather than returning false.
      ASMPostControllerAPI.ResetPolyflowMeshes(_catalog, adapted, "die.geom");
      Assert.Throws<InvalidOperationException>(() => ASMPostControllerAPI.ExtractChartPointsFromRegionCatalog(Scoping(30), _catalog, out _, out _, out _));
      Assert.Throws<InvalidOperationException>(() => ASMPostControllerAPI.LoadPolyflowAdaptedMesh(_catalog, 30, 3, "Die", adapted + ".gone", "die.geom", "SI"));
    }
  }
}
