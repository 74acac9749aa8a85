using System;
using System.Collections.Generic;
using System.Linq;
using Melmedex.Common.Interop;
using Melmedex.Common.Interop.WBPostMesh;
using Melviren.Interop.ASMPost;
using Melviren.Interop.Graphics;
using Melmedex.ASMPost.Controller.Interop.Utility;
using Melmedex.DataInterfaces;
using Melmedex.Libraries.MathObjects;
using Melmedex.Common.Interop.DSObjectTypes;

namespace Melmedex.ASMPost.Controller.Interop
{
  /// <summary>
  /// One row of step data for a result set. It is built from four parallel arrays in
  /// GetResultStepInfo.
  /// </summary>
  public class ResultStepInfo
  {
    public int Step;
    public int Substep;
    public int ResultSet;
    public double SetPoint;
  }

  public static class ASMPostControllerAPI
  {
    /// <summary>
    /// One static wrapper shared by all callers of this API for the process lifetime.
    /// </summary>
    private static readonly OpmrsInteropWrapperImpl<IASMPostController, ASMPostControllerInProcessWrapper> Wrapper = new OpmrsInteropWrapperImpl<IASMPostController, ASMPostControllerInProcessWrapper>();

    #region FileManagementAPIs

    /// <summary>
    /// Whether the specified result file can be opened
    /// </summary>
    /// <param name="resultFilePath">The result file path</param>
    public static bool CanOpenResultFile(string resultFilePath)
    {
      return Wrapper.Instance.CanOpenResultFile(resultFilePath);
    }

    /// <summary>
    /// Gets the result file information
    /// </summary>
    /// <param name="resultfilePath">The result file path.</param>
    /// <param name="type">The file info type.</param>
    public static int GetResultFileInfo(string resultfilePath, FileInfoType type)
    {
      // The single integer out value is returned as is. Its meaning depends on the requested
      // FileInfoType.
      int info;
      Wrapper.Instance.GetResultFileInfo(resultfilePath, type, out info);
      return info;
    }

    public static int GetNumberOfResultSets(string resultFile)
    {
      return Wrapper.Instance.GetNumberOfResultSets(resultFile);
    }

    /// <summary>
    /// Gets time steps, substeps, result steps and result set values.
    /// </summary>
    public static IEnumerable<ResultStepInfo> GetResultStepInfo(string resultFilePath)
    {
      // The native call fills four parallel sequences. They are assumed to share an index.
      IEnumerable<int> steps, substeps, resultSets;
      IEnumerable<double> resultSetPoints;
      Wrapper.Instance.GetResultStepInfo(resultFilePath, out steps, out substeps, out resultSets, out resultSetPoints);
      // Each sequence is materialized once, so indexing inside the loop does not re-enumerate it.
      var stepsArr = steps.ToArray();
      var substepsArr = substeps.ToArray();
      var resultSetsArr = resultSets.ToArray();
      var resultSetPointsArr = resultSetPoints.ToArray();
      // The loop count comes from resultSets only. If steps, substeps or set points are shorter,
      // indexing throws IndexOutOfRangeException. Because this method is an iterator, the throw
      // happens during enumeration, not when the method is called.
      for (int i = 0; i < resultSetsArr.Count(); i++)
      {
        // Example: steps {1,1,2}, substeps {1,2,1}, sets {1,2,3} and points {0.5,1.0,2.0} yield
        // three rows. The second row is Step 1, Substep 2, ResultSet 2, SetPoint 1.0.
        yield return new ResultStepInfo
        {
          Step = stepsArr[i],
          Substep = substepsArr[i],
          ResultSet = resultSetsArr[i],
          SetPoint = resultSetPointsArr[i]
        };
      }
    }

    /// <summary>
    /// Gets result types per every set.
    /// If there is no time step file or no result it returns empty dictionary.
    /// </summary>
    public static IDictionary<int, HashSet<string>> GetResultTypesPerSet(string resultfilePath)
    {
      // The dictionary is keyed by result set number. If the file reports no sets, the loop never
      // runs and an empty dictionary is returned.
      var typesPerSet = new Dictionary<int, HashSet<string>>();
      // The native query runs once per set, which is one call for every result set in the file.
      foreach (var resultSet in GetResultStepInfo(resultfilePath).Select(x => x.ResultSet))
      {
        IEnumerable<string> results;
        Wrapper.Instance.GetResultTypesOnSet(resultfilePath, resultSet, out results);
        // Assigning through the indexer means a set number that repeats replaces the earlier entry
        // instead of throwing.
        typesPerSet[resultSet] = new HashSet<string>(results);
      }
      return typesPerSet;
    }

