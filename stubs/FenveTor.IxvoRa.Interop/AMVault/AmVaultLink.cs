// Stand-in declaration of the vault client's COM link to a vault, as its dialogs hand it over.
// Mono has no COM activation, so nothing implements it here: see the top-level README.md.
namespace FenveTor.IxvoRa.Interop.AMVault
{
    public interface AmVaultLink
    {
        string MachineName { get; set; }
        string DataStoreName { get; set; }
        string VaultName { get; set; }
        string WorkPackageDisplayName { get; }
    }
}
