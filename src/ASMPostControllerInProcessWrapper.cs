/*
 * Forwards post-processing requests for solver result files to a native library loaded in the same
 * process, using P/Invoke with the cdecl calling convention. Each public method passes its
 * arguments to a matching native export, handing over the region catalog as the raw pointer in its
 * Component property. Whenever the native side returns a non-empty error text, the method raises
 * it as an InvalidOperationException. Vectors produced natively come back as IListCpp interfaces
 * and are wrapped in ListCpp<T> before being returned as IEnumerable<T>. The native library keeps
 * state between calls: GetCurrentResultFile, CloseResultFile and ClearAndResetPost take no file
 * path, and queries by result name rely on results that EvaluateResults produced earlier.
 */
using Melviren.ComponentSystem;
using Melviren.ComponentSystem.Interop;
using Melmedex.Common.Interop.DSObjectTypes;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Melmedex.Common.Interop.WBPostMesh;
using Melviren.Interop.ASMPost;
using Melviren.Interop.Graphics;
using Melmedex.Libraries.MathObjects;
using Melmedex.DataInterfaces;

namespace Melmedex.ASMPost.Controller.Interop
{
    /// <summary>
    /// Implements IASMPostController without any fields of its own, so every bit of state lives in
    /// the native library. For that reason, instances are interchangeable and all talk to the same
    /// native session. The declarations come first and the public wrappers follow, one wrapper per
    /// export.
    /// </summary>
    internal class ASMPostControllerInProcessWrapper : IASMPostController
    {
        /// <summary>
        /// Gives back the count directly instead of a success flag. BStr parameters are marshaled
        /// as COM BSTRs, so on the out error text the marshaler takes ownership of the string the
        /// native side allocated and converts it to a managed string.
        /// </summary>
        [DllImport("Melmedex.ASMPost.Controller.dll",
            CallingConvention = CallingConvention.Cdecl)]
        static extern int GetNumberOfResultSets_Interop(
                [MarshalAs(UnmanagedType.BStr)] string resultfilePath,
                [MarshalAs(UnmanagedType.BStr), Out] out string errorMessage);

        /// <summary>
        /// The region catalog crosses the boundary as an opaque IntPtr. Callers pass
        /// IRegionCatalog.Component, and the native code works on that catalog in place. A plain
        /// Boolean return uses the default 4-byte Win32 BOOL marshaling.
        /// </summary>
        [DllImport("Melmedex.ASMPost.Controller.dll",
            CallingConvention = CallingConvention.Cdecl)]
        static extern Boolean InitializePost_Interop(
                [MarshalAs(UnmanagedType.BStr)] string resultFilePath,
                IntPtr regionCatalog,
                Int32 meshUnitSystem,
                [MarshalAs(UnmanagedType.BStr), Out] out string errorMessage);

        /// <summary>
        /// The file path comes back as a BSTR return value rather than through an out parameter.
        /// The error text still travels separately.
        /// </summary>
        [DllImport("Melmedex.ASMPost.Controller.dll",
            CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.BStr)]
        static extern string GetCurrentResultFile_Interop(
                [MarshalAs(UnmanagedType.BStr), Out] out string errorMessage);

        /// <summary>
        /// The result name is marshaled with LPStr, which is an ANSI char pointer, unlike the BStr
        /// names most other exports take. The ScopingRefData array is pinned or copied as a pointer
        /// to its first element, so the count has to be passed explicitly next to it.
        /// </summary>
        [DllImport("Melmedex.ASMPost.Controller.dll",
            CallingConvention = CallingConvention.Cdecl)]
        static extern Boolean GetMinMaxLocations_Interop(
                [MarshalAs(UnmanagedType.LPStr)] string resultName,
                Int32 numScopingRefDatas,
                ScopingRefData[] scopingRefDatas,
                IntPtr regionCatalog,
                out LocationInfo minLocation,
                out LocationInfo maxLocation,
                [MarshalAs(UnmanagedType.BStr), Out] out string errorMessage);

        /// <summary>
        /// The deformation array is allocated by the caller with three slots. The Out attribute
        /// makes the native writes copy back into the managed array, and this is how
        /// GetLocationDeformation receives the x, y and z components.
        /// </summary>
        [DllImport("Melmedex.ASMPost.Controller.dll",
            CallingConvention = CallingConvention.Cdecl)]
        static extern Boolean GetLocationDeformation_Interop(
                [MarshalAs(UnmanagedType.LPStr)] string deformationName,
                LocationInfo location,
                IntPtr regionCatalog,
                [MarshalAs(UnmanagedType.LPArray, SizeConst = 3), Out] double[] deformation,
                [MarshalAs(UnmanagedType.BStr), Out] out string errorMessage);

        /// <summary>
        /// Reports whether the native reader accepts the file. A problem with the file may also
        /// appear in the error text.
        /// </summary>
        [DllImport("Melmedex.ASMPost.Controller.dll",
            CallingConvention = CallingConvention.Cdecl)]
        static extern Boolean CanOpenResultFile_Interop(
                [MarshalAs(UnmanagedType.BStr)] string resultFilePath,
                [MarshalAs(UnmanagedType.BStr), Out] out string errorMessage);

        /// <summary>
        /// The FileInfoType value selects which integer attribute of the file the native side
        /// writes to info.
        /// </summary>
        [DllImport("Melmedex.ASMPost.Controller.dll",
            CallingConvention = CallingConvention.Cdecl)]
        static extern Boolean GetResultFileInfo_Interop(
                [MarshalAs(UnmanagedType.BStr)] string resultfilePath,
                FileInfoType type,
                out Int32 info,
                [MarshalAs(UnmanagedType.BStr), Out] out string errorMessage);

