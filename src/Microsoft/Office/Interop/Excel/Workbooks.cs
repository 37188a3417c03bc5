/*
 * Workbooks declares only Add, DispId 181, which creates a workbook, optionally from a Template
 * argument; LCIDConversion(1) passes the locale id as the second argument.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
	[ComImport]
	[TypeIdentifier]
	[Guid("000208DB-0000-0000-C000-000000000046")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[DefaultMember("_Default")]
    public interface Workbooks : IEnumerable
    {
        [DispId(181)]
        [LCIDConversion(1)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Workbook Add([In] [Optional] [MarshalAs(UnmanagedType.Struct)] object Template);
    }
}
