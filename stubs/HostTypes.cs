// Stand-ins for the host's interop types (the real host assemblies can't be had here): only the
// members that src/, the stand-in and its callers use. Structs keep the layout the native stand-in
// in stubs/native reads and writes.
using System;
using System.Runtime.InteropServices;

namespace Melviren.Interop.ASMPost
{
  /// <summary>What GetResultFileInfo reports.</summary>
  public enum FileInfoType
  {
    NumberOfSets,
    NumberOfNodes
  }

  /// <summary>What GetResultInfo reports.</summary>
  public enum WBRepositoryInfoType
  {
    Set,
    NumberOfValues
  }

  /// <summary>Kind of a PSD: displacement, velocity or acceleration.</summary>
  public enum PsdType
  {
    Displacement,
    Velocity,
    Acceleration
  }

  /// <summary>
  /// One result to evaluate: its Type on its Set, on the nodes of region RefId (0: every node),
  /// with an optional result-definition extension (its Component(), or zero).
  /// </summary>
  [StructLayout(LayoutKind.Sequential)]
  public struct ResultDefinitionData
  {
    [MarshalAs(UnmanagedType.LPStr)] public string Name;
    [MarshalAs(UnmanagedType.LPStr)] public string Type;
    public int Set;
    public uint RefId;
    public IntPtr Extension;
  }

  /// <summary>An error of one result in the last evaluation.</summary>
  [StructLayout(LayoutKind.Sequential)]
  public struct WBRepositoryError
  {
    [MarshalAs(UnmanagedType.LPStr)] public string ResultName;
    [MarshalAs(UnmanagedType.LPStr)] public string Message;
  }

  /// <summary>Linearization settings of an evaluated result (blittable).</summary>
  [StructLayout(LayoutKind.Sequential)]
  public struct LinearizedParams
  {
    /// <summary>Non-zero when a LinearizedResultExtension asked for linearization.</summary>
    public int LinearizeResult;
    public int NumberOfValues;
  }

  /// <summary>One row of a cycle-counting event table.</summary>
  [StructLayout(LayoutKind.Sequential)]
  public struct CycleCountingData
  {
    public double Cycles;
    public double ScaleFactor;
  }

  /// <summary>Enumerations of the fatigue settings.</summary>
  public static class FatigueSettings
  {
    public enum AnalysisType { StressLife, StrainLife }
    public enum LoadingType { FullyReversed, ZeroBased, Ratio, History }
    public enum MeanStressTheory { None, Goodman, Soderberg, Gerber }
    public enum ENMeanStressTheory { None, Morrow, SWT }
    public enum DefineBy { Stress, Strain }
    public enum MultiAxisType { VonMises, MaxShear, MaxPrincipal }
    public enum FatigueUnitType { Cycles, Blocks, Seconds }
    public enum CycleCounting { Rainflow, Range }
    public enum SNCurveDataSource { Material, UserDefined }
    public enum InterpolationType { Linear, LogLog }
  }
}

namespace Melviren.Interop.Graphics
{
  /// <summary>A region of the catalog that scopes a call.</summary>
  [StructLayout(LayoutKind.Sequential)]
  public struct ScopingRefData
  {
    public uint RefId;
  }
}

namespace Melviren.Interop.PostGraphics
{
  /// <summary>Outcome of a display-geometry call.</summary>
  public enum AnalyticResultCode
  {
    Success,
    InvalidInput,
    NoIntersection
  }

  /// <summary>Whether an iso-surface is taken on a set or at a time.</summary>
  public enum SetOrTime
  {
    Set,
    Time
  }

  /// <summary>How the iso values are chosen.</summary>
  public enum IsoSurfaceMethod
  {
    ByCount,
    ByValues
  }

  [StructLayout(LayoutKind.Sequential)]
  public struct IsoSurfaceOutData
  {
    public int NumberOfSurfaces;
    public int NumberOfNodes;
  }

  [StructLayout(LayoutKind.Sequential)]
  public struct ShapeOutData
  {
    public int NumberOfNodes;
    public int NumberOfFaces;
  }

  [StructLayout(LayoutKind.Sequential)]
  public struct ShapeProtectedParams
  {
    public uint BodyId;
  }

  /// <summary>One solid written by exportShapeToStl.</summary>
  public struct ShapeExportInfo
  {
    public string Name;
    public uint NumberOfTriangles;
  }
}

namespace Melmedex.Common.Interop.WBPostMesh
{
  /// <summary>A node and its coordinates.</summary>
  [StructLayout(LayoutKind.Sequential)]
  public struct LocationInfo
  {
    public uint NodeId;
    public double X;
    public double Y;
    public double Z;
  }
}

namespace Melmedex.Common.Interop.DSObjectTypes
{
  /// <summary>Set, step, substep and time of a result set.</summary>
  [StructLayout(LayoutKind.Sequential)]
  public struct DSSetInformation
  {
    public int Set;
    public int Step;
    public int Substep;
    public double Time;
  }
}

namespace Melmedex.Libraries.MathObjects
{
  /// <summary>A point from its three coordinates.</summary>
  public class Point3D
  {
    private readonly double[] _coordinates;

    public Point3D(double[] coordinates)
    {
      _coordinates = (double[])coordinates.Clone();
    }

    /// <summary>x, y, z.</summary>
    public double[] ToArray() => (double[])_coordinates.Clone();
  }

  /// <summary>A vector from its three components.</summary>
  public class Vector3D
  {
    private readonly double[] _components;

    public Vector3D(double[] components)
    {
      _components = (double[])components.Clone();
    }

    /// <summary>x, y, z.</summary>
    public double[] ToArray() => (double[])_components.Clone();
  }
}

namespace Melmedex.Study.Interop
{
  /// <summary>A result-definition extension: its native definition.</summary>
  public interface IExtendResultDefinition
  {
    IntPtr Component();
  }
}

namespace Melmedex.DataInterfaces
{
  /// <summary>The host's region catalog: its native component.</summary>
  public interface IRegionCatalog
  {
    IntPtr Component { get; }
  }
}