        /// <summary>
        /// Produces four native vectors in parallel: step numbers, substep numbers, result set
        /// numbers and set points. The wrapper reads the first three as int and the last as double.
        /// </summary>
        [DllImport("Melmedex.ASMPost.Controller.dll",
            CallingConvention = CallingConvention.Cdecl)]
        static extern Boolean GetResultStepInfo_Interop(
                [MarshalAs(UnmanagedType.BStr)] string resultfilePath,
                [MarshalAs(UnmanagedType.Interface), Out] out IListCpp steps,
                [MarshalAs(UnmanagedType.Interface), Out] out IListCpp substeps,
                [MarshalAs(UnmanagedType.Interface), Out] out IListCpp resultSets,
                [MarshalAs(UnmanagedType.Interface), Out] out IListCpp pSetPoints,
                [MarshalAs(UnmanagedType.BStr), Out] out string errorMessage);

        /// <summary>
        /// The native side fills one string vector with the result types available on the given
        /// result set of the file.
        /// </summary>
        [DllImport("Melmedex.ASMPost.Controller.dll",
            CallingConvention = CallingConvention.Cdecl)]
        static extern Boolean GetResultTypesOnSet_Interop(
                [MarshalAs(UnmanagedType.BStr)] string resultfilePath,
                Int32 resultSet,
                [MarshalAs(UnmanagedType.Interface), Out] out IListCpp pResultTypes,
                [MarshalAs(UnmanagedType.BStr), Out] out string errorMessage);

        /// <summary>
        /// Takes no path, so it acts on whichever file the native session currently has open.
        /// </summary>
        [DllImport("Melmedex.ASMPost.Controller.dll",
            CallingConvention = CallingConvention.Cdecl)]
        static extern Boolean CloseResultFile_Interop(
                [MarshalAs(UnmanagedType.BStr), Out] out string errorMessage);

        /// <summary>
        /// Removes a named result. It gets the region catalog too, so any data the result stored
        /// there can be touched as part of the deletion.
        /// </summary>
        [DllImport("Melmedex.ASMPost.Controller.dll",
            CallingConvention = CallingConvention.Cdecl)]
        static extern Boolean DeleteResult_Interop(
                [MarshalAs(UnmanagedType.BStr)] string resultName,
                IntPtr regionCatalog,
                [MarshalAs(UnmanagedType.BStr), Out] out string errorMessage);

        /// <summary>
        /// isDefined goes through the default Boolean marshaling, which is a 4-byte BOOL,
        /// separately from the success flag that is returned.
        /// </summary>
        [DllImport("Melmedex.ASMPost.Controller.dll",
            CallingConvention = CallingConvention.Cdecl)]
        static extern Boolean IsResultDefined_Interop(
                [MarshalAs(UnmanagedType.BStr)] string resultName,
                [Out] out Boolean isDefined,
                [MarshalAs(UnmanagedType.BStr), Out] out string errorMessage);

        /// <summary>
        /// Evaluates a batch of result definitions against the file in one call. The struct array
        /// is passed with its count, and loadMinMaxHistory travels as a BOOL.
        /// </summary>
        [DllImport("Melmedex.ASMPost.Controller.dll",
            CallingConvention = CallingConvention.Cdecl)]
        static extern Boolean EvaluateResults_Interop(
                [MarshalAs(UnmanagedType.BStr)] string resultfilePath,
                Int32 numResDefs,
                ResultDefinitionData[] pResDefs,
                Boolean loadMinMaxHistory,
                IntPtr regionCatalog,
                [MarshalAs(UnmanagedType.BStr), Out] out string errorMessage);

        /// <summary>
        /// Reads the overall minimum and maximum of a result that was already evaluated, looked up
        /// by its name.
        /// </summary>
        [DllImport("Melmedex.ASMPost.Controller.dll",
            CallingConvention = CallingConvention.Cdecl)]
        static extern Boolean GetResultMinMax_Interop(
                [MarshalAs(UnmanagedType.BStr)] string resultName,
                out double minVal,
                out double maxVal,
                [MarshalAs(UnmanagedType.BStr), Out] out string errorMessage);

        /// <summary>
        /// Produces five native double vectors: time, minimum, maximum, minimum length and maximum
        /// length histories for a named result.
        /// </summary>
        [DllImport("Melmedex.ASMPost.Controller.dll",
            CallingConvention = CallingConvention.Cdecl)]
        static extern Boolean GetResultHistory_Interop(
                [MarshalAs(UnmanagedType.BStr)] string resultName,
                [MarshalAs(UnmanagedType.Interface), Out] out IListCpp pTimeHistory,
                [MarshalAs(UnmanagedType.Interface), Out] out IListCpp pMinHistory,
                [MarshalAs(UnmanagedType.Interface), Out] out IListCpp pMaxHistory,
                [MarshalAs(UnmanagedType.Interface), Out] out IListCpp pMinLengthHistory,
                [MarshalAs(UnmanagedType.Interface), Out] out IListCpp pMaxLengthHistory,
                [MarshalAs(UnmanagedType.BStr), Out] out string errorMessage);

        /// <summary>
        /// Returns the function values of a named result as a single double vector.
        /// </summary>
        [DllImport("Melmedex.ASMPost.Controller.dll",
            CallingConvention = CallingConvention.Cdecl)]
        static extern Boolean GetResultFunctionData_Interop(
                [MarshalAs(UnmanagedType.BStr)] string resultName,
                [MarshalAs(UnmanagedType.Interface), Out] out IListCpp funcData,
                [MarshalAs(UnmanagedType.BStr), Out] out string errorMessage);

