/*
 * Gives managed access to a native strain-life material data extension of a result definition. The
 * constructor obtains the native object from CreateStrainLifeDataExtension_Interop and passes it
 * to the ASMResultDefinitionExtension base. After that, each of the nine properties reads or
 * writes one value through a Cdecl export of Melmedex.ASMPost.Controller.dll using
 * InternalDefinition. No value is stored in managed fields, so every get is a native call and
 * every set goes to the native object immediately.
 */
using System.Runtime.InteropServices;
using System;

namespace Melmedex.ASMPost.Controller.Interop.ResultDefinitionExtensions
{
    public class StrainLifeDataExtension : ASMResultDefinitionExtension
    {
        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        extern static System.IntPtr CreateStrainLifeDataExtension_Interop();
        /// <summary>
        /// The body id entry points carry a StrainLife_ prefix, so they bind to different exports
        /// from the GetBodyId_Interop and SetBodyId_Interop pair used by SNCurveDataExtension.
        /// </summary>
        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        extern static int StrainLife_GetBodyId_Interop(System.IntPtr internalDefinition);
        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        extern static void StrainLife_SetBodyId_Interop(System.IntPtr internalDefinition, int value);

        /// <summary>
        /// All remaining externs exchange a single double by value with the native definition, and
        /// none of them has a status return.
        /// </summary>
        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        extern static double GetStrengthCoefficient_Interop(System.IntPtr internalDefinition);
        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        extern static void SetStrengthCoefficient_Interop(System.IntPtr internalDefinition, double value);

        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        extern static double GetStrengthExponent_Interop(System.IntPtr internalDefinition);
        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        extern static void SetStrengthExponent_Interop(System.IntPtr internalDefinition, double value);

        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        extern static double GetDuctilityCoefficient_Interop(System.IntPtr internalDefinition);
        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        extern static void SetDuctilityCoefficient_Interop(System.IntPtr internalDefinition, double value);

        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        extern static double GetDuctilityExponent_Interop(System.IntPtr internalDefinition);
        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        extern static void SetDuctilityExponent_Interop(System.IntPtr internalDefinition, double value);

        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        extern static double GetCycStrengthCoefficient_Interop(System.IntPtr internalDefinition);
        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        extern static void SetCycStrengthCoefficient_Interop(System.IntPtr internalDefinition, double value);

        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        extern static double GetCycHardeningExponent_Interop(System.IntPtr internalDefinition);
        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        extern static void SetCycHardeningExponent_Interop(System.IntPtr internalDefinition, double value);

        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        extern static double GetYoungsModulus_Interop(System.IntPtr internalDefinition);
        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        extern static void SetYoungsModulus_Interop(System.IntPtr internalDefinition, double value);

        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        extern static double GetPoissonsRatio_Interop(System.IntPtr internalDefinition);
        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        extern static void SetPoissonsRatio_Interop(System.IntPtr internalDefinition, double value);

        /// <summary>
        /// The native create call runs as the base constructor argument, so the native object
        /// exists before any property can be used.
        /// </summary>
        public StrainLifeDataExtension() : base(CreateStrainLifeDataExtension_Interop())
        {
        }

        /// <summary>
        /// Reads and writes go through the StrainLife_-prefixed exports declared above, not the
        /// unprefixed ones.
        /// </summary>
        public int BodyId
        {
            get { return StrainLife_GetBodyId_Interop(InternalDefinition); }
            set { StrainLife_SetBodyId_Interop(InternalDefinition, value); }
        }

        public double StrengthCoefficient
        {
            get { return GetStrengthCoefficient_Interop(InternalDefinition); }
            set { SetStrengthCoefficient_Interop(InternalDefinition, value); }
        }

        public double StrengthExponent
        {
            get { return GetStrengthExponent_Interop(InternalDefinition); }
            set { SetStrengthExponent_Interop(InternalDefinition, value); }
        }

        public double DuctilityCoefficient
        {
            get { return GetDuctilityCoefficient_Interop(InternalDefinition); }
            set { SetDuctilityCoefficient_Interop(InternalDefinition, value); }
        }

        public double DuctilityExponent
        {
            get { return GetDuctilityExponent_Interop(InternalDefinition); }
            set { SetDuctilityExponent_Interop(InternalDefinition, value); }
        }

        /// <summary>
        /// The managed name differs from the native one: this property maps to the
        /// GetCycStrengthCoefficient_Interop and SetCycStrengthCoefficient_Interop exports.
        /// </summary>
        public double CyclicStrengthCoefficient
        {
            get { return GetCycStrengthCoefficient_Interop(InternalDefinition); }
            set { SetCycStrengthCoefficient_Interop(InternalDefinition, value); }
        }

        /// <summary>
        /// Maps to the GetCycHardeningExponent_Interop and SetCycHardeningExponent_Interop exports;
        /// renaming either side means keeping this pairing in step with the DLL's export names.
        /// </summary>
        public double CyclicStrainHardeningExponent
        {
            get { return GetCycHardeningExponent_Interop(InternalDefinition); }
            set { SetCycHardeningExponent_Interop(InternalDefinition, value); }
        }

        public double YoungsModulus
        {
            get { return GetYoungsModulus_Interop(InternalDefinition); }
            set { SetYoungsModulus_Interop(InternalDefinition, value); }
        }

        /// <summary>
        /// No range checking is done on the managed side, so any double assigned here reaches the
        /// native definition unchanged.
        /// </summary>
        public double PoissonsRatio
        {
            get { return GetPoissonsRatio_Interop(InternalDefinition); }
            set { SetPoissonsRatio_Interop(InternalDefinition, value); }
        }
    }
}
