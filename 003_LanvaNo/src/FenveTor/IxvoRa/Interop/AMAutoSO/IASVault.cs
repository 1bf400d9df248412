/*
 * Describes a named COM container whose tables are looked up by name. Each lookup returns an
 * IASTable, and that interface's members then do the reading.
 */
namespace FenveTor.IxvoRa.Interop.AMAutoSO {

    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("64AB96D4-FE93-40F5-8F64-2E8D2ADA1A4A")]
    public interface IASVault {
        
        /// <summary>
        /// DispId 0 makes Name the default member for late-bound clients; the value is returned as
        /// a BSTR.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0)]
        string Name {
            [System.Runtime.InteropServices.DispIdAttribute(0)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }
        
        /// <summary>
        /// IndexerName exposes this C# indexer under the name Table, so vault["x"] in C# and
        /// Table("x") in late-bound code reach the same getter. The name goes in as a BSTR, and the
        /// table comes back as an interface pointer.
        /// </summary>
        [System.Runtime.CompilerServices.IndexerName("Table")]
        [System.Runtime.InteropServices.DispIdAttribute(1610743822)]
        FenveTor.IxvoRa.Interop.AMAutoSO.IASTable this[
            [System.Runtime.InteropServices.InAttribute()]
            [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            string Name] {
            [System.Runtime.InteropServices.DispIdAttribute(1610743822)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            get;
        }
    }
}