        /// <summary>
        /// Returns the function history of a named result as a single double vector.
        /// </summary>
        [DllImport("Melmedex.ASMPost.Controller.dll",
            CallingConvention = CallingConvention.Cdecl)]
        static extern Boolean GetResultFunctionHistory_Interop(
                [MarshalAs(UnmanagedType.BStr)] string resultName,
                [MarshalAs(UnmanagedType.Interface), Out] out IListCpp pFuncHistory,
                [MarshalAs(UnmanagedType.BStr), Out] out string errorMessage);

        /// <summary>
        /// The WBRepositoryInfoType value picks which integer property of the named result is
        /// written to info.
        /// </summary>
        [DllImport("Melmedex.ASMPost.Controller.dll",
            CallingConvention = CallingConvention.Cdecl)]
        static extern Boolean GetResultInfo_Interop(
                [MarshalAs(UnmanagedType.BStr)] string resultName,
                WBRepositoryInfoType type,
                out Int32 info,
                [MarshalAs(UnmanagedType.BStr), Out] out string errorMessage);

        /// <summary>
        /// Fills a DSSetInformation struct by value through an out pointer. This needs the managed
        /// layout of the struct to match the native one.
        /// </summary>
        [DllImport("Melmedex.ASMPost.Controller.dll",
            CallingConvention = CallingConvention.Cdecl)]
        static extern Boolean GetResultSetInfo_Interop(
                [MarshalAs(UnmanagedType.BStr)] string resultName,
                out DSSetInformation info,
                [MarshalAs(UnmanagedType.BStr), Out] out string errorMessage);

        /// <summary>
        /// Removes the catalog region with the given reference id from the catalog passed in.
        /// </summary>
        [DllImport("Melmedex.ASMPost.Controller.dll",
            CallingConvention = CallingConvention.Cdecl)]
        static extern Boolean DeleteRegion_Interop(
                UInt32 refId,
                IntPtr regionCatalog,
                [MarshalAs(UnmanagedType.BStr), Out] out string errorMessage);

        /// <summary>
        /// Hands back the errors gathered during evaluation as a native vector of WBRepositoryError
        /// elements. The vector is separate from the error text of this call itself.
        /// </summary>
        [DllImport("Melmedex.ASMPost.Controller.dll",
            CallingConvention = CallingConvention.Cdecl)]
        static extern Boolean GetEvaluationErrors_Interop(
                [MarshalAs(UnmanagedType.Interface), Out] out IListCpp evaluationErrors,
                [MarshalAs(UnmanagedType.BStr), Out] out string errorMessage);

        /// <summary>
        /// Takes no arguments apart from the error text, so it resets the whole native
        /// post-processing session.
        /// </summary>
        [DllImport("Melmedex.ASMPost.Controller.dll",
               CallingConvention = CallingConvention.Cdecl)]
        static extern Boolean ClearAndResetPost_Interop(
                [MarshalAs(UnmanagedType.BStr), Out] out string errorMessage);


        /// <summary>
        /// Pairs a result name with a scoping array and the catalog, and produces one vector of
        /// chart values.
        /// </summary>
        [DllImport("Melmedex.ASMPost.Controller.dll",
            CallingConvention = CallingConvention.Cdecl)]
        static extern Boolean ExtractChartDataFromRegionCatalog_Interop(
                [MarshalAs(UnmanagedType.BStr)] string resultName,
                Int32 numScopingRefDatas,
                ScopingRefData[] scopingRefDatas,
                IntPtr regionCatalog,
                [MarshalAs(UnmanagedType.Interface), Out] out IListCpp funcData,
                [MarshalAs(UnmanagedType.BStr), Out] out string errorMessage);


        /// <summary>
        /// Like the export above, but with no result name. It produces a distance vector along the
        /// scoping.
        /// </summary>
        [DllImport("Melmedex.ASMPost.Controller.dll",
            CallingConvention = CallingConvention.Cdecl)]
        static extern Boolean ExtractChartDistanceFromRegionCatalog_Interop(
                Int32 numScopingRefDatas,
                ScopingRefData[] scopingRefDatas,
                IntPtr regionCatalog,
                [MarshalAs(UnmanagedType.Interface), Out] out IListCpp funcData,
                [MarshalAs(UnmanagedType.BStr), Out] out string errorMessage);


        /// <summary>
        /// Produces three parallel coordinate vectors for the points of the scoping.
        /// </summary>
        [DllImport("Melmedex.ASMPost.Controller.dll",
            CallingConvention = CallingConvention.Cdecl)]
        static extern Boolean ExtractChartPointsFromRegionCatalog_Interop(
                Int32 numScopingRefDatas,
                ScopingRefData[] scopingRefDatas,
                       IntPtr regionCatalog,
                [MarshalAs(UnmanagedType.Interface), Out] out IListCpp xData,
                [MarshalAs(UnmanagedType.Interface), Out] out IListCpp yData,
                [MarshalAs(UnmanagedType.Interface), Out] out IListCpp zData,
                [MarshalAs(UnmanagedType.BStr), Out] out string errorMessage);

        /// <summary>
        /// Given a line reference id, writes LocationInfo structs for the node at each end of the
        /// line.
        /// </summary>
        [DllImport("Melmedex.ASMPost.Controller.dll",
                     CallingConvention = CallingConvention.Cdecl)]
        static extern Boolean GetLineEndNodes_Interop(
                     uint lineRefId,
                     IntPtr regionCatalog,
                     out LocationInfo startNodeInfo,
                     out LocationInfo endNodeInfo,
                     [MarshalAs(UnmanagedType.BStr), Out] out string errorMessage);

