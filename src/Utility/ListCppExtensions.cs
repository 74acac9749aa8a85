/*
 * Converts any sequence into a native IListCpp by wrapping it in ListCpp<T> and returning its
 * Component; a null sequence yields null.
 */
using System.Collections.Generic;
using Melviren.ComponentSystem.Interop;

namespace Melmedex.ASMPost.Controller.Interop.Utility
{
    public static class ListCppExtensions
    {
        public static Melviren.ComponentSystem.IListCpp ToListCpp<T>(this IEnumerable<T> enumerable)
        {
            return enumerable == null ? null : new ListCpp<T>(enumerable).Component;
        }
    }
}
