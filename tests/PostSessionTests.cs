/*
 * Drives the static ASMPostControllerAPI session through whole workflows on small text result
 * files written by ResultFiles.Write: inspecting a file, opening and closing a post, evaluating
 * named result definitions, and reading min/max, histories and per-set info back. The API keeps
 * one current file and one set of defined results between calls, so each test opens its own post
 * with InitializePost before evaluating, and closing or resetting drops every definition. Failures
 * go two ways here: an unreadable file, an unknown result name or an unknown region throws
 * InvalidOperationException, while a type or set the file lacks is collected as an evaluation
 * error.
 */
using System;
using System.IO;
using System.Linq;
using Melmedex.DataInterfaces;
using Melviren.Interop.ASMPost;
using Xunit;

namespace Melmedex.ASMPost.Controller.Interop.Tests
{
  public class PostSessionTests
  {
    /// <summary>
    /// Builds one definition. The whole-model results here use the default refId 0, and with it
    /// Stress covers all five nodes, as NumberOfValues 5 shows below.
    /// </summary>
    private static ResultDefinitionData Definition(string name, string type, int set, uint refId = 0) =>
      new ResultDefinitionData { Name = name, Type = type, Set = set, RefId = refId };

    [Fact]
    public void InspectsAResultFile()
    {
      string path = ResultFiles.Write(ResultFiles.Beam);
      Assert.True(ASMPostControllerAPI.CanOpenResultFile(path));
      // The Beam data holds two sets over five nodes. Set 1 carries SEQV, UX, UY and UZ, while set
      // 2 carries only SEQV.
      Assert.Equal(2, ASMPostControllerAPI.GetResultFileInfo(path, FileInfoType.NumberOfSets));
      Assert.Equal(5, ASMPostControllerAPI.GetResultFileInfo(path, FileInfoType.NumberOfNodes));
      Assert.Equal(2, ASMPostControllerAPI.GetNumberOfResultSets(path));
      var rows = ASMPostControllerAPI.GetResultStepInfo(path).ToList();
      Assert.Equal(new[] { 1, 1 }, rows.Select(r => r.Step));
      Assert.Equal(new[] { 1, 2 }, rows.Select(r => r.Substep));
      Assert.Equal(new[] { 1, 2 }, rows.Select(r => r.ResultSet));
      // SetPoint is the set's time: the same 0.5 and 1.0 that GetResultHistory returns as its time
      // axis.
      Assert.Equal(new[] { 0.5, 1.0 }, rows.Select(r => r.SetPoint));
      var types = ASMPostControllerAPI.GetResultTypesPerSet(path);
      Assert.Equal(new[] { "SEQV", "UX", "UY", "UZ" }, types[1].OrderBy(t => t));
      Assert.Equal(new[] { "SEQV" }, types[2]);

      // These file queries see a set appended to the file at once, with no reopen. Compare
      // SetsAppendedDuringASolveAreSeen, where an open post sees such a set only inside
      // BeginPostDuringSolve.
      File.AppendAllText(path, "set 3 2 1 2.0\nresult 3 TEMP 1 2 3 4 5\n");
      Assert.Equal(3, ASMPostControllerAPI.GetNumberOfResultSets(path));
      Assert.Equal(new[] { "TEMP" }, ASMPostControllerAPI.GetResultTypesPerSet(path)[3]);
    }

    [Fact]
    public void AFileThatCannotBeReadIsAnErrorNamingIt()
    {
      string missing = Path.Combine(Path.GetTempPath(), "no-such-file.rst");
      // This text has node and result lines but no set line, and CanOpenResultFile rejects it.
      string broken = ResultFiles.Write("node 1 1 0 0 0\nresult 1 SEQV 1 2\n");
      Assert.False(ASMPostControllerAPI.CanOpenResultFile(missing));
      Assert.False(ASMPostControllerAPI.CanOpenResultFile(broken));
      // The exception message must contain the offending path, both for a missing file and for one
      // that fails to parse. ToList forces the sequence, so a deferred read still throws inside
      // Assert.Throws.
      Assert.Contains(missing, Assert.Throws<InvalidOperationException>(() => ASMPostControllerAPI.GetNumberOfResultSets(missing)).Message);
      Assert.Contains(broken, Assert.Throws<InvalidOperationException>(() => ASMPostControllerAPI.GetResultStepInfo(broken).ToList()).Message);
      Assert.Throws<InvalidOperationException>(() => ASMPostControllerAPI.InitializePost(missing, new RegionCatalog(), 0));
    }

