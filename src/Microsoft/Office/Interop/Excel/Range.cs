/*
 * Embedded dispatch-only COM interface for an Excel cell range that declares only its default
 * indexer; _Worksheet.Cells returns one.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    [ComImport]
    [Guid("00020846-0000-0000-C000-000000000046")]
    [TypeIdentifier]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Range : IEnumerable
    {
        /// <summary>
        /// Maps to DispId 0, the default member, so range[row, column] reads or writes a cell
        /// value; both indices go as optional VARIANT arguments.
        /// </summary>
        [IndexerName("_Default")]
        object this[[In] [Optional] [MarshalAs(UnmanagedType.Struct)] object RowIndex, [In] [Optional] [MarshalAs(UnmanagedType.Struct)] object ColumnIndex]
        {
            [MethodImpl(MethodImplOptions.PreserveSig)]
            [DispId(0)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [MethodImpl(MethodImplOptions.PreserveSig)]
            [DispId(0)]
            [param: In]
            [param: Optional]
            [param: MarshalAs(UnmanagedType.Struct)]
            set;
        }
    }
}
