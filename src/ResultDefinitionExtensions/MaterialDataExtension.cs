/*
 * Exposes a set of numeric material fields held by a native definition object as managed
 * properties. The constructor asks the native library for a new definition and passes the returned
 * pointer to the base class. Every accessor then passes the inherited InternalDefinition to a
 * matching Get or Set export. Nothing is cached on the managed side, so each read and each write
 * is a separate native call, and a read returns whatever the native object holds at that moment.
 */
namespace Melmedex.ASMPost.Controller.Interop.ResultDefinitionExtensions
{
  using System.Runtime.InteropServices;

  /// <summary>
  /// Extension with material data.
  /// </summary>
  public class MaterialDataExtension : ASMResultDefinitionExtension
  {
    /// <summary>
    /// Default constructor.
    /// </summary>
    public MaterialDataExtension()
      : base(CreateMaterialDataExtension_Interop())
    {
    }

    #region DllImport

    /// <summary>
    /// Called once per instance from the constructor's base-constructor argument, so the native
    /// object exists before any property accessor can run. No EntryPoint is given, so the runtime
    /// binds each declaration to the native export with the same name. Cdecl must match how the
    /// library exports these functions.
    /// </summary>
    [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
    static private extern System.IntPtr CreateMaterialDataExtension_Interop();

    /// <summary>
    /// BodyId is the only field that crosses as a 32-bit int; all the other getters return a
    /// double. Both types are blittable and are passed by value with no conversion.
    /// </summary>
    [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
    static private extern int GetMaterialBodyId_Interop(System.IntPtr internalDefinition);

    /// <summary>
    /// Setters return void, so this layer gets no status back from the native side; reading the
    /// property again is the only way to see what the native object now holds.
    /// </summary>
    [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
    static private extern void SetMaterialBodyId_Interop(System.IntPtr internalDefinition, int value);

    /// <summary>
    /// From DENSITY to MURZ each field has the same shape: a getter that takes only the definition
    /// pointer, and a setter that takes the pointer plus a double. They are declared in adjacent
    /// pairs.
    /// </summary>
    [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
    static private extern double GetMaterialDENSITY_Interop(System.IntPtr internalDefinition);

    [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
    static private extern void SetMaterialDENSITY_Interop(System.IntPtr internalDefinition, double value);

    /// <summary>
    /// Export names embed the property name exactly. If the managed declaration and the native
    /// export drift apart, the first call throws EntryPointNotFoundException rather than failing at
    /// load.
    /// </summary>
    [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
    static private extern double GetMaterialEX_Interop(System.IntPtr internalDefinition);

    [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
    static private extern void SetMaterialEX_Interop(System.IntPtr internalDefinition, double value);

    [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
    static private extern double GetMaterialEY_Interop(System.IntPtr internalDefinition);

    [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
    static private extern void SetMaterialEY_Interop(System.IntPtr internalDefinition, double value);

    [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
    static private extern double GetMaterialEZ_Interop(System.IntPtr internalDefinition);

    [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
    static private extern void SetMaterialEZ_Interop(System.IntPtr internalDefinition, double value);

    /// <summary>
    /// GXY, GYZ and GXZ are declared in the order XY, YZ, XZ. Only the export name decides which
    /// native field each one touches, not its position here.
    /// </summary>
    [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
    static private extern double GetMaterialGXY_Interop(System.IntPtr internalDefinition);

    [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
    static private extern void SetMaterialGXY_Interop(System.IntPtr internalDefinition, double value);

    [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
    static private extern double GetMaterialGYZ_Interop(System.IntPtr internalDefinition);

    [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
    static private extern void SetMaterialGYZ_Interop(System.IntPtr internalDefinition, double value);

    [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
    static private extern double GetMaterialGXZ_Interop(System.IntPtr internalDefinition);

    [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
    static private extern void SetMaterialGXZ_Interop(System.IntPtr internalDefinition, double value);

    /// <summary>
    /// The three NU pairs follow the same axis-pair naming and are independent exports. Writing one
    /// does not call the exports of the other two.
    /// </summary>
    [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
    static private extern double GetMaterialNUXY_Interop(System.IntPtr internalDefinition);

    [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
    static private extern void SetMaterialNUXY_Interop(System.IntPtr internalDefinition, double value);

    [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
    static private extern double GetMaterialNUYZ_Interop(System.IntPtr internalDefinition);

    [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
    static private extern void SetMaterialNUYZ_Interop(System.IntPtr internalDefinition, double value);

    [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
    static private extern double GetMaterialNUXZ_Interop(System.IntPtr internalDefinition);

    [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
    static private extern void SetMaterialNUXZ_Interop(System.IntPtr internalDefinition, double value);

    /// <summary>
    /// KXX, KYY and KZZ use diagonal-style double-letter suffixes and follow the same getter/setter
    /// pattern as the fields above.
    /// </summary>
    [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
    static private extern double GetMaterialKXX_Interop(System.IntPtr internalDefinition);

    [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
    static private extern void SetMaterialKXX_Interop(System.IntPtr internalDefinition, double value);

    [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
    static private extern double GetMaterialKYY_Interop(System.IntPtr internalDefinition);

    [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
    static private extern void SetMaterialKYY_Interop(System.IntPtr internalDefinition, double value);

    [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
    static private extern double GetMaterialKZZ_Interop(System.IntPtr internalDefinition);

    [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
    static private extern void SetMaterialKZZ_Interop(System.IntPtr internalDefinition, double value);

    /// <summary>
    /// The three MUR pairs end the list and follow the same getter/setter pattern as every other
    /// double field in this class.
    /// </summary>
    [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
    static private extern double GetMaterialMURX_Interop(System.IntPtr internalDefinition);

    [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
    static private extern void SetMaterialMURX_Interop(System.IntPtr internalDefinition, double value);

    [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
    static private extern double GetMaterialMURY_Interop(System.IntPtr internalDefinition);

    [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
    static private extern void SetMaterialMURY_Interop(System.IntPtr internalDefinition, double value);

    [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
    static private extern double GetMaterialMURZ_Interop(System.IntPtr internalDefinition);

    [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
    static private extern void SetMaterialMURZ_Interop(System.IntPtr internalDefinition, double value);

    #endregion DllImport

    #region Properties

    /// <summary>
    /// Body Id.
    /// </summary>
    public int BodyId
    {
      // The getter makes a fresh native call each time, so two reads with a write between them can
      // differ.
      get => GetMaterialBodyId_Interop(InternalDefinition);
      // No range check happens on the managed side, so any int, including zero or a negative
      // value, reaches the native setter unchanged.
      set => SetMaterialBodyId_Interop(InternalDefinition, value);
    }

    /// <summary>
    /// Material Density
    /// </summary>
    public double DENSITY
    {
      // Doubles are passed bit-for-bit, so NaN, infinity or a negative value set here reaches the
      // native object exactly as given.
      get => GetMaterialDENSITY_Interop(InternalDefinition);
      set => SetMaterialDENSITY_Interop(InternalDefinition, value);
    }

    /// <summary>
    /// Material elasticity Ex.
    /// </summary>
    public double EX
    {
      // EX, EY and EZ each go through their own export pair. Setting EX leaves the EY and EZ calls
      // untouched on this side.
      get => GetMaterialEX_Interop(InternalDefinition);
      set => SetMaterialEX_Interop(InternalDefinition, value);
    }

    /// <summary>
    /// Material elasticity Ey.
    /// </summary>
    public double EY
    {
      get => GetMaterialEY_Interop(InternalDefinition);
      set => SetMaterialEY_Interop(InternalDefinition, value);
    }

    /// <summary>
    /// Material elasticity Ez.
    /// </summary>
    public double EZ
    {
      get => GetMaterialEZ_Interop(InternalDefinition);
      set => SetMaterialEZ_Interop(InternalDefinition, value);
    }

    /// <summary>
    /// Material elasticity Gxy.
    /// </summary>
    public double GXY
    {
      // The accessor suffix matches the export suffix exactly. GXY calls GetMaterialGXY_Interop
      // and SetMaterialGXY_Interop, and no other pair.
      get => GetMaterialGXY_Interop(InternalDefinition);
      set => SetMaterialGXY_Interop(InternalDefinition, value);
    }

    /// <summary>
    /// Material elasticity Gyz.
    /// </summary>
    public double GYZ
    {
      get => GetMaterialGYZ_Interop(InternalDefinition);
      set => SetMaterialGYZ_Interop(InternalDefinition, value);
    }

    /// <summary>
    /// Material elasticity Gxz.
    /// </summary>
    public double GXZ
    {
      get => GetMaterialGXZ_Interop(InternalDefinition);
      set => SetMaterialGXZ_Interop(InternalDefinition, value);
    }

    /// <summary>
    /// Poisson ratio XY.
    /// </summary>
    public double NUXY
    {
      // The same one-to-one mapping holds for each NU property, with no conversion between the
      // managed value and the value sent.
      get => GetMaterialNUXY_Interop(InternalDefinition);
      set => SetMaterialNUXY_Interop(InternalDefinition, value);
    }

    /// <summary>
    /// Poisson ratio YZ.
    /// </summary>
    public double NUYZ
    {
      get => GetMaterialNUYZ_Interop(InternalDefinition);
      set => SetMaterialNUYZ_Interop(InternalDefinition, value);
    }

    /// <summary>
    /// Poisson ratio XZ.
    /// </summary>
    public double NUXZ
    {
      get => GetMaterialNUXZ_Interop(InternalDefinition);
      set => SetMaterialNUXZ_Interop(InternalDefinition, value);
    }

    /// <summary>
    /// Material property Kxx.
    /// </summary>
    public double KXX
    {
      // The accessors forward InternalDefinition without checking it. Every property here depends
      // on the pointer created in the constructor.
      get => GetMaterialKXX_Interop(InternalDefinition);
      set => SetMaterialKXX_Interop(InternalDefinition, value);
    }

    /// <summary>
    /// Material property Kyy.
    /// </summary>
    public double KYY
    {
      get => GetMaterialKYY_Interop(InternalDefinition);
      set => SetMaterialKYY_Interop(InternalDefinition, value);
    }

    /// <summary>
    /// Material property Kzz.
    /// </summary>
    public double KZZ
    {
      get => GetMaterialKZZ_Interop(InternalDefinition);
      set => SetMaterialKZZ_Interop(InternalDefinition, value);
    }

    /// <summary>
    /// Relative permeability Murx.
    /// </summary>
    public double MURX
    {
      // The MUR accessors mirror the pattern of the earlier ones: one native call per get and one
      // per set, with nothing kept in managed fields.
      get => GetMaterialMURX_Interop(InternalDefinition);
      set => SetMaterialMURX_Interop(InternalDefinition, value);
    }

    /// <summary>
    /// Relative permeability Mury.
    /// </summary>
    public double MURY
    {
      get => GetMaterialMURY_Interop(InternalDefinition);
      set => SetMaterialMURY_Interop(InternalDefinition, value);
    }

    /// <summary>
    /// Relative permeability Murz.
    /// </summary>
    public double MURZ
    {
      get => GetMaterialMURZ_Interop(InternalDefinition);
      set => SetMaterialMURZ_Interop(InternalDefinition, value);
    }

    #endregion Properties
  }
}
