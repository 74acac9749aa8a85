namespace Melmedex.ASMPost.Controller.Interop.ResultDefinitionExtensions
{
  using System.Collections.Generic;
  using System.Linq;
  using System.Runtime.InteropServices;
  using Ans.ComponentSystem;
  using Ans.ComponentSystem.Interop;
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
    /// The return buffer is marshalled as three doubles owned by native code; the marshaller copies
    /// them into a new managed array.
    /// </summary>
    [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.LPArray, SizeConst = 3)]
    static private extern double[] GetStartCoord_Interop(System.IntPtr internalDefinition);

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
      // The getter expects exactly three coordinates from native code to build the point.
      get => new Point3D(GetStartCoord_Interop(InternalDefinition));
      set => SetStartCoord_Interop(InternalDefinition, value.ToArray());
    }

    #endregion Properties
  }
}