    [Fact]
    public void OpensAndClosesThePost()
    {
      string path = ResultFiles.Write(ResultFiles.Beam);
      var catalog = new RegionCatalog();
      ASMPostControllerAPI.InitializePost(path, catalog, 0);
      Assert.Equal(path, ASMPostControllerAPI.GetCurrentResultFile());
      ASMPostControllerAPI.EvaluateResults(path, new[] { Definition("Stress", "SEQV", 1) }, false, catalog);
      Assert.True(ASMPostControllerAPI.IsResultDefined("Stress"));

      // CloseResultFile sets the current file to an empty string and drops every defined result.
      // Evaluating afterwards throws until InitializePost runs again.
      ASMPostControllerAPI.CloseResultFile();
      Assert.Equal("", ASMPostControllerAPI.GetCurrentResultFile());
      Assert.False(ASMPostControllerAPI.IsResultDefined("Stress"));
      Assert.Throws<InvalidOperationException>(() =>
        ASMPostControllerAPI.EvaluateResults(path, new[] { Definition("Stress", "SEQV", 1) }, false, catalog));

      ASMPostControllerAPI.InitializePost(path, catalog, 0);
      ASMPostControllerAPI.EvaluateResults(path, new[] { Definition("Stress", "SEQV", 1) }, false, catalog);
      // ClearAndResetPost leaves the same empty state as CloseResultFile.
      ASMPostControllerAPI.ClearAndResetPost();
      Assert.Equal("", ASMPostControllerAPI.GetCurrentResultFile());
      Assert.False(ASMPostControllerAPI.IsResultDefined("Stress"));
    }

    [Fact]
    public void EvaluatesAndReadsResults()
    {
      string path = ResultFiles.Write(ResultFiles.Beam);
      var catalog = new RegionCatalog();
      ASMPostControllerAPI.InitializePost(path, catalog, 0);
      // AddRegion takes a region id, then its node ids. Region 7 is node 3 alone, and region 8 is
      // nodes 4 and 2 in that order.
      catalog.AddRegion(7, 3);
      catalog.AddRegion(8, 4, 2);
      ASMPostControllerAPI.EvaluateResults(path, new[]
      {
        Definition("Stress", "SEQV", 2),
        Definition("AtNode3", "SEQV", 1, 7),
        Definition("Part", "SEQV", 1, 8)
      }, true, catalog);

      // Set 2 of Stress holds 15, -25, 35, 45 and -5 at nodes 1 to 5. So the min is -25, at node
      // 2, and the max is 45, at node 4.
      ASMPostControllerAPI.GetResultMinMax("Stress", out double min, out double max);
      Assert.Equal((-25.0, 45.0), (min, max));
      ASMPostControllerAPI.GetResultHistory("Stress", out var time, out var minHistory, out var maxHistory,
        out var minLength, out var maxLength);
      Assert.Equal(new[] { 0.5, 1.0 }, time);
      // History runs over every set at its time: set 1 spans 10 to 50 and set 2 spans -25 to 45.
      // The length columns take absolute values, so set 2's smallest length is 5, from the -5 at
      // node 5, not 25.
      Assert.Equal(new[] { 10.0, -25 }, minHistory);
      Assert.Equal(new[] { 50.0, 45 }, maxHistory);
      Assert.Equal(new[] { 10.0, 5 }, minLength);
      Assert.Equal(new[] { 50.0, 45 }, maxLength);
      ASMPostControllerAPI.GetResultFunctionData("Stress", out var data);
      Assert.Equal(new[] { 15.0, -25, 35, 45, -5 }, data);
      ASMPostControllerAPI.GetResultFunctionHistory("Stress", out var chartHistory);
      // The whole-model Stress has no chart history, while the single-node AtNode3 below has one
      // value per set.
      Assert.Empty(chartHistory);
      Assert.Equal(2, ASMPostControllerAPI.GetResultInfo("Stress", WBRepositoryInfoType.Set));
      Assert.Equal(5, ASMPostControllerAPI.GetResultInfo("Stress", WBRepositoryInfoType.NumberOfValues));
      var setInfo = ASMPostControllerAPI.GetResultSetInfo("Stress");
      Assert.Equal((2, 1, 2, 1.0), (setInfo.Set, setInfo.Step, setInfo.Substep, setInfo.Time));

      ASMPostControllerAPI.GetResultFunctionHistory("AtNode3", out var nodeHistory);
      // Node 3 reads 30 in set 1 and 35 in set 2, the latter matching the third Stress value
      // above.
      Assert.Equal(new[] { 30.0, 35 }, nodeHistory);
      ASMPostControllerAPI.GetResultFunctionData("Part", out var partData);
      // Region 8 lists node 4 before node 2, and the data follow that order: 40, then 20, from set
      // 1.
      Assert.Equal(new[] { 40.0, 20 }, partData);
      Assert.Empty(ASMPostControllerAPI.GetEvaluationErrors());

      // Deleting by name removes only that definition; the others from the same EvaluateResults
      // call stay defined.
      ASMPostControllerAPI.DeleteResult("Stress", catalog);
      Assert.False(ASMPostControllerAPI.IsResultDefined("Stress"));
      Assert.True(ASMPostControllerAPI.IsResultDefined("Part"));
    }

