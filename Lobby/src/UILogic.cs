using UnityEngine;

/// <summary>
/// The lobby's UI root: its dialog manager and the store's purchase dialog.
/// </summary>
public class UILogic : MonoBehaviour
{
    public DialogManager DialogManager { get; private set; } = new DialogManager();

    /// <summary>
    /// Queues the purchase dialog for a purchase from the given source. The store has one layout
    /// here, so the variant is not read.
    /// </summary>
    public VIPPurchaseDialog ShowPurchaseDialog(string source, string variant)
    {
        VIPPurchaseDialog dialog = DialogManager.CreateDialog<VIPPurchaseDialog>("VIPPurchaseDialog");
        dialog.Source = source;
        DialogManager.Queue(dialog, false);
        return dialog;
    }
}
