// Stand-in declaration of the vault client's COM dialog for choosing a work area. Mono has no COM
// activation, so nothing implements it here: see the top-level README.md.
namespace FenveTor.IxvoRa.Interop.AMVault
{
    public interface AmContextDlg
    {
        AmVaultLink SelectedVault { get; set; }
        bool ShowWorkAreaDlg(int hWndParent);
    }
}