    /// <summary>
    /// Initialize ASMPost. Opens the result file and reads all available results and time history.
    /// </summary>
    /// <param name="resultfilePath">The result file path.</param>
    /// <param name="regionCatalog">regionCatalog.</param>
    /// <param name="meshUnitSystem">The Mesh Unit System.</param>
    public static void InitializePost(string resultfilePath, IRegionCatalog regionCatalog, int meshUnitSystem)
    {
      Wrapper.Instance.InitializePost(resultfilePath, regionCatalog, meshUnitSystem);
    }

    /// <summary>
    /// Returns result file path of the current Post
    /// </summary>
    public static string GetCurrentResultFile()
    {
      return Wrapper.Instance.GetCurrentResultFile();
    }

    /// <summary>
    /// Closes result file.
    /// </summary>
    public static void CloseResultFile()
    {
      Wrapper.Instance.CloseResultFile();
    }

    /// <summary>
    /// Deletes results in result manager.
    /// </summary>
    /// <param name="resultName">The name of the result.</param>
    /// <param name="regionCatalog">The region catalog.</param>
    public static void DeleteResult(string resultName, IRegionCatalog regionCatalog)
    {
      Wrapper.Instance.DeleteResult(resultName, regionCatalog);
    }

    /// <summary>
    /// Query last result whether it is defined or not
    /// </summary>
    /// <param name="resultName">The name of the result.</param>
    public static bool IsResultDefined(string resultName)
    {
      bool retVal;
      // The flag is filled through an out parameter and returned unchanged.
      Wrapper.Instance.IsResultDefined(resultName, out retVal);
      return retVal;
    }

    /// <summary>
    /// Evaluates the new results.
    /// </summary>
    /// <param name="resultfilePath">The result file path.</param>
    /// <param name="resDefs">The res def.</param>
    /// <param name="loadMinMaxHistory">The load min max history.</param>
    /// <param name="regionCatalog">The region catalog.</param>
    public static void EvaluateResults(string resultfilePath, ResultDefinitionData[] resDefs, bool loadMinMaxHistory, IRegionCatalog regionCatalog)
    {
      Wrapper.Instance.EvaluateResults(resultfilePath, resDefs, loadMinMaxHistory, regionCatalog);
    }

    /// <summary>
    /// Gets the result min max.
    /// </summary>
    /// <param name="resultName">Name of the result.</param>
    /// <param name="minVal">The min val.</param>
    /// <param name="maxVal">The max val.</param>
    public static void GetResultMinMax(string resultName, out double minVal, out double maxVal)
    {
      Wrapper.Instance.GetResultMinMax(resultName, out minVal, out maxVal);
    }

    /// <summary>
    /// Gets the min max locations.
    /// </summary>
    /// <param name="resultName">Name of the result.</param>
    /// <param name="scopingRefDatas">The scoping reference.</param>
    /// <param name="minLocation">The min location.</param>
    /// <param name="maxLocation">The max location.</param>
    public static bool GetMinMaxLocations(
      string resultName,
      ScopingRefData[] scopingRefDatas,
      IRegionCatalog regionCatalog,
      out LocationInfo minLocation,
      out LocationInfo maxLocation)
    {
      // The boolean from the native side is passed through. The locations are meaningful only when
      // it reports success.
      return Wrapper.Instance.GetMinMaxLocations(resultName, scopingRefDatas, regionCatalog, out minLocation, out maxLocation);
    }

    /// <summary>
    /// Gets the deformation by position.
    /// </summary>
    /// <param name="deformationName">Name of the deformation.</param>
    /// <param name="location">The location.</param>
    /// <param name="deformation">The return value of the deformation.</param>
    public static bool GetLocationDeformation(string deformationName, LocationInfo location, IRegionCatalog regionCatalog, out Vector3D deformation)
    {
      return Wrapper.Instance.GetLocationDeformation(deformationName, location, regionCatalog, out deformation);
    }

    /// <summary>
    /// Gets the min max vs time history
    /// </summary>
    /// <param name="resultName">Name of the result.</param>
    /// <param name="timeHistory">The time history.</param>
    /// <param name="minHistory">The min history.</param>
    /// <param name="maxHistory">The max history.</param>
    public static void GetResultHistory(string resultName,
        out IEnumerable<double> timeHistory, out IEnumerable<double> minHistory, out IEnumerable<double> maxHistory,
       out IEnumerable<double> minLengthHistory, out IEnumerable<double> maxLengthHistory)
    {
      // Five parallel histories are returned as given by the native side. This layer does not
      // check their lengths.
      Wrapper.Instance.GetResultHistory(resultName, out timeHistory, out minHistory, out maxHistory, out minLengthHistory, out maxLengthHistory);
    }

