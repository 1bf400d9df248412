/*
 * Declares the managed view of a COM table object that extends the IASQuery interface with one
 * value-fetching method and a read-only column description. The runtime forwards each call to the
 * underlying COM object, so no managed code runs. Every argument and result crosses the boundary
 * as a VARIANT and appears here as object.
 */
namespace FenveTor.IxvoRa.Interop.AMAutoSO {

    /// <summary>
    /// ComImport together with TypeIdentifier makes this an embedded interop type, matched to other
    /// definitions of the same interface by its GUID, so the GUID must stay identical to the type
    /// library's.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("AB5212F4-41DF-448A-8D75-406B57C5FAB9")]
    public interface IASTable : FenveTor.IxvoRa.Interop.AMAutoSO.IASQuery {

        /// <summary>
        /// All six arguments are optional VARIANTs passed by reference, and callers may pass
        /// Type.Missing for any they leave out. Only FieldsInfo is marked both In and Out, so it is
        /// the one argument whose changed value is copied back to the caller. The result is a
        /// VARIANT of unspecified shape, typed object here.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610743811)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object GetValues(
                    [System.Runtime.InteropServices.InAttribute()]
                    [System.Runtime.InteropServices.OptionalAttribute()]
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]
                    ref object MatchColumns, 
                    [System.Runtime.InteropServices.InAttribute()]
                    [System.Runtime.InteropServices.OptionalAttribute()]
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]
                    ref object MatchValues, 
                    [System.Runtime.InteropServices.InAttribute()]
                    [System.Runtime.InteropServices.OptionalAttribute()]
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]
                    ref object OutColums, 
                    [System.Runtime.InteropServices.InAttribute()]
                    [System.Runtime.InteropServices.OptionalAttribute()]
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]
                    ref object Distinct, 
                    [System.Runtime.InteropServices.InAttribute()]
                    [System.Runtime.InteropServices.OptionalAttribute()]
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]
                    ref object OrderBy, 
                    [System.Runtime.InteropServices.InAttribute()]
                    [System.Runtime.InteropServices.OutAttribute()]
                    [System.Runtime.InteropServices.OptionalAttribute()]
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]
                    ref object FieldsInfo);
        
        /// <summary>
        /// Only a getter is declared, so the property is read-only; its VARIANT result is exposed
        /// as object, and callers must cast or inspect it before use.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610809344)]
        object ColumnsInfo {
            [System.Runtime.InteropServices.DispIdAttribute(1610809344)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]
            get;
        }
    }
}
