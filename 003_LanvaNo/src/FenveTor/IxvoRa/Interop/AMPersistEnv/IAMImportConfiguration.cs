/*
 * Declares the COM interface for an import configuration that is loaded from a file and then read
 * through a boolean flag, with every call going straight to the COM object.
 */
namespace FenveTor.IxvoRa.Interop.AMPersistEnv {

    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("B74E4410-2697-47D7-9D77-19F68C871F12")]
    public interface IAMImportConfiguration {
        
        /// <summary>
        /// The file name is passed in as a BSTR and nothing is returned, so a failing load surfaces
        /// only as a COM error turned into a managed exception.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610743809)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void LoadFile(
                    [System.Runtime.InteropServices.InAttribute()]
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
                    string InputFileName);
        
        /// <summary>
        /// Only a getter is declared, and there is no managed backing field, so each read asks the
        /// COM object for the current value.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        bool WIM {
            [System.Runtime.InteropServices.DispIdAttribute(1)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
    }
}