    /// <summary>
    /// Gets the function data.
    /// </summary>
    /// <param name="resultName">The result name.</param>
    public static void GetResultFunctionData(string resultName, out IEnumerable<double> funcData)
    {
      Wrapper.Instance.GetResultFunctionData(resultName, out funcData);
    }

    /// <summary>
    /// Gets the function history.
    /// If a result is chart data, it returns empty list.
    /// </summary>
    /// <param name="resultName">The result name.</param>
    public static void GetResultFunctionHistory(string resultName, out IEnumerable<double> funcHistory)
    {
      Wrapper.Instance.GetResultFunctionHistory(resultName, out funcHistory);
    }

    /// <summary>
    /// Gets information about a result
    /// </summary>
    /// <param name="resultName">The result name</param>
    /// <param name="type">Type of information being requested</param>
    public static int GetResultInfo(string resultName, WBRepositoryInfoType type)
    {
      int value;
      // The int result depends on the WBRepositoryInfoType requested.
      Wrapper.Instance.GetResultInfo(resultName, type, out value);
      return value;
    }

    /// <summary>
    /// Get result set information for the specified result.
    /// </summary>
    public static DSSetInformation GetResultSetInfo(string resultName)
    {
      DSSetInformation information;
      Wrapper.Instance.GetResultSetInfo(resultName, out information);
      return information;
    }

    /// <summary>
    /// Deletes a region representing particular refId in the region catalog.
    /// </summary>
    /// <param name="refId">The ref id.</param>
    /// <param name="regionCatalog">The region catalog.</param>
    public static void DeleteRegion(uint refId, IRegionCatalog regionCatalog)
    {
      Wrapper.Instance.DeleteRegion(refId, regionCatalog);
    }

    public static IEnumerable<WBRepositoryError> GetEvaluationErrors()
    {
      IEnumerable<WBRepositoryError> mergedErrors;
      // The returned errors are those the native side reports. No further merging or filtering
      // happens here.
      Wrapper.Instance.GetEvaluationErrors(out mergedErrors);
      return mergedErrors;
    }

    /// <summary>
    /// Clears and resets Post
    /// </summary>
    public static void ClearAndResetPost()
    {
      Wrapper.Instance.ClearAndResetPost();
    }

    #endregion FileManagementAPIs

    #region InterfaceAPIs

    /// <summary>
    /// Extracts the results as a data vector.
    /// </summary>
    /// <param name="resultName">Name of the result. This should be the result name in results manager.</param>
    /// <param name="scopingRefDatas">The scopings</param>
    /// <param name="resultDataVec">The extracted result data</param>
    public static bool ExtractChartDataFromRegionCatalog(string resultName, ScopingRefData[] scopingRefDatas, IRegionCatalog regionCatalog, out IEnumerable<double?> resultDataVec)
    {
      // Entries are nullable doubles, so points with no value can be represented in the sequence.
      return Wrapper.Instance.ExtractChartDataFromRegionCatalog(resultName, scopingRefDatas, regionCatalog, out resultDataVec);
    }

    /// <summary>
    /// Extracts the results *Distance* as a data vector.
    /// </summary>
    /// <param name="scopingRefDatas">The scopings</param>
    /// <param name="distanceVec">The extracted distances</param>
    public static bool ExtractChartDistanceFromRegionCatalog(ScopingRefData[] scopingRefDatas, IRegionCatalog regionCatalog, out IEnumerable<double?> distanceVec)
    {
      return Wrapper.Instance.ExtractChartDistanceFromRegionCatalog(scopingRefDatas, regionCatalog, out distanceVec);
    }

    /// <summary>
    /// Extracts the results *Points* as a data vector.
    /// </summary>
    /// <param name="scopingRefDatas">The scopings</param>
    public static void ExtractChartPointsFromRegionCatalog(
        ScopingRefData[] scopingRefDatas,
        IRegionCatalog regionCatalog,
        out IEnumerable<double> xVec,
        out IEnumerable<double> yVec,
        out IEnumerable<double> zVec)
    {
      // The three coordinate sequences are parallel, one entry per point.
      Wrapper.Instance.ExtractChartPointsFromRegionCatalog(scopingRefDatas, regionCatalog, out xVec, out yVec, out zVec);
    }