        /// <summary>
        /// Returns a LinearizedParams struct by value. The stress result name uses LPStr here as
        /// well.
        /// </summary>
        [DllImport("Melmedex.ASMPost.Controller.dll",
                     CallingConvention = CallingConvention.Cdecl)]
        static extern LinearizedParams GetLinearizedParameters_Interop(
                     [MarshalAs(UnmanagedType.LPStr)] String stressResultName,
                     [MarshalAs(UnmanagedType.BStr), Out] out string errorMessage);


        /// <summary>
        /// Returns an Int32 status along with two offsets and six parallel double vectors. The line
        /// reference id is a signed int, unlike the uint ids used by the other line and region
        /// exports.
        /// </summary>
        [DllImport("Melmedex.ASMPost.Controller.dll",
            CallingConvention = CallingConvention.Cdecl)]
        static extern Int32 GetLinearizedResults_Interop(
            [MarshalAs(UnmanagedType.LPStr)] String stressResultName,
            int lineReferenceId,
            IntPtr regionCatalog,
            out Double startPointOffset,
            out Double endPointOffset,
            [MarshalAs(UnmanagedType.Interface), Out] out IListCpp distance,
            [MarshalAs(UnmanagedType.Interface), Out] out IListCpp membrane,
            [MarshalAs(UnmanagedType.Interface), Out] out IListCpp bending,
            [MarshalAs(UnmanagedType.Interface), Out] out IListCpp membranePlusBending,
            [MarshalAs(UnmanagedType.Interface), Out] out IListCpp peak,
            [MarshalAs(UnmanagedType.Interface), Out] out IListCpp total,
            [MarshalAs(UnmanagedType.BStr), Out] out string errorMessage);


        /// <summary>
        /// Takes a single ResultDefinitionData by value rather than an array. It returns an Int32
        /// status along with frequency and response vectors and two scalar values.
        /// </summary>
        [DllImport("Melmedex.ASMPost.Controller.dll",
           CallingConvention = CallingConvention.Cdecl)]
        static extern Int32 GetResponsePsdResults_Interop(
                     ResultDefinitionData resDef,
                     PsdType psdResultType,
                     Boolean bRelativeResults,
                     [MarshalAs(UnmanagedType.Interface), Out] out IListCpp frequencies,
                     [MarshalAs(UnmanagedType.Interface), Out] out IListCpp responsePsd,
                     out double rmsValue, out double expFrequency,
                     [MarshalAs(UnmanagedType.BStr), Out] out string errorMessage);

        /// <summary>
        /// Returns an Int32 status along with parallel distance and value vectors for one result
        /// definition, read against the catalog.
        /// </summary>
        [DllImport("Melmedex.ASMPost.Controller.dll",
           CallingConvention = CallingConvention.Cdecl)]
        static extern Int32 GetShearMomentDiagramResult_Interop(
                     ResultDefinitionData resDef,
                     IntPtr regionCatalog,
                     [MarshalAs(UnmanagedType.Interface), Out] out IListCpp distance,
                     [MarshalAs(UnmanagedType.Interface), Out] out IListCpp values,
                     [MarshalAs(UnmanagedType.BStr), Out] out string errorMessage);

        /// <summary>
        /// Loads a mesh into the catalog from the given result and geometry files, tying it to the
        /// given region and geometry reference ids. All four strings are BSTRs.
        /// </summary>
        [DllImport("Melmedex.ASMPost.Controller.dll",
           CallingConvention = CallingConvention.Cdecl)]
        static extern Boolean LoadPolyflowAdaptedMesh_Interop(
                        IntPtr regionCatalog,
                        uint refRegionId, uint refGeomId,
                        [MarshalAs(UnmanagedType.BStr)] string geomName,
                        [MarshalAs(UnmanagedType.BStr)] string resultFileName,
                        [MarshalAs(UnmanagedType.BStr)] string geomFileName,
                        [MarshalAs(UnmanagedType.BStr)] string unitSystem,
                        [MarshalAs(UnmanagedType.BStr), Out] out string errorMessage);

        /// <summary>
        /// Has a void return, so the error text is the only sign of failure.
        /// </summary>
        [DllImport("Melmedex.ASMPost.Controller.dll",
           CallingConvention = CallingConvention.Cdecl)]
        static extern void ResetPolyflowMeshes_Interop(
                        IntPtr regionCatalog,
                        [MarshalAs(UnmanagedType.BStr)] string resultFileName,
                        [MarshalAs(UnmanagedType.BStr)] string geomFileName,
                        [MarshalAs(UnmanagedType.BStr), Out] out string errorMessage);

        /// <summary>
        /// One of the two exports that take no error parameter at all. The Boolean returned is the
        /// only outcome.
        /// </summary>
        [DllImport("Melmedex.ASMPost.Controller.dll",
         CallingConvention = CallingConvention.Cdecl)]
        static extern Boolean BeginPostDuringSolve_Interop();

        /// <summary>
        /// Takes no parameters and returns nothing, so no failure can be reported back to managed
        /// code.
        /// </summary>
        [DllImport("Melmedex.ASMPost.Controller.dll",
          CallingConvention = CallingConvention.Cdecl)]
        static extern void EndPostDuringSolve_Interop();

        /// <summary>
        /// The error text is checked whatever the returned flag is. A non-empty message therefore
        /// throws even when the native side also returned true.
        /// </summary>
        public bool CanOpenResultFile(string resultFilePath)
        {
            string errorMessage = String.Empty;
            // A false result with an empty message is not an error: it is returned as the answer.
            bool isValidResultFile = CanOpenResultFile_Interop(resultFilePath, out errorMessage);
            if (!String.IsNullOrEmpty(errorMessage))
                throw new InvalidOperationException(errorMessage);
            return isValidResultFile;
        }