    [Fact]
    public void ATypeOrSetTheFileLacksIsAnEvaluationError()
    {
      string path = ResultFiles.Write(ResultFiles.Beam);
      var catalog = new RegionCatalog();
      ASMPostControllerAPI.InitializePost(path, catalog, 0);
      ASMPostControllerAPI.EvaluateResults(path, new[]
      {
        Definition("Temperature", "TEMP", 1), Definition("Late", "SEQV", 9), Definition("Stress", "SEQV", 1)
      }, false, catalog);

      // Errors come back in input order, one per bad definition. TEMP is not in set 1 and set 9
      // does not exist, yet Stress, listed after them, is still evaluated.
      var errors = ASMPostControllerAPI.GetEvaluationErrors().ToList();
      Assert.Equal(new[] { "Temperature", "Late" }, errors.Select(e => e.ResultName));
      Assert.Contains("TEMP", errors[0].Message);
      // A failed definition stays undefined, and any query on it throws with its name in the
      // message.
      Assert.False(ASMPostControllerAPI.IsResultDefined("Temperature"));
      Assert.True(ASMPostControllerAPI.IsResultDefined("Stress"));
      Assert.Contains("Temperature", Assert.Throws<InvalidOperationException>(() =>
        ASMPostControllerAPI.GetResultMinMax("Temperature", out _, out _)).Message);
      Assert.Throws<InvalidOperationException>(() => ASMPostControllerAPI.GetResultFunctionData("Temperature", out _));
      // A region id never added to the catalog fails the whole call by throwing, unlike a bad type
      // or set.
      Assert.Throws<InvalidOperationException>(() =>
        ASMPostControllerAPI.EvaluateResults(path, new[] { Definition("Elsewhere", "SEQV", 1, 99) }, false, catalog));
    }

    [Fact]
    public void SetsAppendedDuringASolveAreSeen()
    {
      string path = ResultFiles.Write(ResultFiles.Beam);
      var catalog = new RegionCatalog();
      // Resetting first ensures no post is open, and BeginPostDuringSolve then returns false.
      ASMPostControllerAPI.ClearAndResetPost();
      Assert.False(ASMPostControllerAPI.BeginPostDuringSolve());

      ASMPostControllerAPI.InitializePost(path, catalog, 0);
      File.AppendAllText(path, "set 3 2 1 2.0\nresult 3 SEQV 1 2 3 4 5\n");
      // An ordinary evaluation on the open post does not see the appended set 3, so Third stays
      // undefined.
      ASMPostControllerAPI.EvaluateResults(path, new[] { Definition("Third", "SEQV", 3) }, false, catalog);
      Assert.False(ASMPostControllerAPI.IsResultDefined("Third"));

      // The first BeginPostDuringSolve on an open post returns true; a second one while it is
      // active returns false.
      Assert.True(ASMPostControllerAPI.BeginPostDuringSolve());
      Assert.False(ASMPostControllerAPI.BeginPostDuringSolve());
      // Inside the solve window set 3 is picked up. Its values 1 to 5 give the min and max, and
      // its time 2.0 extends the history to three points.
      ASMPostControllerAPI.EvaluateResults(path, new[] { Definition("Third", "SEQV", 3) }, true, catalog);
      ASMPostControllerAPI.GetResultMinMax("Third", out double min, out double max);
      Assert.Equal((1.0, 5.0), (min, max));
      ASMPostControllerAPI.GetResultHistory("Third", out var time, out _, out _, out _, out _);
      Assert.Equal(new[] { 0.5, 1.0, 2.0 }, time);

      ASMPostControllerAPI.EndPostDuringSolve();
      File.AppendAllText(path, "set 4 2 2 3.0\nresult 4 SEQV 1 2 3 4 5\n");
      // After EndPostDuringSolve an appended set 4 is again unseen until another
      // BeginPostDuringSolve. That call returns true, because the earlier one was ended.
      ASMPostControllerAPI.EvaluateResults(path, new[] { Definition("Fourth", "SEQV", 4) }, false, catalog);
      Assert.False(ASMPostControllerAPI.IsResultDefined("Fourth"));
      Assert.True(ASMPostControllerAPI.BeginPostDuringSolve());
      ASMPostControllerAPI.EndPostDuringSolve();
    }
  }
}
