/*
 * Declares a COM dual interface bound by its GUID, with no managed implementation, so each
 * member's DispId, parameter order and marshaling must match the registered type library. Strings
 * cross as BSTR, and interface results come back as COM interface pointers.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace CarpaServer.dog
{
    /// <summary>
    /// ComImport together with InternalCall means these methods have no managed body, and every
    /// call is routed to the underlying COM object.
    /// </summary>
    [ComImport]
    [Guid("E7BBCC37-1672-4C85-999C-7D573090785E")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    public interface IAction
    {
        /// <summary>
        /// The return type is IAction itself, so a call on the result can follow directly.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAction PS([In] int type, [In, MarshalAs(UnmanagedType.BStr)] string name, [In, MarshalAs(UnmanagedType.BStr)] string value);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GS([In] int type, [In, MarshalAs(UnmanagedType.BStr)] string name);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAction PL([In] int type, [In, MarshalAs(UnmanagedType.BStr)] string name, [In] int value);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(4)]
        int GL([In] int type, [In, MarshalAs(UnmanagedType.BStr)] string name);

        /// <summary>
        /// The IParam argument is passed as a COM interface pointer and not copied into a managed
        /// structure.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(5)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAction PP([In] int type, [In, MarshalAs(UnmanagedType.BStr)] string name, [In, MarshalAs(UnmanagedType.Interface)] IParam value);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(6)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IParam GP([In] int type, [In, MarshalAs(UnmanagedType.BStr)] string name);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(7)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IParam CP([In] int type, [In, MarshalAs(UnmanagedType.BStr)] string name);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(8)]
        bool ES([In] int type, [In, MarshalAs(UnmanagedType.BStr)] string name);

        /// <summary>
        /// Takes an IActionCallback interface pointer and returns nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(9)]
        void PC([In, MarshalAs(UnmanagedType.Interface)] IActionCallback actionCallback);
    }
}
