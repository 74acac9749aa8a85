// Stand-in for the host's region catalog (the host can't be had here): a native catalog of the
// native stand-in in stubs/native, holding the mesh that InitializePost puts in and the regions that
// the host and the display-geometry engine add.
using System;
using System.Runtime.InteropServices;

namespace Melmedex.DataInterfaces
{
  /// <summary>
  /// The host's region catalog: a mesh and regions, each an ordered list of node ids.
  /// </summary>
  public class RegionCatalog : IRegionCatalog
  {
    [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern IntPtr CreateRegionCatalog_Interop();

    [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void DeleteRegionCatalog_Interop(IntPtr catalog);

    [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void AddRegion_Interop(IntPtr catalog, uint refId, uint[] nodeIds, int count);

    /// <summary>Makes an empty native catalog.</summary>
    public RegionCatalog()
    {
      Component = CreateRegionCatalog_Interop();
    }

    ~RegionCatalog()
    {
      DeleteRegionCatalog_Interop(Component);
    }

    /// <inheritdoc/>
    public IntPtr Component { get; }

    /// <summary>
    /// Adds (or replaces) region <paramref name="refId"/>: an ordered node list such as an edge, a
    /// path or a named selection.
    /// </summary>
    public void AddRegion(uint refId, params uint[] nodeIds)
    {
      AddRegion_Interop(Component, refId, nodeIds, nodeIds.Length);
    }
  }
}