        /// <summary>
        /// Unlike most wrappers here, this one throws only when the native call returns false and
        /// also supplies a message. A message that comes with a true result is ignored, and a false
        /// result with no message leaves info as written natively and returns normally.
        /// </summary>
        public void GetResultFileInfo(string resultfilePath, FileInfoType type, out int info)
        {
            string errorMessage;
            if (!GetResultFileInfo_Interop(resultfilePath, type, out info, out errorMessage)
                && !string.IsNullOrEmpty(errorMessage))
                throw new InvalidOperationException(errorMessage);
        }

        /// <summary>
        /// The count is returned only after the error text has been checked, so callers never see a
        /// count from a call that reported an error.
        /// </summary>
        public int GetNumberOfResultSets(String resultFileName)
        {
            string errorMessage = String.Empty;
            int num = GetNumberOfResultSets_Interop(resultFileName, out errorMessage);
            if (!String.IsNullOrEmpty(errorMessage))
                throw new InvalidOperationException(errorMessage);
            return num;
        }

        /// <summary>
        /// The native Boolean result is discarded. Failure is detected only through the error text,
        /// and if that text is set the outputs are never assigned because of the throw.
        /// </summary>
        public void GetResultStepInfo
           (string resultfilePath,
           out IEnumerable<int> steps,
           out IEnumerable<int> substeps,
           out IEnumerable<int> resultSets,
           out IEnumerable<double> resultSetPoints)
        {
            String errorMessage = String.Empty;

            IListCpp vec_step;
            IListCpp vec_substep;
            IListCpp vec_resultSet;
            IListCpp vec_setPoint;

            GetResultStepInfo_Interop(resultfilePath, out vec_step, out vec_substep, out vec_resultSet, out vec_setPoint, out errorMessage);
            if (!String.IsNullOrEmpty(errorMessage))
                throw new InvalidOperationException(errorMessage);

            // Each native vector is wrapped in the order the export fills them, and the element
            // type has to match what the native vector holds. Here that is int for the three
            // numbering vectors and double for the set points.
            steps = new ListCpp<int>(vec_step);
            substeps = new ListCpp<int>(vec_substep);
            resultSets = new ListCpp<int>(vec_resultSet);
            resultSetPoints = new ListCpp<double>(vec_setPoint);
        }

        /// <summary>
        /// Follows the same pattern as GetResultStepInfo: the error text is checked first, then the
        /// single native vector is wrapped as strings.
        /// </summary>
        public void GetResultTypesOnSet(string resultfilePath, int resultSet,
                                        out IEnumerable<string> resultTypes)
        {
            String errorMessage = String.Empty;
            IListCpp vec_resultType;

            GetResultTypesOnSet_Interop(resultfilePath, resultSet,
                                        out vec_resultType, out errorMessage);
            if (!String.IsNullOrEmpty(errorMessage))
                throw new InvalidOperationException(errorMessage);

            resultTypes = new ListCpp<string>(vec_resultType);
        }

        /// <summary>
        /// Reading regionCatalog.Component happens before the native call, so a null catalog throws
        /// NullReferenceException and nothing reaches native code. meshUnitSystem is passed through
        /// as an unchecked integer.
        /// </summary>
        public void InitializePost(string resultFilePath, IRegionCatalog regionCatalog, int meshUnitSystem)
        {
            string errorMessage = String.Empty;
            InitializePost_Interop(resultFilePath, regionCatalog.Component, meshUnitSystem, out errorMessage);
            if (!String.IsNullOrEmpty(errorMessage))
                throw new InvalidOperationException(errorMessage);
        }

        /// <summary>
        /// The native returned string is handed back unchanged once the error text is confirmed
        /// empty.
        /// </summary>
        public string GetCurrentResultFile()
        {
            string errorMessage = String.Empty;
            string result = GetCurrentResultFile_Interop(out errorMessage);
            if (!String.IsNullOrEmpty(errorMessage))
                throw new InvalidOperationException(errorMessage);
            return result;
        }

        /// <summary>
        /// The native flag is not inspected, so closing counts as successful whenever no message
        /// comes back.
        /// </summary>
        public void CloseResultFile()
        {
            string errorMessage = String.Empty;
            CloseResultFile_Interop(out errorMessage);
            if (!String.IsNullOrEmpty(errorMessage))
                throw new InvalidOperationException(errorMessage);
        }

        /// <summary>
        /// Follows the same catalog pattern as InitializePost: the Component pointer is read first,
        /// and only the error text decides whether to throw.
        /// </summary>
        public void DeleteResult(string resultName, IRegionCatalog regionCatalog)
        {
            string errorMessage = String.Empty;
            DeleteResult_Interop(resultName, regionCatalog.Component, out errorMessage);
            if (!String.IsNullOrEmpty(errorMessage))
                throw new InvalidOperationException(errorMessage);
        }

        /// <summary>
        /// isDefined is assigned by the native call even when it fails. On failure with a message,
        /// the throw keeps the caller from ever seeing that value.
        /// </summary>
        public void IsResultDefined(string resultName, out bool isDefined)
        {
            string errorMessage = String.Empty;
            IsResultDefined_Interop(resultName, out isDefined, out errorMessage);
            if (!String.IsNullOrEmpty(errorMessage))
                throw new InvalidOperationException(errorMessage);
        }

        /// <summary>
        /// resDefs.Length supplies the count, so the array must not be null. An empty array sends a
        /// count of zero together with an empty array.
        /// </summary>
        public void EvaluateResults(string resultfilePath, ResultDefinitionData[] resDefs, bool loadMinMaxHistory, IRegionCatalog regionCatalog)
        {
            String errorMessage = String.Empty;
            EvaluateResults_Interop(resultfilePath, resDefs.Length, resDefs, loadMinMaxHistory, regionCatalog.Component, out errorMessage);
            if (!String.IsNullOrEmpty(errorMessage))
                throw new InvalidOperationException(errorMessage);
        }

