using System;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
	/// <summary>
	/// Only the workbook members used for export are declared; dispatch-only, so each call goes by
	/// its DispId.
	/// </summary>
	[ComImport]
	[Guid("000208DA-0000-0000-C000-000000000046")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[TypeIdentifier]
	public interface _Workbook
	{
		object ActiveSheet
		{
			[DispId(307)]
			[return: MarshalAs(UnmanagedType.IDispatch)]
			get;
		}

		/// <summary>
		/// All three arguments are optional; omitted ones are passed as missing.
		/// </summary>
		[LCIDConversion(3)]
		[DispId(277)]
		void Close([In] [Optional] [MarshalAs(UnmanagedType.Struct)] object SaveChanges, [In] [Optional] [MarshalAs(UnmanagedType.Struct)] object Filename, [In] [Optional] [MarshalAs(UnmanagedType.Struct)] object RouteWorkbook);

		[LCIDConversion(0)]
		[DispId(283)]
		void Save();

		Sheets Worksheets
		{
			[DispId(494)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}
	}
}
