/*
 * Declares the public contract for building and cutting tessellated post-processing regions:
 * iso-surfaces, shapes evaluated at a density value, STL export of shapes, and mesh cuts by
 * points, lines, planes, circles, cylinders and spheres. Each region call is keyed by a uint refId
 * and reports an AnalyticResultCode, except STL export, which returns a bool and fills an array of
 * export infos. The region catalog and the active bodies are supplied through their own setters
 * rather than as arguments to each call.
 */
using System;
using System.Collections.Generic;
using Melviren.Interop.ASMPost;
using Melviren.Interop.PostGraphics;
using Melmedex.Common.Interop.WBPostMesh;
using Melmedex.DataInterfaces;

namespace Melmedex.ASMPost.Controller.Interop
{
    public interface IMelmedexPostTessellationWrapper
    {
        /// <summary>
        /// Iso values can be requested by count or supplied explicitly, and the values actually
        /// used are returned separately in actualIsoValues.
        /// </summary>
        AnalyticResultCode CreateIsoSurfaceRegion(uint refId, string expr, SetOrTime setOrTime, int set, double time, IsoSurfaceMethod isoSurfaceMethod, int numIsoSurface, IEnumerable<double> inputIsoValues, string fileName, int unitSystem, IEnumerable<ulong> isoScopeBodies, out IsoSurfaceOutData pOutData, out IEnumerable<double> actualIsoValues);
        AnalyticResultCode EvaluateShape(string resultName, uint refId, int set, double densityIsoValue, string fileName, int unitSystem, IEnumerable<ulong> scopeBodies, out ShapeOutData pOutData);
        AnalyticResultCode SmoothShape(uint refId, uint startNodeId, uint startElementId, string filename);
        bool ExportShapeToStl(string resultName, int set, double inputDensity, bool separateProtected, ShapeProtectedParams protectedParams, string fileName, int unitSystem, IEnumerable<ulong> scopeBodies, string stlFilePath, out ShapeExportInfo[] shapeExportInfos);

        /// <summary>
        /// Points and directions are passed as three-double tuples; only the plane, cylinder and
        /// sphere cuts also take scopeBodies to limit which bodies are cut.
        /// </summary>
        AnalyticResultCode CutMeshWithCircle(uint refId, Tuple<double, double, double> pnt0, Tuple<double, double, double> vnn, double radius);
        AnalyticResultCode CutMeshWithCylinder(uint refId, Tuple<double, double, double> pnt1, Tuple<double, double, double> pnt2, double radius, IEnumerable<ulong> scopeBodies);
        AnalyticResultCode CutMeshWithLine(uint refId, Tuple<double, double, double> pnt1, Tuple<double, double, double> pnt2);
        AnalyticResultCode CutMeshWithPlane(uint refId, Tuple<double, double, double> origin, Tuple<double, double, double> normal, IEnumerable<ulong> scopeBodies);
        AnalyticResultCode CutMeshWithPoint(uint refId, Tuple<double, double, double> pnt);
        AnalyticResultCode CutMeshWithSphere(uint refId, Tuple<double, double, double> pnt0, double radius, IEnumerable<ulong> scopeBodies);

        void Reset(uint refId);
        void SetActiveBodies(IEnumerable<ulong> bodies);
        void SetRegionCatalog(IRegionCatalog regionCatalog);
    }
}
