/*
 * Makes a tk2d button open a PurchaseSweetenerDialog initialised with "LobbyClick" and queue it
 * through the scene's UILogic dialog manager.
 */
using UnityEngine;
using System.Collections;

public class PurchaseSweetenerCarouselLogic : MonoBehaviour
{
	public tk2dUIItem Button;

	void Start()
	{
		Button.OnClick += () =>
		{
			// Looked up on each click; with no UILogic in the scene the click does nothing.
			UILogic uiLogic = FindObjectOfType<UILogic>();
			if (uiLogic != null)
			{
				var sweetenerDialog = uiLogic.DialogManager.CreateDialog<PurchaseSweetenerDialog>("PurchaseSweetenerDialog");
				sweetenerDialog.init("LobbyClick");
				uiLogic.DialogManager.Queue(sweetenerDialog, false);
			}
		};
	}

	void Update()
	{
	}
}
