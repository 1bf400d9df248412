// Stand-in declaration of the vault client's COM dialog for choosing a vault. Mono has no COM
// activation, so nothing implements it here: see the top-level README.md.
namespace FenveTor.IxvoRa.Interop.AMVault
{
    public interface AMOpenVault
    {
        AmVaultLink SelectedVault { get; set; }
        bool ShowDateTime { get; set; }
        bool ShowDatastores { get; set; }
        bool ShowWorkPackages { get; set; }
        bool Show(int hWndParent);
    }
}
