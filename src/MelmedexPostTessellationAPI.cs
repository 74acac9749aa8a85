using System;
using System.Collections.Generic;
using System.Linq;
using Melviren.Interop.PostGraphics;
using Melviren.Interop.ASMPost;
using Melmedex.ASMPost.Controller.Interop.Utility;
using Melmedex.DataInterfaces;

namespace Melmedex.ASMPost.Controller.Interop
{
  /// <summary>
  /// Managed facade over the native tessellation engine. Every call goes through the wrapper's
  /// Instance, so callers never build the native object themselves.
  /// </summary>
  public class MelmedexPostTessellationAPI
  {
    /// <summary>
    /// Create isosurface for the referenced data
    /// </summary>
    /// <param name="refId">  Reference ID.</param>
    /// <param name="expr">User Expression.</param>
    /// <param name="setOrTime"> Set or Time </param>
    /// <param name="set"> Set</param>
    /// <param name="time">Time </param>
    /// <param name="isoSurfaceMethod"> Isosurface method used </param>
    /// <param name="numIsoSurface">Number of User Iso-Surfaces</param>
    /// <param name="inputIsoValues">User Iso-Surface value</param>
    /// <param name="fileName">Uniform Compound file name</param>
    /// <param name="pOutData">output structure of number of trees and handles</param>
    /// <param name="actualIsoValues">actual iso values used</param>
    public AnalyticResultCode CreateIsoSurfaceRegion(uint refId, string expr, SetOrTime setOrTime, int set, double time, IsoSurfaceMethod isoSurfaceMethod, int numIsoSurface, IEnumerable<double> inputIsoValues, string fileName, int unitSystem, IEnumerable<ulong> isoScopeBodies, out IsoSurfaceOutData pOutData, out IEnumerable<double> actualIsoValues)
    {
      // The numIsoSurface and inputIsoValues arguments are passed through unchanged. Any agreement
      // between them is left to the native side, and actualIsoValues reports the values it
      // actually used.
      return Wrapper.Instance.CreateIsoSurfaceRegion(refId, expr, setOrTime, set, time, isoSurfaceMethod, numIsoSurface, inputIsoValues, fileName, unitSystem, isoScopeBodies, out pOutData, out actualIsoValues);
    }

    /// <summary>
    /// Evaluate a shape.
    /// </summary>
    /// <param name="resultName"> Variable </param>
    /// <param name="refId"> The ref id </param>
    /// <param name="set"> Set </param>
    /// <param name="densityIsoValue"> Density Iso Value </param>
    /// <param name="fileName"> The UniformCompoundFileName </param>
    /// <param name="pOutData"> output structure of number of trees and handles </param>
    public AnalyticResultCode EvaluateShape(string resultName, uint refId, int set, double densityIsoValue, string fileName, int unitSystem, IEnumerable<ulong> scopeBodies, out ShapeOutData pOutData)
    {
      // The out structure comes straight from the native engine. This method adds no validation
      // and no unit conversion.
      return Wrapper.Instance.EvaluateShape(resultName, refId, set, densityIsoValue, fileName, unitSystem, scopeBodies, out pOutData);
    }

    /// <summary>
    /// Smooth a shape.
    /// </summary>
    public AnalyticResultCode SmoothShape(uint refId, uint startNodeId, uint startElementId, string fileName)
    {
      // The start node and element ids are handed to the native smoother as they are. This layer
      // does no range checking on them.
      return Wrapper.Instance.SmoothShape(refId, startNodeId, startElementId, fileName);
    }

