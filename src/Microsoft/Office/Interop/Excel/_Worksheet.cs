/*
 * _Worksheet declares only Cells, DispId 238, whose Range is indexed by row and column.
 */
using System;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    [ComImport]
    [TypeIdentifier]
    [Guid("000208D8-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _Worksheet
    {
        Range Cells
        {
            [DispId(238)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }
}