        /// <summary>
        /// minVal and maxVal come straight from native code. The only guard is the error text check
        /// that follows.
        /// </summary>
        public void GetResultMinMax(string resultName, out double minVal, out double maxVal)
        {
            String errorMessage = String.Empty;
            GetResultMinMax_Interop(resultName, out minVal, out maxVal, out errorMessage);
            if (!String.IsNullOrEmpty(errorMessage))
                throw new InvalidOperationException(errorMessage);
        }

        /// <summary>
        /// The returned flag is passed back to the caller, so false with no message means no
        /// locations were found rather than an error. Both LocationInfo outputs are assigned either
        /// way.
        /// </summary>
        public bool GetMinMaxLocations(string resultName, ScopingRefData[] scopingRefDatas, IRegionCatalog regionCatalog,
           out LocationInfo minLocation, out LocationInfo maxLocation)
        {
            String errorMessage = String.Empty;
            bool result = GetMinMaxLocations_Interop(
              resultName, scopingRefDatas.Length, scopingRefDatas, regionCatalog.Component,
              out minLocation, out maxLocation, out errorMessage);
            if (!String.IsNullOrEmpty(errorMessage))
                throw new InvalidOperationException(errorMessage);
            return result;
        }

        /// <summary>
        /// Of all the wrappers here, only this one and GetLineEndNodes branch on the native flag
        /// before looking at the message. A message is raised only on the false path, and success
        /// fills a Vector3D.
        /// </summary>
        public bool GetLocationDeformation(string deformationName, LocationInfo location, IRegionCatalog regionCatalog, out Vector3D deformation)
        {
            // Sets the out parameter up front so the false return path compiles and gives callers
            // a default vector.
            deformation = default(Vector3D);
            String errorMessage = String.Empty;

            // Three slots, matching the SizeConst of 3 declared on the native parameter.
            double[] loc = new double[3];
            if (!GetLocationDeformation_Interop(deformationName, location, regionCatalog.Component, loc, out errorMessage))
            {
                if (!String.IsNullOrEmpty(errorMessage))
                    throw new InvalidOperationException(errorMessage);
                return false;
            }
            // Builds the vector from the filled array, which holds x, y and z in that order as
            // written by native code.
            deformation = new Vector3D(loc);
            return true;
        }

        /// <summary>
        /// The five outputs line up index by index with the time history. For example,
        /// minHistory[i] is the minimum at timeHistory[i], as far as the native vectors keep that
        /// pairing.
        /// </summary>
        public void GetResultHistory(string resultName,
           out IEnumerable<double> timeHistory,
           out IEnumerable<double> minHistory, out IEnumerable<double> maxHistory,
           out IEnumerable<double> minLengthHistory, out IEnumerable<double> maxLengthHistory)
        {
            IListCpp time;
            IListCpp min;
            IListCpp max;
            IListCpp minLength;
            IListCpp maxLength;
            String errorMessage = String.Empty;
            // The Boolean result is discarded, so only the error text can stop the wrapping below.
            GetResultHistory_Interop(resultName, out time, out min, out max,
                      out minLength, out maxLength, out errorMessage);
            if (!String.IsNullOrEmpty(errorMessage))
                throw new InvalidOperationException(errorMessage);

            timeHistory = new ListCpp<double>(time);
            minHistory = new ListCpp<double>(min);
            maxHistory = new ListCpp<double>(max);
            minLengthHistory = new ListCpp<double>(minLength);
            maxLengthHistory = new ListCpp<double>(maxLength);
        }

        /// <summary>
        /// Wraps one double vector once the error text is confirmed empty.
        /// </summary>
        public void GetResultFunctionData(string resultName, out IEnumerable<double> funcData)
        {
            IListCpp VectorFunctionData;
            String errorMessage = String.Empty;
            GetResultFunctionData_Interop(resultName, out VectorFunctionData, out errorMessage);
            if (!String.IsNullOrEmpty(errorMessage))
                throw new InvalidOperationException(errorMessage);

            funcData = new ListCpp<double>(VectorFunctionData);
        }

        /// <summary>
        /// Same shape as GetResultFunctionData, reading the history export instead.
        /// </summary>
        public void GetResultFunctionHistory(string resultName, out IEnumerable<double> funcHistory)
        {
            IListCpp VectorFunctionHistory;
            String errorMessage = String.Empty;
            GetResultFunctionHistory_Interop(resultName, out VectorFunctionHistory, out errorMessage);
            if (!String.IsNullOrEmpty(errorMessage))
                throw new InvalidOperationException(errorMessage);

            funcHistory = new ListCpp<double>(VectorFunctionHistory);
        }

        /// <summary>
        /// info is filled by native code. Only the error text decides whether the call counts as a
        /// failure.
        /// </summary>
        public void GetResultInfo(string resultName, WBRepositoryInfoType type, out int info)
        {
            String errorMessage = String.Empty;
            GetResultInfo_Interop(resultName, type, out info, out errorMessage);
            if (!String.IsNullOrEmpty(errorMessage))
                throw new InvalidOperationException(errorMessage);
        }

        /// <summary>
        /// The DSSetInformation struct is copied out by value and returned through the out
        /// parameter.
        /// </summary>
        public void GetResultSetInfo(string resultName, out DSSetInformation setInfo)
        {
            string errorMessage = String.Empty;
            GetResultSetInfo_Interop(resultName, out setInfo, out errorMessage);
            if (!String.IsNullOrEmpty(errorMessage))
                throw new InvalidOperationException(errorMessage);
        }

