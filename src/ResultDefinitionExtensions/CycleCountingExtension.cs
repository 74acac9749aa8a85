/*
 * Creates a native cycle-counting extension as the base constructor's argument and passes a table
 * of CycleCountingData entries to it through SetEventTable. The base class frees the native object
 * on finalization.
 */
using System;
using System.Runtime.InteropServices;
using Melviren.Interop.ASMPost;

namespace Melmedex.ASMPost.Controller.Interop.ResultDefinitionExtensions
{
    public class CycleCountingExtension : ASMResultDefinitionExtension
    {
        public CycleCountingExtension() : base(CreateCycleCountingExtension_Interop())
        {
        }

        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr
            CreateCycleCountingExtension_Interop();

        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void 
        CycleCountingExtension_SetEventTable_Interop(IntPtr internalDefinition, 
            CycleCountingData[] value, int length);
        
        public void SetEventTable(CycleCountingData[] cycDataArray)
        {
            // The array and its length travel together, because the native side receives only a
            // pointer. A null array throws NullReferenceException on Length before any native
            // call.
            CycleCountingExtension_SetEventTable_Interop(InternalDefinition, cycDataArray, cycDataArray.Length);
        }
    }
}
