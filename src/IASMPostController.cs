/*
 * Declares the internal contract of a results post-processing controller. It covers querying a
 * result file, evaluating named result definitions against an IRegionCatalog, and reading back
 * ranges, locations, histories, chart series, linearized stress, response PSD and shear-moment
 * data. Most queries return their data through out parameters rather than return values. Most
 * region-based queries take the IRegionCatalog as an argument instead of relying on one held
 * elsewhere. Nothing in the interface enforces an order between calls such as InitializePost,
 * EvaluateResults and CloseResultFile.
 */
using Melviren.Interop.ASMPost;
using Melviren.Interop.Graphics;
using Melmedex.Common.Interop.WBPostMesh;
using Melmedex.DataInterfaces;
using Melmedex.Libraries.MathObjects;
using System.Collections.Generic;

namespace Melmedex.ASMPost.Controller.Interop
{
    /// <summary>
    /// No access modifier is given, so the interface is internal and only this assembly can
    /// implement or call it.
    /// </summary>
    interface IASMPostController
    {
        bool CanOpenResultFile(string resultFilePath);

        /// <summary>
        /// The FileInfoType value selects which piece of information comes back in info;
        /// GetResultInfo repeats this int-through-out pattern with WBRepositoryInfoType.
        /// </summary>
        void GetResultFileInfo(string resultfilePath, FileInfoType type, out int info);
        int GetNumberOfResultSets(string resultFileName);
        /// <summary>
        /// Returns four separate sequences at once, but the signature does not tie their lengths or
        /// ordering together, so pairing entries by index depends on the implementation.
        /// </summary>
        void GetResultStepInfo(string resultfilePath, out IEnumerable<int> steps, out IEnumerable<int> substeps, out IEnumerable<int> resultSets, out IEnumerable<double> resultSetPoints);
        void GetResultTypesOnSet(string resultfilePath, int resultSet, out IEnumerable<string> resultTypes);

        void InitializePost(string resultFilePath, IRegionCatalog regionCatalog, int meshUnitSystem);
        string GetCurrentResultFile();
        void CloseResultFile();
        void DeleteResult(string resultName, IRegionCatalog regionCatalog);
        void IsResultDefined(string resultName, out bool isDefined);
        void EvaluateResults(string resultfilePath, ResultDefinitionData[] resDefs, bool loadMinMaxHistory, IRegionCatalog regionCatalog);
        void GetResultMinMax(string resultName, out double minVal, out double maxVal);
        /// <summary>
        /// Success is reported by the bool. Because C# requires out parameters to be assigned, an
        /// implementation still hands back some LocationInfo values on a false return, so check the
        /// bool before using them.
        /// </summary>
        bool GetMinMaxLocations(string resultName, ScopingRefData[] scopingRefDatas, IRegionCatalog regionCatalog, out LocationInfo minLocation, out LocationInfo maxLocation);
        bool GetLocationDeformation(string deformationName, LocationInfo location, IRegionCatalog regionCatalog, out Vector3D deformation);
        void GetResultHistory(string resultName, out IEnumerable<double> timeHistory, out IEnumerable<double> minHistory, out IEnumerable<double> maxHistory, out IEnumerable<double> minLengthHistory, out IEnumerable<double> maxLengthHistory);
        void GetResultFunctionData(string resultName, out IEnumerable<double> funcData);
        void GetResultFunctionHistory(string resultName, out IEnumerable<double> funcHistory);
        void GetResultInfo(string resultName, WBRepositoryInfoType type, out int info);
        void GetResultSetInfo(string resultName, out Melmedex.Common.Interop.DSObjectTypes.DSSetInformation setInfo);
        void DeleteRegion(uint refId, IRegionCatalog regionCatalog);
        void GetEvaluationErrors(out IEnumerable<WBRepositoryError> evaluationErrors);
        void ClearAndResetPost();


        /// <summary>
        /// The double? element type lets individual entries be null, unlike
        /// ExtractChartPointsFromRegionCatalog, whose coordinate sequences are plain doubles.
        /// </summary>
        bool ExtractChartDataFromRegionCatalog(string resultName, ScopingRefData[] scopingRefDatas, IRegionCatalog regionCatalog, out IEnumerable<double?> resultDataVec);
        bool ExtractChartDistanceFromRegionCatalog(ScopingRefData[] scopingRefDatas, IRegionCatalog regionCatalog, out IEnumerable<double?> distanceVec);
        void ExtractChartPointsFromRegionCatalog(ScopingRefData[] scopingRefDatas, IRegionCatalog regionCatalog, out IEnumerable<double> xVec, out IEnumerable<double> yVec, out IEnumerable<double> zVec);

        void GetLineEndNodes(uint lineRefId, IRegionCatalog regionCatalog, out LocationInfo startNodeInfo, out LocationInfo endNodeInfo);
        LinearizedParams GetLinearizedParameters(string stressResultName);
        /// <summary>
        /// The status comes back as an int, while the stress components arrive as six out sequences
        /// plus the two end-point offsets.
        /// </summary>
        int GetLinearizedResults(string stressResultName, int lineReferenceId, IRegionCatalog regionCatalog,
                                  out double startPointOffset, out double endPointOffset,
                                  out IEnumerable<double> distance, out IEnumerable<double> membrane, out IEnumerable<double> bending,
                                  out IEnumerable<double> membranePlusBending, out IEnumerable<double> peak, out IEnumerable<double> total);

        int GetResponsePsdResults(ResultDefinitionData resDef, PsdType psdResultType, bool bRelativeResults, out IEnumerable<double> frequencies, out IEnumerable <double> responsePsd,
                                    out double rmsValue, out double expFrequency);

        int GetShearMomentDiagramResult(ResultDefinitionData resDef, IRegionCatalog regionCatalog, out IEnumerable<double> distances, out IEnumerable<double> values);
        bool LoadPolyflowAdaptedMesh(IRegionCatalog regionCatalog, uint refRegionId, uint refGeomId, string geomName, string resultFileName, string geomFileName, string unitSystem);
        void ResetPolyflowMeshes(IRegionCatalog regionCatalog, string resultFileName, string geomFileName);
        /// <summary>
        /// BeginPostDuringSolve returns a bool and EndPostDuringSolve returns void; their names
        /// pair them, but the interface does not make the end call depend on the begin result.
        /// </summary>
        bool BeginPostDuringSolve();
        void EndPostDuringSolve();
    }
}
