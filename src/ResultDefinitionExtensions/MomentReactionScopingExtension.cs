/*
 * Wraps a native definition that holds one three-component point, moving it between a managed
 * Point3D and a fixed buffer of three doubles. The constructor creates the native object. The
 * SummationPoint accessors then exchange coordinates with it through that buffer on every get and
 * set.
 */
namespace Melmedex.ASMPost.Controller.Interop.ResultDefinitionExtensions
{
  using Melmedex.Libraries.MathObjects;
  using System.Runtime.InteropServices;

  /// <summary>
  /// Extension with information for moment reaction.
  /// </summary>
  public class MomentReactionScopingExtension : ASMResultDefinitionExtension
  {
    /// <summary>
    /// Default constructor.
    /// </summary>
    public MomentReactionScopingExtension()
      : base(CreateMomentReactionScopingExtension_Interop())
    {
    }

    #region DllImport

    [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
    static private extern System.IntPtr CreateMomentReactionScopingExtension_Interop();

    /// <summary>
    /// [Out] with SizeConst = 3 marks the array as a buffer that native code fills, so the caller
    /// must supply at least three elements.
    /// </summary>
    [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
    static private extern void GetSummationPoint_Interop(System.IntPtr internalDefinition, [Out][MarshalAs(UnmanagedType.LPArray, SizeConst = 3)] double[] value);

    [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
    static private extern void SetSummationPoint_Interop(System.IntPtr internalDefinition, [MarshalAs(UnmanagedType.LPArray, SizeConst = 3)] double[] value);

    #endregion DllImport

    #region Properties

    /// <summary>
    /// Summation point (location for the moments calculation).
    /// </summary>
    public Point3D SummationPoint
    {
      get
      {
        // A new three-element array is allocated on each read, so no buffer is shared between
        // calls.
        double[] pnt = new double[3];
        GetSummationPoint_Interop(InternalDefinition, pnt);

        // The point is built from the filled buffer in the order the native side wrote it, so
        // element 0, 1 and 2 become its components in that order.
        return new Point3D(pnt);
      }
      // The setter hands over the result of ToArray, and the declaration expects exactly three
      // doubles in the same order the getter reads them.
      set => SetSummationPoint_Interop(InternalDefinition, value.ToArray());
    }

    #endregion Properties
  }
}
