// Stand-in for the host's display-geometry engine (the host can't be had here): a thin class over
// the native stand-in in stubs/native, which cuts the mesh of the catalog given to setRegionCatalog,
// makes iso-surface regions and topology shapes, and writes shapes to STL.
using System;
using System.Runtime.InteropServices;
using Melviren.ComponentSystem;

namespace Melviren.Interop.PostGraphics
{
  /// <summary>
  /// The host's display-geometry engine, one native engine object per instance.
  /// </summary>
  public class MelmedexPostTessellation
  {
    private const string Engine = "Melmedex.ASMPost.Controller.dll";
    private readonly IntPtr _engine;

    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl)]
    private static extern IntPtr PostTessellation_Create();

    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl)]
    private static extern void PostTessellation_Delete(IntPtr engine);

    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl)]
    private static extern void PostTessellation_SetRegionCatalog(IntPtr engine, IntPtr regionCatalog);

    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl)]
    private static extern void PostTessellation_SetActiveBodies(IntPtr engine, [MarshalAs(UnmanagedType.Interface)] IListCpp bodies);

    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl)]
    private static extern void PostTessellation_Reset(IntPtr engine, uint refId);

    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl)]
    private static extern AnalyticResultCode PostTessellation_Cut(IntPtr engine, uint refId, int shape,
      [MarshalAs(UnmanagedType.LPArray, SizeConst = 3)] double[] pnt1, [MarshalAs(UnmanagedType.LPArray, SizeConst = 3)] double[] pnt2,
      double radius, [MarshalAs(UnmanagedType.Interface)] IListCpp scopeBodies);

    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl)]
    private static extern AnalyticResultCode PostTessellation_CreateIsoSurfaceRegion(IntPtr engine, uint refId,
      [MarshalAs(UnmanagedType.LPStr)] string expr, SetOrTime setOrTime, int set, double time, IsoSurfaceMethod isoSurfaceMethod,
      int numIsoSurface, [MarshalAs(UnmanagedType.Interface)] IListCpp inputIsoValues, [MarshalAs(UnmanagedType.LPStr)] string fileName,
      [MarshalAs(UnmanagedType.Interface)] IListCpp isoScopeBodies, out IsoSurfaceOutData outData,
      [MarshalAs(UnmanagedType.Interface)] out IListCpp actualIsoValues);

    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl)]
    private static extern AnalyticResultCode PostTessellation_EvaluateShape(IntPtr engine, [MarshalAs(UnmanagedType.LPStr)] string resultName,
      uint refId, int set, double densityIsoValue, [MarshalAs(UnmanagedType.LPStr)] string fileName,
      [MarshalAs(UnmanagedType.Interface)] IListCpp scopeBodies, out ShapeOutData outData);

    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl)]
    private static extern AnalyticResultCode PostTessellation_SmoothShape(IntPtr engine, uint refId, uint startNodeId, uint startElementId);

    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl)]
    private static extern bool PostTessellation_ExportShapeToStl(IntPtr engine, [MarshalAs(UnmanagedType.LPStr)] string resultName,
      int set, double inputDensity, bool separateProtected, uint protectedBodyId, [MarshalAs(UnmanagedType.LPStr)] string fileName,
      [MarshalAs(UnmanagedType.Interface)] IListCpp scopeBodies, [MarshalAs(UnmanagedType.LPStr)] string stlFilePath,
      out int numberOfSolids, [Out, MarshalAs(UnmanagedType.LPArray, SizeConst = 2)] uint[] trianglesPerSolid);

    public MelmedexPostTessellation()
    {
      _engine = PostTessellation_Create();
    }

    ~MelmedexPostTessellation()
    {
      PostTessellation_Delete(_engine);
    }

    public void setRegionCatalog(IntPtr regionCatalog) => PostTessellation_SetRegionCatalog(_engine, regionCatalog);

    public void setActiveBodies(IListCpp bodies) => PostTessellation_SetActiveBodies(_engine, bodies);

    public void reset(uint refId) => PostTessellation_Reset(_engine, refId);

    public AnalyticResultCode cutMeshWithPoint(uint refId, double[] pnt) =>
      PostTessellation_Cut(_engine, refId, 0, pnt, pnt, 0, null);

    public AnalyticResultCode cutMeshWithLine(uint refId, double[] pnt1, double[] pnt2) =>
      PostTessellation_Cut(_engine, refId, 1, pnt1, pnt2, 0, null);

    public AnalyticResultCode cutMeshWithPlane(uint refId, double[] origin, double[] normal, IListCpp scopeBodies) =>
      PostTessellation_Cut(_engine, refId, 2, origin, normal, 0, scopeBodies);

    public AnalyticResultCode cutMeshWithCircle(uint refId, double[] pnt0, double[] vnn, double radius) =>
      PostTessellation_Cut(_engine, refId, 3, pnt0, vnn, radius, null);

    public AnalyticResultCode cutMeshWithSphere(uint refId, double[] pnt0, double radius, IListCpp scopeBodies) =>
      PostTessellation_Cut(_engine, refId, 4, pnt0, pnt0, radius, scopeBodies);

    public AnalyticResultCode cutMeshWithCylinder(uint refId, double[] pnt1, double[] pnt2, double radius, IListCpp scopeBodies) =>
      PostTessellation_Cut(_engine, refId, 5, pnt1, pnt2, radius, scopeBodies);

    public AnalyticResultCode createIsoSurfaceRegion(uint refId, string expr, SetOrTime setOrTime, int set, double time,
      IsoSurfaceMethod isoSurfaceMethod, int numIsoSurface, IListCpp inputIsoValues, string fileName, int unitSystem,
      IListCpp isoScopeBodies, out IsoSurfaceOutData pOutData, out IListCpp actualIsoValues) =>
      PostTessellation_CreateIsoSurfaceRegion(_engine, refId, expr, setOrTime, set, time, isoSurfaceMethod, numIsoSurface,
        inputIsoValues, fileName, isoScopeBodies, out pOutData, out actualIsoValues);

    public AnalyticResultCode evaluateShape(string resultName, uint refId, int set, double densityIsoValue, string fileName,
      int unitSystem, IListCpp scopeBodies, out ShapeOutData pOutData) =>
      PostTessellation_EvaluateShape(_engine, resultName, refId, set, densityIsoValue, fileName, scopeBodies, out pOutData);

    public AnalyticResultCode smoothShape(uint refId, uint startNodeId, uint startElementId, string filename) =>
      PostTessellation_SmoothShape(_engine, refId, startNodeId, startElementId);

    public bool exportShapeToStl(string resultName, int set, double inputDensity, bool separateProtected,
      ShapeProtectedParams protectedParams, string fileName, int unitSystem, IListCpp scopeBodies, string stlFilePath,
      out ShapeExportInfo[] shapeExportInfos, out uint nTriangles)
    {
      var triangles = new uint[2];
      bool written = PostTessellation_ExportShapeToStl(_engine, resultName, set, inputDensity, separateProtected,
        protectedParams.BodyId, fileName, scopeBodies, stlFilePath, out int solids, triangles);
      var names = new[] { "shape", "protected" };
      shapeExportInfos = new ShapeExportInfo[solids];
      nTriangles = 0;
      for (int i = 0; i < solids; i++)
      {
        shapeExportInfos[i] = new ShapeExportInfo { Name = names[i], NumberOfTriangles = triangles[i] };
        nTriangles += triangles[i];
      }
      return written;
    }
  }
}
