namespace FenveTor.IxvoRa.Interop.AMAutoSO {

    /// <summary>
    /// Embedded interop base interface of IASTable; the program calls none of its members, so only
    /// the type itself is declared.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("CDA615A4-B742-4393-ACBF-0B0E4EB05540")]
    public interface IASQuery {
    }
}
