// Stand-in for the host's COM-style list types (the real host assemblies can't be had here).
// IListCpp is the native list interface; ListCpp<T> reads one, or makes one over an unmanaged copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace Melviren.ComponentSystem
{
  /// <summary>
  /// A COM-style list: element count and the address of each element (IntPtr.Zero: no value).
  /// </summary>
  [ComImport, Guid("6B1D3C2E-4F0A-4E57-9C1B-2A7D5E8F9A31"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IListCpp
  {
    /// <summary>Number of elements.</summary>
    [PreserveSig] int Count();

    /// <summary>Address of element <paramref name="index"/>, or IntPtr.Zero for a missing value.</summary>
    [PreserveSig] IntPtr Item(int index);
  }
}

namespace Melviren.ComponentSystem.Interop
{
  /// <summary>
  /// A managed view of an <see cref="IListCpp"/>, or a new list over an unmanaged copy of values.
  /// </summary>
  public class ListCpp<T> : IEnumerable<T>
  {
    /// <summary>Reads the elements of a native list.</summary>
    public ListCpp(IListCpp list)
    {
      Component = list;
    }

    /// <summary>Makes a list over an unmanaged copy of the values.</summary>
    public ListCpp(IEnumerable<T> values)
    {
      Component = new UnmanagedList(values.ToArray());
    }

    /// <summary>The list as the native side sees it.</summary>
    public IListCpp Component { get; }

    /// <inheritdoc/>
    public IEnumerator<T> GetEnumerator()
    {
      int count = Component == null ? 0 : Component.Count();
      for (int i = 0; i < count; i++)
        yield return Read(Component.Item(i));
    }

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    private static T Read(IntPtr address)
    {
      var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
      if (address == IntPtr.Zero)
        return default(T);
      if (type == typeof(string))
      {
        int length = 0;
        while (Marshal.ReadByte(address, length) != 0)
          length++;
        var bytes = new byte[length];
        Marshal.Copy(address, bytes, 0, length);
        return (T)(object)Encoding.UTF8.GetString(bytes);
      }
      if (!type.IsPrimitive)
        return (T)Marshal.PtrToStructure(address, type);
      var value = Array.CreateInstance(type, 1);
      var raw = new byte[Buffer.ByteLength(value)];
      Marshal.Copy(address, raw, 0, raw.Length);
      Buffer.BlockCopy(raw, 0, value, 0, raw.Length);
      return (T)value.GetValue(0);
    }

    /// <summary>
    /// A managed IListCpp over an unmanaged copy of primitive values, freed with the list.
    /// </summary>
    private class UnmanagedList : IListCpp
    {
      private readonly IntPtr _data;
      private readonly int _count;
      private readonly int _size;

      public UnmanagedList(T[] values)
      {
        _count = values.Length;
        var raw = new byte[Buffer.ByteLength(values)];
        Buffer.BlockCopy(values, 0, raw, 0, raw.Length);
        _size = _count == 0 ? 0 : raw.Length / _count;
        _data = Marshal.AllocHGlobal(Math.Max(raw.Length, 1));
        Marshal.Copy(raw, 0, _data, raw.Length);
      }

      ~UnmanagedList()
      {
        Marshal.FreeHGlobal(_data);
      }

      public int Count() => _count;

      public IntPtr Item(int index) => index >= 0 && index < _count ? _data + index * _size : IntPtr.Zero;
    }
  }
}