    /// <summary>
    /// Export shape to an STL file.
    /// </summary>
    /// <param name="resultName"> Variable </param>
    /// <param name="set"> Set </param>
    /// <param name="inputDensity"> Reference density </param>
    /// <param name="scopeBodies"> List of body ids in the reference scope of the shape </param>
    /// <param name="stlFilePath"> The STL file path </param>
    public bool ExportShapeToStl(
      string resultName,
      int set,
      double inputDensity,
      bool separateProtected,
      ShapeProtectedParams protectedParams,
      string fileName,
      int unitSystem,
      IEnumerable<ulong> scopeBodies,
      string stlFilePath,
      out ShapeExportInfo[] shapeExportInfos)
    {
      // Returns only the native success flag. The triangle count that the native call also reports
      // is dropped by the in-process wrapper.
      return Wrapper.Instance.ExportShapeToStl(resultName, set, inputDensity, separateProtected, protectedParams, fileName, unitSystem, scopeBodies, stlFilePath, out shapeExportInfos);
    }

    /// <summary>
    /// Cut geometry region with a specific circle definition.
    /// </summary>
    /// <param name="refId"> The reference ID </param>
    /// <param name="pnt0"> Circle center </param>
    /// <param name="vnn"> Normal vector (normalized) </param>
    /// <param name="radius"> Radius </param>
    public AnalyticResultCode CutMeshWithCircle(uint refId, Tuple<double, double, double> pnt0, Tuple<double, double, double> vnn, double radius)
    {
      // Points and vectors are passed as three-element tuples and flattened to arrays in the
      // in-process wrapper. A null tuple fails there before the native call.
      return Wrapper.Instance.CutMeshWithCircle(refId, pnt0, vnn, radius);
    }

    /// <summary>
    /// Cut geometry region with cylinder.
    /// </summary>
    /// <param name="refId"> The reference ID </param>
    /// <param name="pnt1"> Start point</param>
    /// <param name="pnt2"> End point </param>
    /// <param name="radius"> Radius </param>
    /// <param name="scopeBodies"> List of body IDs </param>
    public AnalyticResultCode CutMeshWithCylinder(uint refId, Tuple<double, double, double> pnt1, Tuple<double, double, double> pnt2, double radius, IEnumerable<ulong> scopeBodies)
    {
      // The scope bodies are converted to a native list in the wrapper; a null sequence reaches
      // the cut as a null list.
      return Wrapper.Instance.CutMeshWithCylinder(refId, pnt1, pnt2, radius, scopeBodies);
    }

    /// <summary>
    /// Cut geometry region with a specific line definition.
    /// </summary>
    /// <param name="refId"> The reference ID </param>
    /// <param name="pnt1"> Start point</param>
    /// <param name="pnt2"> End point </param>
    public AnalyticResultCode CutMeshWithLine(uint refId, Tuple<double, double, double> pnt1, Tuple<double, double, double> pnt2)
    {
      return Wrapper.Instance.CutMeshWithLine(refId, pnt1, pnt2);
    }

    /// <summary>
    /// Cut geometry region with a specific plane definition.
    /// </summary>
    /// <param name="refId"> The reference ID </param>
    /// <param name="origin"> Origin point</param>
    /// <param name="normal"> Normal </param>
    /// <param name="scopeBodies"> List of body IDs </param>
    public AnalyticResultCode CutMeshWithPlane(uint refId, Tuple<double, double, double> origin, Tuple<double, double, double> normal, IEnumerable<ulong> scopeBodies)
    {
      // The normal is forwarded without normalization. Any scaling it needs is left to the native
      // side.
      return Wrapper.Instance.CutMeshWithPlane(refId, origin, normal, scopeBodies);
    }

    /// <summary>
    /// Cut mesh display, by region ID with point class
    /// </summary>
    /// <param name="refId"> The reference ID </param>
    /// <param name="pnt"> point</param>
    public AnalyticResultCode CutMeshWithPoint(uint refId, Tuple<double, double, double> pnt)
    {
      return Wrapper.Instance.CutMeshWithPoint(refId, pnt);
    }

