/*
 * Copies a three-item tuple of one element type into a new three-element array in Item1, Item2,
 * Item3 order.
 */
using System;

namespace Melmedex.ASMPost.Controller.Interop.Utility
{
    internal static class TupleExtensions
    {
        public static T[] ToArray<T>(this Tuple<T, T, T> tuple)
        {
            return new[] { tuple.Item1, tuple.Item2, tuple.Item3 };
        }
    }
}
