/*
 * Creates a native linearized-result extension through the base constructor and exposes one flag,
 * LinearizeResult. Every get or set of the flag reads or writes the native object directly, with
 * no managed copy kept.
 */
using System;
using System.Runtime.InteropServices;

namespace Melmedex.ASMPost.Controller.Interop.ResultDefinitionExtensions
{
    public class LinearizedResultExtension : ASMResultDefinitionExtension
    {
        public LinearizedResultExtension() : base(CreateLinearizedResultExtension_Interop())
        {
        }

        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CreateLinearizedResultExtension_Interop();

        /// <summary>
        /// The bool return marshals by default as a four-byte Win32 BOOL, so any nonzero native
        /// value reads as true.
        /// </summary>
        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool GetLinearizeResult_Interop(IntPtr internalDefinition);

        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void SetLinearizeResult_Interop(IntPtr internalDefinition, bool value);
        
        public bool LinearizeResult
        {
            get
            {
                return GetLinearizeResult_Interop(InternalDefinition);
            }
            // The setter does not read back, so a later get shows only what the native getter
            // returns.
            set
            {
                SetLinearizeResult_Interop(InternalDefinition, value);
            }
        }
    }
}