    /// <summary>
    /// Cut geometry region with sphere.
    /// </summary>
    /// <param name="refId"> The reference ID </param>
    /// <param name="pnt0"> Sphere center </param>
    /// <param name="radius"> radius </param>
    /// <param name="scopeBodies"> List of body IDs </param>
    public AnalyticResultCode CutMeshWithSphere(uint refId, Tuple<double, double, double> pnt0, double radius, IEnumerable<ulong> scopeBodies)
    {
      // The radius is forwarded without a sign or zero check.
      return Wrapper.Instance.CutMeshWithSphere(refId, pnt0, radius, scopeBodies);
    }

    /// <summary>
    /// Reset MelmedexPostTesselation object.
    /// </summary>
    /// <param name="refId">The reference ID</param>
    public void Reset(uint refId)
    {
      // Resets native state for the given reference id only.
      Wrapper.Instance.Reset(refId);
    }

    /// <summary>
    /// Set active bodies.
    /// </summary>
    /// <param name="bodies">The bodies</param>
    public void SetActiveBodies(IEnumerable<ulong> bodies)
    {
      Wrapper.Instance.SetActiveBodies(bodies);
    }

    ///<summary>
    /// Sets a region catalog for region creation
    /// </summary>
    /// <param name="regionCatalog">The region catalog</param>
    public void SetRegionCatalog(IRegionCatalog regionCatalog)
    {
      // Only the catalog's Component crosses into native code, so the catalog must expose a
      // component object.
      Wrapper.Instance.SetRegionCatalog(regionCatalog);
    }

    /// <summary>
    /// The field is initialized per facade instance. This means each MelmedexPostTessellationAPI
    /// owns its own wrapper, unlike the static wrapper in ASMPostControllerAPI.
    /// </summary>
    private readonly OpmrsInteropWrapperImpl<IMelmedexPostTessellationWrapper, MelmedexPostTessellationInProcessWrapper> Wrapper = new OpmrsInteropWrapperImpl<IMelmedexPostTessellationWrapper, MelmedexPostTessellationInProcessWrapper>();
  }

  /// <summary>
  /// In-process implementation that adapts managed types to the native call signatures. It converts
  /// sequences to native lists and tuples to arrays.
  /// </summary>
  public class MelmedexPostTessellationInProcessWrapper : IMelmedexPostTessellationWrapper
  {
    /// <summary>
    /// A single native object is created in the constructor and serves every call for the life of
    /// this wrapper.
    /// </summary>
    private readonly MelmedexPostTessellation _innerMelmedexPostTesselationObject;
    public MelmedexPostTessellationInProcessWrapper()
    {
      _innerMelmedexPostTesselationObject = new MelmedexPostTessellation();
    }

    public AnalyticResultCode CreateIsoSurfaceRegion(uint refId, string expr, SetOrTime setOrTime, int set, double time, IsoSurfaceMethod isoSurfaceMethod, int numIsoSurface, IEnumerable<double> inputIsoValues, string fileName, int unitSystem, IEnumerable<ulong> isoScopeBodies, out IsoSurfaceOutData pOutData, out IEnumerable<double> actualIsoValues)
    {
      // The native side returns an untyped list. It is wrapped as a list of doubles so callers see
      // an IEnumerable of doubles.
      Melviren.ComponentSystem.IListCpp actualIsoVals;
      // Both input sequences are converted with ToListCpp before the call. A null inputIsoValues
      // or isoScopeBodies is passed on as a null list.
      var callResult = _innerMelmedexPostTesselationObject.createIsoSurfaceRegion(refId, expr, setOrTime, set, time, isoSurfaceMethod, numIsoSurface, inputIsoValues.ToListCpp(), fileName, unitSystem, isoScopeBodies.ToListCpp(), out pOutData, out actualIsoVals);
      actualIsoValues = new Melviren.ComponentSystem.Interop.ListCpp<double>(actualIsoVals);
      return callResult;
    }

