/*
 * Embedded dispatch interface for the Excel application, so each call goes by its DispId.
 * Workbooks leads to Workbooks.Add, Visible shows or hides the window, and Quit closes the
 * application. Save and SaveWorkspace take an optional file name, and the locale id is passed
 * after it.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    [ComImport]
    [TypeIdentifier]
    [Guid("000208D5-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [DefaultMember("_Default")]
    public interface _Application
    {
        Workbooks Workbooks
        {
            [DispId(572)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(302)]
        void Quit();

        [LCIDConversion(1)]
        [DispId(283)]
        void Save([In] [Optional] [MarshalAs(UnmanagedType.Struct)] object Filename);

        [LCIDConversion(1)]
        [DispId(212)]
        void SaveWorkspace([In] [Optional] [MarshalAs(UnmanagedType.Struct)] object Filename);

        bool Visible
        {
            [LCIDConversion(0)]
            [DispId(558)]
            get;
            [DispId(558)]
            [LCIDConversion(0)]
            [param: In]
            set;
        }
    }
}
