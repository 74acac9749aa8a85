/*
 * Wraps a native definition holding two numeric lists and a load type. List values cross the
 * boundary through the IListCpp interface, wrapped on the managed side by ListCpp<double>. The
 * getters copy native contents into new managed lists. The setters build a ListCpp from the
 * caller's values and pass its Component to the native side. Frequencies and Values travel through
 * separate calls, and nothing in this class relates one to the other.
 */
namespace Melmedex.ASMPost.Controller.Interop.ResultDefinitionExtensions
{
  using System.Collections.Generic;
  using System.Linq;
  using System.Runtime.InteropServices;
  using Melviren.ComponentSystem;
  using Melviren.ComponentSystem.Interop;
  using Melviren.Interop.ASMPost;

  /// <summary>
  /// Extension with PSD input.
  /// </summary>
  public class PsdInputExtension : ASMResultDefinitionExtension
  {
    /// <summary>
    /// Default constructor.
    /// </summary>
    public PsdInputExtension()
      : base(CreatePsdInputExtension_Interop())
    {
    }

    #region DllImport

    [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
    static private extern System.IntPtr CreatePsdInputExtension_Interop();

    /// <summary>
    /// The list comes back as an interface pointer through an out parameter, marshaled as a
    /// COM-style interface rather than as a raw array.
    /// </summary>
    [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
    static private extern void GetFrequencies_Interop(System.IntPtr internalDefinition, [MarshalAs(UnmanagedType.Interface)] out IListCpp value);

    [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
    static private extern void SetFrequencies_Interop(System.IntPtr internalDefinition, [MarshalAs(UnmanagedType.Interface)] IListCpp value);

    [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
    static private extern void GetValues_Interop(System.IntPtr internalDefinition, [MarshalAs(UnmanagedType.Interface)] out IListCpp value);

    [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
    static private extern void SetValues_Interop(System.IntPtr internalDefinition, [MarshalAs(UnmanagedType.Interface)] IListCpp value);

    /// <summary>
    /// PsdType is an enum, so it crosses the boundary as its underlying integral type by value.
    /// </summary>
    [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
    static private extern PsdType GetLoadType_Interop(System.IntPtr internalDefinition);

    [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
    static private extern void SetLoadType_Interop(System.IntPtr internalDefinition, PsdType value);

    #endregion DllImport

    #region Properties

    /// <summary>
    /// Gets and sets the frequencies.
    /// </summary>
    public IReadOnlyList<double> Frequencies
    {
      get
      {
        GetFrequencies_Interop(InternalDefinition, out IListCpp output);
        // ToList copies every element into a new List<double>. Changing the returned list never
        // changes the native data; assign the property to write back.
        return new ListCpp<double>(output).ToList();
      }
      // The caller's sequence is wrapped in a new ListCpp, and only its Component interface is
      // passed. For example, assigning new[] {10.0, 20.0} sends a two-element list.
      set => SetFrequencies_Interop(InternalDefinition, new ListCpp<double>(value).Component);
    }

    /// <summary>
    /// Gets and sets the PSD values.
    /// </summary>
    public IReadOnlyList<double> Values
    {
      get
      {
        // Values is read the same way as Frequencies, as a separate native call that returns its
        // own snapshot.
        GetValues_Interop(InternalDefinition, out IListCpp output);
        return new ListCpp<double>(output).ToList();
      }
      set => SetValues_Interop(InternalDefinition, new ListCpp<double>(value).Component);
    }

    /// <summary>
    /// Gets and sets the load type.
    /// </summary>
    public PsdType LoadType
    {
      // The load type is read and written with no checks on the managed side, so any PsdType
      // value, including an undefined numeric one, is passed through.
      get => GetLoadType_Interop(InternalDefinition);
      set => SetLoadType_Interop(InternalDefinition, value);
    }

    #endregion Properties
  }
}