        /// <summary>
        /// refId is passed unchanged as a uint. The native flag is ignored, and only a message
        /// throws.
        /// </summary>
        public void DeleteRegion(uint refId, IRegionCatalog regionCatalog)
        {
            String errorMessage = String.Empty;
            DeleteRegion_Interop(refId, regionCatalog.Component, out errorMessage);
            if (!String.IsNullOrEmpty(errorMessage))
                throw new InvalidOperationException(errorMessage);
        }

        /// <summary>
        /// There are two distinct error channels here. A message in errorMessage means the query
        /// itself failed and throws, while the list returned describes errors recorded during
        /// evaluation and is handed back as data.
        /// </summary>
        public void GetEvaluationErrors(out IEnumerable<WBRepositoryError> evaluationErrors)
        {
            string errorMessage = String.Empty;

            IListCpp listCpp;
            GetEvaluationErrors_Interop(out listCpp, out errorMessage);
            if (!String.IsNullOrEmpty(errorMessage))
                throw new InvalidOperationException(errorMessage);

            evaluationErrors = new ListCpp<WBRepositoryError>(listCpp);
        }

        /// <summary>
        /// Resets native state. Any results evaluated earlier or file opened earlier have to be set
        /// up again afterwards.
        /// </summary>
        public void ClearAndResetPost()
        {
            String errorMessage = String.Empty;
            ClearAndResetPost_Interop(out errorMessage);
            if (!String.IsNullOrEmpty(errorMessage))
                throw new InvalidOperationException(errorMessage);
        }

        /// <summary>
        /// Returns true whenever it returns at all, since failure is reported only by throwing. The
        /// elements are wrapped as nullable doubles, so individual chart values can come back
        /// without a value.
        /// </summary>
        public bool ExtractChartDataFromRegionCatalog(string resultName, ScopingRefData[] scopingRefDatas, IRegionCatalog regionCatalog,
           out IEnumerable<Nullable<double>> resultDataVec)
        {
            IListCpp vecCpp;
            string errorMessage = String.Empty;
            ExtractChartDataFromRegionCatalog_Interop(
              resultName, scopingRefDatas.Length, scopingRefDatas, regionCatalog.Component,
              out vecCpp, out errorMessage);
            if (!String.IsNullOrEmpty(errorMessage))
                throw new InvalidOperationException(errorMessage);

            // The element type double? has to match what ListCpp can read out of this native
            // vector.
            resultDataVec = new ListCpp<double?>(vecCpp);
            return true;
        }

        /// <summary>
        /// Same pattern as ExtractChartDataFromRegionCatalog, without a result name. It always
        /// returns true unless it throws.
        /// </summary>
        public bool ExtractChartDistanceFromRegionCatalog(ScopingRefData[] scopingRefDatas, IRegionCatalog regionCatalog, out IEnumerable<Nullable<double>> distanceVec)
        {
            IListCpp vecCpp;
            string errorMessage = String.Empty;
            ExtractChartDistanceFromRegionCatalog_Interop(
              scopingRefDatas.Length, scopingRefDatas, regionCatalog.Component,
              out vecCpp, out errorMessage);
            if (!String.IsNullOrEmpty(errorMessage))
                throw new InvalidOperationException(errorMessage);

            distanceVec = new ListCpp<double?>(vecCpp);
            return true;
        }

        /// <summary>
        /// The three coordinate vectors are parallel. A point i is made up of xVec[i], yVec[i] and
        /// zVec[i].
        /// </summary>
        public void ExtractChartPointsFromRegionCatalog(ScopingRefData[] scopingRefDatas, IRegionCatalog regionCatalog,
           out IEnumerable<double> xVec, out IEnumerable<double> yVec, out IEnumerable<double> zVec)
        {
            string errorMessage = String.Empty;

            IListCpp xVecCpp;
            IListCpp yVecCpp;
            IListCpp zVecCpp;

            // The count comes from scopingRefDatas.Length, so a null array throws before the
            // native call.
            ExtractChartPointsFromRegionCatalog_Interop(scopingRefDatas.Length, scopingRefDatas,
               regionCatalog.Component, out xVecCpp, out yVecCpp, out zVecCpp, out errorMessage);

            if (!String.IsNullOrEmpty(errorMessage))
                throw new InvalidOperationException(errorMessage);

            xVec = new ListCpp<double>(xVecCpp);
            yVec = new ListCpp<double>(yVecCpp);
            zVec = new ListCpp<double>(zVecCpp);
        }

        /// <summary>
        /// Throws only when the native call returns false and also gives a message. Otherwise both
        /// LocationInfo outputs hold whatever native code wrote, even after a silent false.
        /// </summary>
        public void GetLineEndNodes(UInt32 lineRefId, IRegionCatalog regionCatalog, out LocationInfo startNodeInfo, out LocationInfo endNodeInfo)
        {
            string errorMessage = String.Empty;

            if (!GetLineEndNodes_Interop(lineRefId, regionCatalog.Component, out startNodeInfo, out endNodeInfo, out errorMessage))
                if (!String.IsNullOrEmpty(errorMessage))
                    throw new InvalidOperationException(errorMessage);
        }

        /// <summary>
        /// Returns the struct as it came back from native code, after the error check.
        /// </summary>
        public LinearizedParams GetLinearizedParameters(String stressResultName)
        {
            String errorMessage = String.Empty;

            LinearizedParams linearizedParams = GetLinearizedParameters_Interop(stressResultName, out errorMessage);

            if (!String.IsNullOrEmpty(errorMessage))
                throw new InvalidOperationException(errorMessage);

            return linearizedParams;
        }

