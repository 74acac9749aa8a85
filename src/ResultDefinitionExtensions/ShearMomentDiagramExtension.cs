namespace Melmedex.ASMPost.Controller.Interop.ResultDefinitionExtensions
{
  using System.Collections.Generic;
  using System.Linq;
  using System.Runtime.InteropServices;
  using Melviren.ComponentSystem;
  using Melviren.ComponentSystem.Interop;
  using Melmedex.Libraries.MathObjects;

  /// <summary>
  /// Extension for shear and moment diagram.
  /// </summary>
  public class ShearMomentDiagramExtension : ASMResultDefinitionExtension
  {
    /// <summary>
    /// Default constructor.
    /// </summary>
    public ShearMomentDiagramExtension()
      : base(CreateShearMomentDiagramExtension_Interop())
    {
    }

    #region DllImport

    [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
    static private extern System.IntPtr CreateShearMomentDiagramExtension_Interop();

    /// <summary>
    /// Unlike the PSD lists, the native list comes back as the return value, marshalled as a
    /// COM-style interface.
    /// </summary>
    [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.Interface)]
    static private extern IListCpp GetSortedEdgeRegionIds_Interop(System.IntPtr internalDefinition);

    [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
    static private extern void SetSortedEdgeRegionIds_Interop(System.IntPtr internalDefinition, [MarshalAs(UnmanagedType.Interface)] IListCpp value);

    /// <summary>
    /// No runtime marshals an array as a return value, so the caller supplies a buffer of exactly
    /// three doubles that native code fills in place.
    /// </summary>
    [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
    static private extern void GetStartCoord_Interop(System.IntPtr internalDefinition, [Out][MarshalAs(UnmanagedType.LPArray, SizeConst = 3)] double[] value);

    [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
    static private extern void SetStartCoord_Interop(System.IntPtr internalDefinition, [MarshalAs(UnmanagedType.LPArray, SizeConst = 3)] double[] value);

    #endregion DllImport

    #region Properties

    /// <summary>
    /// Region IDs of the edges sorted in order to go along the edge paths
    /// (from the start node to the end node of each edge).
    /// </summary>
    public IReadOnlyList<ulong> SortedEdgeRegionIds
    {
      get
      {
        // The order of the ids defines the path along the edges, so any sorting must keep that
        // sequence.
        return new ListCpp<ulong>(GetSortedEdgeRegionIds_Interop(InternalDefinition)).ToList();
      }
      set => SetSortedEdgeRegionIds_Interop(InternalDefinition, new ListCpp<ulong>(value).Component);
    }

    /// <summary>
    /// Gets and sets the start coordinate.
    /// </summary>
    public Point3D StartCoord
    {
      get
      {
        // A fresh array per read keeps the returned point independent of earlier reads.
        double[] pnt = new double[3];
        GetStartCoord_Interop(InternalDefinition, pnt);

        return new Point3D(pnt);
      }
      set => SetStartCoord_Interop(InternalDefinition, value.ToArray());
    }

    #endregion Properties
  }
}
