/*
 * Gives managed access to a native S-N curve data extension of a result definition. The
 * constructor creates the native object through CreateSNCurveDataExtension_Interop and hands its
 * pointer to the ASMResultDefinitionExtension base. Every property then calls a Cdecl export of
 * Melmedex.ASMPost.Controller.dll with InternalDefinition, so no value is cached on the managed
 * side. Scalars and enums cross by value, while the Cycles and AltStress lists cross as IListCpp
 * interfaces wrapped by ListCpp<double>.
 */
using System.Runtime.InteropServices;
using System;
using System.Linq;
using System.Collections.Generic;

namespace Melmedex.ASMPost.Controller.Interop.ResultDefinitionExtensions
{
    public class SNCurveDataExtension : ASMResultDefinitionExtension
    {
        /// <summary>
        /// Each extern binds by its method name to an export of the same name.
        /// CallingConvention.Cdecl must match the native declaration, or the call leaves the stack
        /// unbalanced.
        /// </summary>
        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        extern static System.IntPtr CreateSNCurveDataExtension_Interop();
        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        extern static int GetBodyId_Interop(System.IntPtr internalDefinition);

        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        extern static void SetBodyId_Interop(System.IntPtr internalDefinition, int value);

        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        extern static double GetYieldStrength_Interop(System.IntPtr internalDefinition);

        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        extern static void SetYieldStrength_Interop(System.IntPtr internalDefinition, double value);

        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        extern static double GetUltimateStrength_Interop(System.IntPtr internalDefinition);

        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        extern static void SetUltimateStrength_Interop(System.IntPtr internalDefinition, double value);

        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        extern static Melviren.Interop.ASMPost.FatigueSettings.SNCurveDataSource GetSNCurveDataSource_Interop(System.IntPtr internalDefinition);

        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        extern static void SetSNCurveDataSource_Interop(System.IntPtr internalDefinition, Melviren.Interop.ASMPost.FatigueSettings.SNCurveDataSource value);

        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        extern static Melviren.Interop.ASMPost.FatigueSettings.InterpolationType GetInterpolationType_Interop(System.IntPtr internalDefinition);

        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        extern static void SetInterpolationType_Interop(System.IntPtr internalDefinition, Melviren.Interop.ASMPost.FatigueSettings.InterpolationType value);

        /// <summary>
        /// The list arrives as an interface pointer, marshalled with UnmanagedType.Interface,
        /// through an out parameter rather than as a return value.
        /// </summary>
        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        extern static void GetCycles_Interop(System.IntPtr internalDefinition, [MarshalAs(UnmanagedType.Interface)] out Melviren.ComponentSystem.IListCpp value);

        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        extern static void SetCycles_Interop(System.IntPtr internalDefinition, [MarshalAs(UnmanagedType.Interface)]Melviren.ComponentSystem.IListCpp value);

        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        extern static void GetAltStress_Interop(System.IntPtr internalDefinition, [MarshalAs(UnmanagedType.Interface)] out Melviren.ComponentSystem.IListCpp value);

        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        extern static void SetAltStress_Interop(System.IntPtr internalDefinition, [MarshalAs(UnmanagedType.Interface)]Melviren.ComponentSystem.IListCpp value);    

        /// <summary>
        /// The native create call is evaluated as the base constructor argument, so the base
        /// receives the pointer before any property can run.
        /// </summary>
        public SNCurveDataExtension() : base(CreateSNCurveDataExtension_Interop())
        {
        }

        public int BodyId
        {
            get { return GetBodyId_Interop(InternalDefinition); }
            set { SetBodyId_Interop(InternalDefinition, value); }
        }

        /// <summary>
        /// The getter copies the native list into a new List&lt;double&gt; through ToList. Adding
        /// to or editing the returned list therefore leaves the native cycles unchanged; assign a
        /// whole list through the setter to change them. Each read makes a fresh native call and a
        /// fresh copy.
        /// </summary>
        public List<double> Cycles
        {
            get 
            {
                Melviren.ComponentSystem.IListCpp val;
                GetCycles_Interop(InternalDefinition, out val);
                return new Melviren.ComponentSystem.Interop.ListCpp<double>(val).ToList();
            }
            // The setter wraps the managed list in ListCpp<double> and passes that wrapper's
            // Component interface to the native side.
            set { SetCycles_Interop(InternalDefinition, new Melviren.ComponentSystem.Interop.ListCpp<double>(value).Component); }
        }

        /// <summary>
        /// Behaves like Cycles: reads return a detached copy, and writes replace the native list as
        /// a whole.
        /// </summary>
        public List<double> AltStress
        {
            get 
            {
                Melviren.ComponentSystem.IListCpp val;
                GetAltStress_Interop(InternalDefinition, out val); 
                return new Melviren.ComponentSystem.Interop.ListCpp<double>(val).ToList();
            }
            set { SetAltStress_Interop(InternalDefinition, new Melviren.ComponentSystem.Interop.ListCpp<double>(value).Component); }
        }

        public double YieldStrength
        {
            get { return GetYieldStrength_Interop(InternalDefinition); }
            set { SetYieldStrength_Interop(InternalDefinition, value); }
        }

        public double UltimateStrength
        {
            get { return GetUltimateStrength_Interop(InternalDefinition); }
            set { SetUltimateStrength_Interop(InternalDefinition, value); }
        }

        /// <summary>
        /// Enum values pass straight through P/Invoke, so the managed and native enum definitions
        /// must agree on their underlying values.
        /// </summary>
        public Melviren.Interop.ASMPost.FatigueSettings.SNCurveDataSource SnCurveDataSource
        {
            get { return GetSNCurveDataSource_Interop(InternalDefinition); }
            set { SetSNCurveDataSource_Interop(InternalDefinition, value); }
        }

        public Melviren.Interop.ASMPost.FatigueSettings.InterpolationType InterpolationType
        {
            get { return GetInterpolationType_Interop(InternalDefinition); }
            set { SetInterpolationType_Interop(InternalDefinition, value); }
        }
    }
}
