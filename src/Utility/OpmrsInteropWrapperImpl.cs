/*
 * Creates one TInProcessImpl through its parameterless constructor when the wrapper is built and
 * exposes it as TVirtualWrapper through Instance, whose private setter keeps reassignment inside
 * this class.
 */
namespace Melmedex.ASMPost.Controller.Interop.Utility
{
    public class OpmrsInteropWrapperImpl<TVirtualWrapper, TInProcessImpl>
        where TVirtualWrapper : class
        where TInProcessImpl : TVirtualWrapper, new()
    {
        public OpmrsInteropWrapperImpl()
        {
            SetupInteropVirtualWrapperInstance();
        }
        private void SetupInteropVirtualWrapperInstance()
        {
            lock (_synchronizationObject)
            {
                Instance = new TInProcessImpl();
            }
        }
        private readonly object _synchronizationObject = new object();

        public TVirtualWrapper Instance { get; private set; }
    }
}