    public AnalyticResultCode EvaluateShape(string resultName, uint refId, int set, double densityIsoValue, string fileName, int unitSystem, IEnumerable<ulong> scopeBodies, out ShapeOutData pOutData)
    {
      return _innerMelmedexPostTesselationObject.evaluateShape(resultName, refId, set, densityIsoValue, fileName, unitSystem, scopeBodies.ToListCpp(), out pOutData);
    }

    public AnalyticResultCode SmoothShape(uint refId, uint startNodeId, uint startElementId, string fileName)
    {
      return _innerMelmedexPostTesselationObject.smoothShape(refId, startNodeId, startElementId, fileName);
    }

    public bool ExportShapeToStl(
      string resultName,
      int set,
      double inputDensity,
      bool separateProtected,
      ShapeProtectedParams protectedParams,
      string fileName,
      int unitSystem,
      IEnumerable<ulong> scopeBodies,
      string stlFilePath,
      out ShapeExportInfo[] shapeExportInfos)
    {
      // Required by the native signature, but never returned to callers.
      uint nTriangles;
      return _innerMelmedexPostTesselationObject.exportShapeToStl(resultName, set, inputDensity, separateProtected, protectedParams, fileName, unitSystem, scopeBodies.ToListCpp(), stlFilePath, out shapeExportInfos, out nTriangles);
    }

    public AnalyticResultCode CutMeshWithCircle(uint refId, Tuple<double, double, double> pnt0, Tuple<double, double, double> vnn, double radius)
    {
      // ToArray flattens each tuple into the three-component array the native cut expects.
      return _innerMelmedexPostTesselationObject.cutMeshWithCircle(refId, pnt0.ToArray(), vnn.ToArray(), radius);
    }

    public AnalyticResultCode CutMeshWithCylinder(uint refId, Tuple<double, double, double> pnt1, Tuple<double, double, double> pnt2, double radius, IEnumerable<ulong> scopeBodies)
    {
      return _innerMelmedexPostTesselationObject.cutMeshWithCylinder(refId, pnt1.ToArray(), pnt2.ToArray(), radius, scopeBodies.ToListCpp());
    }

    public AnalyticResultCode CutMeshWithLine(uint refId, Tuple<double, double, double> pnt1, Tuple<double, double, double> pnt2)
    {
      return _innerMelmedexPostTesselationObject.cutMeshWithLine(refId, pnt1.ToArray(), pnt2.ToArray());
    }

    public AnalyticResultCode CutMeshWithPlane(uint refId, Tuple<double, double, double> origin, Tuple<double, double, double> normal, IEnumerable<ulong> scopeBodies)
    {
      return _innerMelmedexPostTesselationObject.cutMeshWithPlane(refId, origin.ToArray(), normal.ToArray(), scopeBodies.ToListCpp());
    }

    public AnalyticResultCode CutMeshWithPoint(uint refId, Tuple<double, double, double> pnt)
    {
      return _innerMelmedexPostTesselationObject.cutMeshWithPoint(refId, pnt.ToArray());
    }

    public AnalyticResultCode CutMeshWithSphere(uint refId, Tuple<double, double, double> pnt0, double radius, IEnumerable<ulong> scopeBodies)
    {
      return _innerMelmedexPostTesselationObject.cutMeshWithSphere(refId, pnt0.ToArray(), radius, scopeBodies.ToListCpp());
    }

    public void Reset(uint refId)
    {
      _innerMelmedexPostTesselationObject.reset(refId);
    }

    public void SetActiveBodies(IEnumerable<ulong> bodies)
    {
      // ToListCpp passes a null bodies sequence on to native code as a null list.
      _innerMelmedexPostTesselationObject.setActiveBodies(bodies.ToListCpp());
    }
    public void SetRegionCatalog(IRegionCatalog regionCatalog)
    {
      // Hands the native object the catalog's underlying component, not the managed interface.
      _innerMelmedexPostTesselationObject.setRegionCatalog(regionCatalog.Component);
    }
  }
}
