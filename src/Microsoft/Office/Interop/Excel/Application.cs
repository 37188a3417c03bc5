using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// Excel's application coclass interface; `new Application()` creates ApplicationClass, which
    /// starts Excel through its CLSID.
    /// </summary>
    [ComImport]
    [Guid("000208D5-0000-0000-C000-000000000046")]
    [TypeIdentifier]
    [CoClass(typeof(ApplicationClass))]
    public interface Application : _Application
    {
    }

    /// <summary>
    /// Excel's application class, created from the same CLSID Utils.SaveDataTableToExcel uses.
    /// </summary>
    [ComImport]
    [Guid("00024500-0000-0000-C000-000000000046")]
    public class ApplicationClass
    {
    }
}
