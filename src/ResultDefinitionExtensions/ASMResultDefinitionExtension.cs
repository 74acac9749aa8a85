/*
 * Wraps a native result-definition pointer that a subclass constructor supplies. Component exposes
 * the pointer for the IExtendResultDefinition contract. When the garbage collector finalizes the
 * wrapper, the pointer goes to the native delete export.
 */
using System;
using System.Runtime.InteropServices;

namespace Melmedex.ASMPost.Controller.Interop.ResultDefinitionExtensions
{
    public abstract class ASMResultDefinitionExtension : Melmedex.Study.Interop.IExtendResultDefinition
    {
        protected readonly IntPtr InternalDefinition;

        protected ASMResultDefinitionExtension(IntPtr internalDefinition)
        {
            // A zero pointer is rejected, so Component and every native call made by a subclass
            // see a non-zero handle.
            if (internalDefinition == IntPtr.Zero)
                throw new ArgumentNullException(nameof(internalDefinition));
            InternalDefinition = internalDefinition;
        }

        public IntPtr Component()
        {
            return InternalDefinition;
        }

        [DllImport("Melmedex.ASMPost.Controller.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void
            DeleteExtensionDefinition_Interop(IntPtr internalDefinition);

        ~ASMResultDefinitionExtension()
        {
            // The empty catch discards any exception, because an exception escaping a finalizer
            // would end the process.
            try
            {
                DeleteExtensionDefinition_Interop(InternalDefinition);
            }
            catch (Exception) { }
        }
    }
}
