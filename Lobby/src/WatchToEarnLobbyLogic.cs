/*
 * Keeps the lobby's watch-to-earn button visible only while the ad manager reports the user as
 * eligible and an ad is available. A click opens the watch-to-earn dialog. Each time the component
 * is enabled, it looks up the IncentAdManager again and starts a loop that rechecks those two
 * conditions once a second.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Behavior for the "watch to earn" button the lobby UI.
/// </summary>
public class WatchToEarnLobbyLogic : MonoBehaviour
{
    public tk2dUIItem WatchToEarnButton;
    private IncentAdManager AdManager { get; set; }
    private Coroutine CheckCoroutine { get; set; }

    private void Start()
    {
        AdManager = FindObjectOfType<IncentAdManager>();
        WatchToEarnButton.OnClick += WatchToEarnButtonOnClick;
    }

    private void OnEnable()
    {
        AdManager = FindObjectOfType<IncentAdManager>();
        CheckCoroutine = StartCoroutine(WteCheckCoroutine());
    }

    private void OnDisable()
    {
        if(CheckCoroutine != null)
        {
            StopCoroutine(CheckCoroutine);
        }
    }

    private void WatchToEarnButtonOnClick()
    {
        UILogic ui = FindObjectOfType<UILogic>();
        WatchToEarnDialog dialog = ui.DialogManager.CreateDialog<WatchToEarnDialog>("WatchToEarnDialog");
        dialog.Init("carousel", true);
        ui.DialogManager.Queue(dialog, false);
    }

    private IEnumerator WteCheckCoroutine()
    {
        while(true)
        {
            if(AdManager.EligableForWatchToEarn() && AdManager.HasAd)
            {
                // The impression event is logged only when the button changes from hidden to
                // shown, not on every second it stays visible.
                if(!WatchToEarnButton.gameObject.activeSelf)
                {
                    WatchToEarnButton.gameObject.SetActive(true);
                    AdManager.LogEvent("watchToEarnButtonImpression", "carousel");
                }
            }
            else
            {
                if(WatchToEarnButton.gameObject.activeSelf)
                {
                    WatchToEarnButton.gameObject.SetActive(false);
                }
            }

            // The loop never exits on its own; it runs until OnDisable stops the stored coroutine.
            yield return new WaitForSeconds(1.0f);
        }
    }
}
