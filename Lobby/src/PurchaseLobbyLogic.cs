/*
 * Wires a lobby button to open the purchase dialog and passes that dialog's completion and close
 * events on to two optional callbacks set by other code. Start picks which button is live: the
 * long button when it is assigned, otherwise the short one. When the long variant exists, Start
 * also sets the sprites of both buttons. A click asks UILogic for a dialog with source "lobby".
 * Completing a purchase fires OnPurchaseComplete. Closing the dialog first unhooks the completion
 * handler, then fires OnPurchaseClose.
 */
using UnityEngine;
using System;

/// <summary>
/// Behavior for the "buy credits" button the lobby UI.
/// </summary>
public class PurchaseLobbyLogic : MonoBehaviour
{
    public tk2dUIItem PurchaseButton;
    public tk2dUIItem PurchaseButtonLong;
    public GameObject OptionalScaledParent;

    /// <summary>
    /// Gets or sets an action to invoke upon complete if needed.
    /// </summary>
    /// <value>The on purchase complete.</value>
    public System.Action OnPurchaseComplete { get; set; }

    /// <summary>
    /// Gets or sets the on purchase close action.
    /// </summary>
    /// <value>The on purchase close.</value>
    public System.Action OnPurchaseClose { get; set; }
    private UILogic UI { get; set; }

    private void Start()
    {
        // Looked up once when the object starts and kept for the click handler.
        UI = FindObjectOfType<UILogic>();
        if(PurchaseButtonLong != null)
        {
            PurchaseButtonLong.OnClick += PurchaseButton_OnClick;
            PurchaseButtonLong.gameObject.SetActive(true);
            PurchaseButton.gameObject.SetActive(false);
        }
        else
        {
            PurchaseButton.OnClick += PurchaseButton_OnClick;
            PurchaseButton.gameObject.SetActive(true);
        }

        if(PurchaseButtonLong != null)
        {
            tk2dSprite[] sprites = PurchaseButton.GetComponentsInChildren<tk2dSprite>();
            if(sprites != null && sprites.Length > 0)
            {
                tk2dSprite sprite = sprites[0];
                sprite.SetSprite("ui_top_button_buycredits_yellow");
            }

            if(PurchaseButtonLong != null)
            {
                sprites = PurchaseButtonLong.GetComponentsInChildren<tk2dSprite>();
                if(sprites != null && sprites.Length > 0)
                {
                    tk2dSprite sprite = sprites[0];
                    sprite.SetSprite("ui_top_button_buycredits_yellow_long");
                }
            }
        }
    }

    private void PurchaseButton_OnClick()
    {
        VIPPurchaseDialog dialog = UI.ShowPurchaseDialog("lobby", string.Empty);
        // When no dialog is returned there is nothing to subscribe to, so the click ends here.
        if(dialog == null)
        {
            return;
        }
        
        dialog.OnPurchaseComplete += PurchaseDialog_OnPurchaseComplete;
        // The lambda captures this particular dialog, so each opened dialog removes its own
        // completion subscription on close. The close callback is then raised with a null sender.
        dialog.OnCloseEvent += (s, e) =>
        {
            dialog.OnPurchaseComplete -= PurchaseDialog_OnPurchaseComplete;
            PurchaseDialog_OnClose(null, EventArgs.Empty);
        };
    }

    private void PurchaseDialog_OnClose(object sender, EventArgs e)
    {
        if(OnPurchaseClose != null)
        {
            OnPurchaseClose();
        }
    }

    private void PurchaseDialog_OnPurchaseComplete(object sender, EventArgs e)
    {
        if(OnPurchaseComplete != null)
        {
            OnPurchaseComplete();
        }
    }
}