    /// <summary>
    /// Gets the first/last node of a CAD line
    /// </summary>
    /// <param name="lineRefId">Reference ID of the CAD line</param>
    /// <param name="regionCatalog">A pointer to a designated RegionCatalog for this call</param>
    /// <param name="startNodeInfo">The first node of the CAD line</param>
    /// <param name="endNodeInfo">The last node of the CAD line</param>
    public static void GetLineEndNodes(uint lineRefId, IRegionCatalog regionCatalog, out LocationInfo startNodeInfo, out LocationInfo endNodeInfo)
    {
      Wrapper.Instance.GetLineEndNodes(lineRefId, regionCatalog, out startNodeInfo, out endNodeInfo);
    }

    /// <summary>
    /// Return the linearized parameters.
    /// </summary>
    public static LinearizedParams GetLinearizedParameters(string stressResultName)
    {
      return Wrapper.Instance.GetLinearizedParameters(stressResultName);
    }

    /// <summary>
    /// Gets the linearized results.
    /// </summary>
    /// <param name="stressResultName">Name of the stress result.</param>
    /// <param name="lineReferenceId">The ref id of the line.</param>
    /// <param name="startPointOffset">The value of the total result for start point.</param>
    /// <param name="endPointOffset">The value of the total result for end point.</param>
    /// <param name="distance">The distance result.</param>
    /// <param name="membrane">The membrane result.</param>
    /// <param name="bending">The bending result.</param>
    /// <param name="membranePlusBending">The membrane plus bending result.</param>
    /// <param name="peak">The peak result.</param>
    /// <param name="total">The total result.</param>
    public static int GetLinearizedResults(
        string stressResultName,
        int lineReferenceId,
        IRegionCatalog regionCatalog,
        out double startPointOffset,
        out double endPointOffset,
        out IEnumerable<double> distance,
        out IEnumerable<double> membrane,
        out IEnumerable<double> bending,
        out IEnumerable<double> membranePlusBending,
        out IEnumerable<double> peak,
        out IEnumerable<double> total)
    {
      // The int return code and all out sequences are passed straight from the wrapper. The
      // membrane, bending and other series are expected to align with distance.
      return Wrapper.Instance.GetLinearizedResults(stressResultName, lineReferenceId, regionCatalog, out startPointOffset, out endPointOffset, out distance, out membrane, out bending, out membranePlusBending, out peak, out total);
    }

    /// <summary>
    /// Gets the response PSD results.
    /// </summary>
    public static int GetResponsePsdResults(ResultDefinitionData resDef, PsdType psdResultType, bool bRelativeResults,
      out IEnumerable<double> frequencies, out IEnumerable<double> responsePsd, out double rmsValue, out double expFrequency)
    {
      // Frequencies and responsePsd are returned as parallel sequences alongside the scalar RMS
      // and expected frequency.
      return Wrapper.Instance.GetResponsePsdResults(resDef, psdResultType, bRelativeResults,
                            out frequencies, out responsePsd, out rmsValue, out expFrequency);
    }

    public static int GetShearMomentDiagramResult(ResultDefinitionData resDef, IRegionCatalog regionCatalog, out IEnumerable<double> distances, out IEnumerable<double> values)
    {
      return Wrapper.Instance.GetShearMomentDiagramResult(resDef, regionCatalog, out distances, out values);
    }

    /// <summary>
    /// The unit system is passed here as a string, unlike the int unit systems used by other calls.
    /// </summary>
    public static bool LoadPolyflowAdaptedMesh(
      IRegionCatalog regionCatalog,
      uint refRegionId,
      uint refGeomId,
      string geomName,
      string resultFileName,
      string geomFileName,
      string unitSystem)
    {
      return Wrapper.Instance.LoadPolyflowAdaptedMesh(regionCatalog, refRegionId, refGeomId, geomName, resultFileName, geomFileName, unitSystem);
    }

    public static void ResetPolyflowMeshes(IRegionCatalog regionCatalog, string resultFileName, string geomFileName)
    {
      Wrapper.Instance.ResetPolyflowMeshes(regionCatalog, resultFileName, geomFileName);
    }

    /// <summary>
    /// BeginPostDuringSolve returns a flag. EndPostDuringSolve is the matching call that closes the
    /// session.
    /// </summary>
    public static bool BeginPostDuringSolve()
    {
      return Wrapper.Instance.BeginPostDuringSolve();
    }

    public static void EndPostDuringSolve()
    {
      Wrapper.Instance.EndPostDuringSolve();
    }

    #endregion InterfaceAPIs
  }
}
