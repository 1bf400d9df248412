/*
 * Declares a COM dispatch interface, identified by its GUID, whose only member is a read-only
 * Vault property returned as an IASVault interface pointer.
 */
namespace FenveTor.IxvoRa.Interop.AMAutoEx
{
    using FenveTor.IxvoRa.Interop.AMAutoSO;
    using System;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [TypeIdentifier, DefaultMember("Extension"), ComImport, Guid("03DBB1A9-972E-4458-AAA2-D350C19ACD32")]
    public interface IAEMetaData
    {
        [DispId(0x60020015)]
        IASVault Vault { [return: MarshalAs(UnmanagedType.Interface)] [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020015)] get; }
    }
}
