namespace Melmedex.ASMPost.Controller.Interop.ResultDefinitionExtensions
{
  using System.Runtime.InteropServices;

  /// <summary>
  /// Extension with section data.
  /// </summary>
  public class SectionDefinitionExtension : ASMResultDefinitionExtension
  {
    /// <summary>
    /// Default constructor.
    /// </summary>
    public SectionDefinitionExtension()
      : base(CreateSectionDefinitionExtension_Interop())
    {
    }

    #region DllImport

    [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
    static private extern System.IntPtr CreateSectionDefinitionExtension_Interop();

    /// <summary>
    /// Region ids are 64-bit unsigned on both sides; narrowing them to a smaller type would
    /// truncate large ids.
    /// </summary>
    [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
    static private extern ulong GetRegionId_Interop(System.IntPtr internalDefinition);

    [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
    static private extern void SetRegionId_Interop(System.IntPtr internalDefinition, ulong regionId);

    /// <summary>
    /// The name is marshalled as an ANSI string, so characters outside the system code page may not
    /// reach native code intact.
    /// </summary>
    [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
    static private extern void SetPropertyValue_Interop(System.IntPtr internalSectionData, [MarshalAs(UnmanagedType.LPStr)] string name, double val);

    /// <summary>
    /// What is returned for an unknown name is decided by native code; this wrapper adds no check.
    /// </summary>
    [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
    static private extern double GetPropertyValue_Interop(System.IntPtr internalSectionData, [MarshalAs(UnmanagedType.LPStr)] string name);

    /// <summary>
    /// Nodes are indexed by insertion order, so every node a cell refers to must be added before
    /// that cell.
    /// </summary>
    [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
    static private extern void AddMeshSectionNode_Interop(System.IntPtr internalSectionData, double coordX, double coordY);

    /// <summary>
    /// Exactly nine indices are always passed; an element with fewer nodes fills the unused slots
    /// with 0.
    /// </summary>
    [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
    static private extern void AddMeshSectionCell_Interop(System.IntPtr internalSectionData, int nodeIdxA, int nodeIdxB, int nodeIdxC, int nodeIdxD, int nodeIdxE, int nodeIdxF, int nodeIdxG, int nodeIdxH, int nodeIdxI);

    #endregion DllImport

    #region Properties

    /// <summary>
    /// Id of the region to be used as section location.
    /// </summary>
    public ulong RegionId
    {
      get => GetRegionId_Interop(InternalDefinition);
      set => SetRegionId_Interop(InternalDefinition, value);
    }

    /// <summary>
    /// Sets the value of a given property.
    /// </summary>
    /// <param name="name">Name of the property.</param>
    /// <param name="val">Value of the property.</param>
    public void SetPropertyValue(string name, double val) => SetPropertyValue_Interop(InternalDefinition, name, val);

    /// <summary>
    /// Gets the value of a given property.
    /// </summary>
    /// <param name="name">Name of the property.</param>
    /// <returns>The value of the property.</returns>
    public double GetPropertyValue(string name) => GetPropertyValue_Interop(InternalDefinition, name);

    /// <summary>
    /// Adds a node in the finite element mesh of the section.
    /// </summary>
    /// <param name="coordX">X coordinate of the node.</param>
    /// <param name="coordY">Y coordinate of the node.</param>
    public void AddMeshSectionNode(double coordX, double coordY) => AddMeshSectionNode_Interop(InternalDefinition, coordX, coordY);

    /// <summary>
    /// Adds a finite element (with some number of nodes) into the finite element mesh of the section.
    /// </summary>
    /// <param name="nodeIdxA">Index of the first node in the node container.</param>
    /// <param name="nodeIdxB">Index of the second node in the node container.</param>
    /// <param name="nodeIdxC">Index of the third node in the node container; if the element has only two nodes, the remaining node indexes are set to 0.</param>
    /// <param name="nodeIdxD">Index of the fourth node in the node container; if the element has only two nodes, the remaining node indexes are set to 0.</param>
    /// <param name="nodeIdxE">Index of the fifth node in the node container; if the element has only two nodes, the remaining node indexes are set to 0.</param>
    /// <param name="nodeIdxF">Index of the sixth node in the node container; if the element has only two nodes, the remaining node indexes are set to 0.</param>
    /// <param name="nodeIdxG">Index of the seventh node in the node container; if the element has only two nodes, the remaining node indexes are set to 0.</param>
    /// <param name="nodeIdxH">Index of the eighth node in the node container; if the element has only two nodes, the remaining node indexes are set to 0.</param>
    /// <param name="nodeIdxI">Index of the nineth node in the node container; if the element has only two nodes, the remaining node indexes are set to 0.</param>
    public void AddMeshSectionCell(int nodeIdxA, int nodeIdxB, int nodeIdxC, int nodeIdxD, int nodeIdxE, int nodeIdxF, int nodeIdxG, int nodeIdxH, int nodeIdxI) => AddMeshSectionCell_Interop(InternalDefinition, nodeIdxA, nodeIdxB, nodeIdxC, nodeIdxD, nodeIdxE, nodeIdxF, nodeIdxG, nodeIdxH, nodeIdxI);

    #endregion Properties
  }
}
