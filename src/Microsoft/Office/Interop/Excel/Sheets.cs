/*
 * Sheets declares only its default indexer, DispId 0, which takes an index variant and returns the
 * sheet as an untyped IDispatch object.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
	[ComImport]
	[TypeIdentifier]
	[Guid("000208D7-0000-0000-C000-000000000046")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Sheets : IEnumerable
	{
		[IndexerName("_Default")]
		object this[[In] [MarshalAs(UnmanagedType.Struct)] object Index]
		{
			[DispId(0)]
			[return: MarshalAs(UnmanagedType.IDispatch)]
			get;
		}
	}
}