        /// <summary>
        /// The Int32 status from native code is returned as is, for the caller to interpret. The
        /// six vectors are parallel with distance, so total[i] is the value at distance[i].
        /// </summary>
        public int GetLinearizedResults(String stressResultName, int lineReferenceId, IRegionCatalog regionCatalog,
                                        out double startPointOffset, out double endPointOffset,
                                        out IEnumerable<double> distance,
                                        out IEnumerable<double> membrane,
                                        out IEnumerable<double> bending,
                                        out IEnumerable<double> membranePlusBending,
                                        out IEnumerable<double> peak,
                                        out IEnumerable<double> total)
        {
            String errorMessage = String.Empty;

            IListCpp distance_cpp;
            IListCpp membrane_cpp;
            IListCpp bending_cpp;
            IListCpp membranePlusBending_cpp;
            IListCpp peak_cpp;
            IListCpp total_cpp;

            // All eight out values are written by this single native call. They are wrapped only
            // after the error text is confirmed empty.
            int ans = GetLinearizedResults_Interop(stressResultName, lineReferenceId, regionCatalog.Component,
                                   out startPointOffset, out endPointOffset,
                                   out distance_cpp, out membrane_cpp, out bending_cpp,
                                   out membranePlusBending_cpp, out peak_cpp, out total_cpp, out errorMessage);

            if (!String.IsNullOrEmpty(errorMessage))
                throw new InvalidOperationException(errorMessage);

            distance = new ListCpp<double>(distance_cpp);
            membrane = new ListCpp<double>(membrane_cpp);
            bending = new ListCpp<double>(bending_cpp);
            membranePlusBending = new ListCpp<double>(membranePlusBending_cpp);
            peak = new ListCpp<double>(peak_cpp);
            total = new ListCpp<double>(total_cpp);

            return ans;
        }

        /// <summary>
        /// resDef is copied by value into the native call. The status, both scalars and the two
        /// parallel vectors, with frequencies[i] paired with responsePsd[i], are returned as
        /// produced.
        /// </summary>
        public int GetResponsePsdResults(ResultDefinitionData resDef,
                                  PsdType psdResultType, bool bRelativeResults,
                                  out IEnumerable<double> frequencies,
                                  out IEnumerable<double> responsePsd,
                                  out double rmsValue, out double expFrequency)
        {
            string errorMessage = String.Empty;

            IListCpp freqVec;
            IListCpp respPsdVec;

            int ans = GetResponsePsdResults_Interop(resDef, psdResultType, bRelativeResults,
                                           out freqVec, out respPsdVec, out rmsValue, out expFrequency, out errorMessage);

            if (!String.IsNullOrEmpty(errorMessage))
                throw new InvalidOperationException(errorMessage);

            frequencies = new ListCpp<double>(freqVec);
            responsePsd = new ListCpp<double>(respPsdVec);

            return ans;
        }

        /// <summary>
        /// Returns the native status along with parallel vectors, where values[i] is the diagram
        /// value at distances[i] along the scoping.
        /// </summary>
        public int GetShearMomentDiagramResult(ResultDefinitionData resDef, IRegionCatalog regionCatalog,
                                        out IEnumerable<double> distances, out IEnumerable<double> values)
        {
            string errorMessage = String.Empty;

            IListCpp distVec;
            IListCpp valVec;

            int ans = GetShearMomentDiagramResult_Interop(resDef, regionCatalog.Component,
                                                   out distVec, out valVec, out errorMessage);

            if (!String.IsNullOrEmpty(errorMessage))
                throw new InvalidOperationException(errorMessage);

            distances = new ListCpp<double>(distVec);
            values = new ListCpp<double>(valVec);
            return ans;
        }

        /// <summary>
        /// Returns the native flag unchanged after the error check, so false with no message is a
        /// normal outcome. The strings are passed to native code unchecked.
        /// </summary>
        public bool LoadPolyflowAdaptedMesh(IRegionCatalog regionCatalog,
                                    uint refRegionId, uint refGeomId,
                                    string geomName,
                                    string resultFileName,
                                    string geomFileName,
                                    string unitSystem)
        {
            String errorMessage = String.Empty;
            bool ans = LoadPolyflowAdaptedMesh_Interop(regionCatalog.Component, refRegionId, refGeomId,
                         geomName,
                         resultFileName,
                         geomFileName,
                         unitSystem,
                         out errorMessage);

            if (!String.IsNullOrEmpty(errorMessage))
                throw new InvalidOperationException(errorMessage);

            return ans;
        }

        /// <summary>
        /// The native export returns nothing, so a non-empty error text is the only way a failure
        /// shows up here.
        /// </summary>
        public void ResetPolyflowMeshes(IRegionCatalog regionCatalog,
                                        string resultFileName,
                                        string geomFileName)
        {
            String errorMessage = String.Empty;
            ResetPolyflowMeshes_Interop(regionCatalog.Component,
                                        resultFileName,
                                        geomFileName,
                                        out errorMessage);

            if (!String.IsNullOrEmpty(errorMessage))
                throw new InvalidOperationException(errorMessage);
        }

        /// <summary>
        /// No error text is available, so this never throws on a native failure. The caller has to
        /// act on the returned flag.
        /// </summary>
        public bool BeginPostDuringSolve()
        {
            return BeginPostDuringSolve_Interop();
        }

        /// <summary>
        /// Nothing is returned and no error is checked. The call always appears to succeed from
        /// managed code.
        /// </summary>
        public void EndPostDuringSolve()
        {
            EndPostDuringSolve_Interop();
        }
    }
}
