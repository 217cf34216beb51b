/*
 * Drives the lobby scripts with no engine. It sets up a user with credits, a level and two remote
 * bundles, and adds the UI and ad-manager objects. It then works through credit packages, the
 * buy-credits buttons, the sweetener carousel, the VIP lobby page and watch-to-earn. Each section
 * creates its scripts through EngineLoop, runs frames, clicks buttons and prints what changed. The
 * managers, modifiers and ad flags set in one section stay set for the sections after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Plays the engine's part for the lobby scripts: builds a scene, runs frames, clicks, and
/// prints what each script did.
/// </summary>
public class Program
{
    public static void Main(string[] args)
    {
        User user = UserManager.Instance.User;
        user.Credits = 1000;
        user.Level.LevelNum = 12;
        // Two remote bundles are added; the page below also lists a ComingSoon_ name and
        // "Vanished", which are not among them.
        user.LastBundleConfig.Bundles.Add(new BundleDescription() { Name = "LuckySevens", LoadType = "remote" });
        user.LastBundleConfig.Bundles.Add(new BundleDescription() { Name = "GoldRush", LoadType = "remote" });

        UILogic ui = new GameObject("UI").AddComponent<UILogic>();
        new GameObject("Ads").AddComponent<IncentAdManager>();

        Console.WriteLine("== Credit packages");
        CreditPackage onSale = new CreditPackage("Stack", "credits_499", 499, 0.2f, CreditPackage.DiscountType.Sale);
        CreditPackage offer = new CreditPackage("Chest", "credits_999", 999, 0.5f, CreditPackage.DiscountType.SpecialOffer);
        // The same two packages are printed again once a 50% sale and a 100% offer are set, so the
        // second line shows what the active discounts change.
        Console.WriteLine("no sale: {0} credits for 499 cents, high cost {1}; offer package {2}", onSale.Quantity, onSale.DisplayHighCost, offer.Quantity);
        SaleManager.Instance.ActiveSale = new Sale() { PercentageDiscount = 0.5f };
        SpecialOfferManager.Instance.LastActiveOffer = new SpecialOffer() { PercentageDiscount = 1.0f };
        Console.WriteLine("50% sale: {0} credits, high cost {1}; 100% offer: {2} credits, high cost {3}", onSale.Quantity, onSale.DisplayHighCost, offer.Quantity, offer.DisplayHighCost);

        Console.WriteLine("== Lobby buy-credits buttons");
        // The long layout gets both buttons and the short one only its PurchaseButton; the loop
        // below prints which are shown and their face sprite.
        PurchaseLobbyLogic longLayout = EngineLoop.AddToScene<PurchaseLobbyLogic>("BuyCreditsLong", p =>
        {
            p.PurchaseButton = Button("BuyShort");
            p.PurchaseButtonLong = Button("BuyLong");
        });
        PurchaseLobbyLogic shortLayout = EngineLoop.AddToScene<PurchaseLobbyLogic>("BuyCreditsShort", p => p.PurchaseButton = Button("BuyShortOnly"));
        longLayout.OnPurchaseClose = () => Console.WriteLine("lobby: purchase dialog closed");
        longLayout.OnPurchaseComplete = () => Console.WriteLine("lobby: purchase complete");
        EngineLoop.Frame(0);
        foreach(tk2dUIItem button in new[] { longLayout.PurchaseButton, longLayout.PurchaseButtonLong, shortLayout.PurchaseButton })
        {
            // The first tk2dSprite among the children is the face made by Button; a null
            // SpriteName prints as "unchanged".
            Console.WriteLine("{0}: shown {1}, sprite {2}", button.gameObject.name, button.gameObject.activeSelf, button.GetComponentsInChildren<tk2dSprite>()[0].SpriteName ?? "unchanged");
        }
        longLayout.PurchaseButtonLong.Click();
        VIPPurchaseDialog dialog = (VIPPurchaseDialog)ui.DialogManager.Current;
        Console.WriteLine("dialog shown: {0} from {1}", dialog.gameObject.name, dialog.Source);
        // The credit balance is printed after the purchase to show whether it changed.
        bool paid = dialog.Purchase(onSale);
        Console.WriteLine("purchase paid: {0}; credits still {1}", paid, user.Credits);
        dialog.Close();

        Console.WriteLine("== Sweetener carousel");
        PurchaseSweetenerCarouselLogic carousel = EngineLoop.AddToScene<PurchaseSweetenerCarouselLogic>("Carousel", c => c.Button = Button("CarouselButton"));
        EngineLoop.Frame(0);
        // Both clicks come before any close; the loop below expects a sweetener dialog to be
        // current each time, closing one after the other.
        carousel.Button.Click();
        carousel.Button.Click();
        for(int shown = 0; shown < 2; shown++)
        {
            PurchaseSweetenerDialog sweetener = (PurchaseSweetenerDialog)ui.DialogManager.Current;
            Console.WriteLine("dialog shown: {0} from {1}; closing it", sweetener.gameObject.name, sweetener.Source);
            sweetener.Close();
        }
        Console.WriteLine("dialog shown after both: {0}", ui.DialogManager.Current == null ? "none" : "one");

        Console.WriteLine("== VIP lobby page");
        // The card prefab is given a click item and is passed false as AddToScene's last argument.
        LobbyCardVIP prefab = EngineLoop.AddToScene<LobbyCardVIP>("VIPCard", c => c.gameObject.AddComponent<tk2dUIItem>(), false);
        GameObject cardParent = new GameObject("VIPCards");
        VIPLobbyPage page = EngineLoop.AddToScene<VIPLobbyPage>("VIPPage", p =>
        {
            p.SingleCardPrefab = prefab;
            p.SingleCardWidth = 200;
            p.SingleCardHeight = 150;
            p.CardParent = cardParent.transform;
        });
        page.OnCardClick = card => Console.WriteLine("card clicked: {0}", card.Bundle.Name);
        // This modifier unlocks only GoldRush; it is swapped below for an "All" one and the locks
        // are refreshed.
        Modifier.Active.Add(new UnlockMachinesModifier() { Machines = new List<string>() { "GoldRush" } });
        page.Populate(new LobbyLayoutConfig()
        {
            MachineName = new[] { "LuckySevens", "GoldRush", "ComingSoon_Dragons", "Vanished" }.Select(n => new LobbyLayoutConfig.Machine() { Name = n }).ToArray()
        });
        LobbyCard[] cards = cardParent.transform.GetComponentsInChildren<LobbyCard>();
        foreach(LobbyCard card in cards)
        {
            Console.WriteLine("card at ({0}, {1}): {2} {3}{4}", card.transform.localPosition.x, card.transform.localPosition.y,
                card.Bundle == null ? "empty" : card.Bundle.Name, card.Bundle == null ? "" : card.Bundle.LoadType, card.Locked ? ", locked" : "");
        }
        Modifier.Active[0] = new UnlockMachinesModifier() { Machines = new List<string>() { "All" } };
        page.RefreshCardLocks();
        Console.WriteLine("after an \"All\" modifier, locked cards: {0} of {1}", cards.Count(c => c.Locked), cards.Length);
        EngineLoop.Frame(0);
        cards[5].GetComponent<tk2dUIItem>().Click();

        Console.WriteLine("== Watch to earn");
        WatchToEarnLobbyLogic watch = EngineLoop.AddToScene<WatchToEarnLobbyLogic>("WatchToEarn", w =>
        {
            w.WatchToEarnButton = Button("WatchToEarnButton");
            // The button starts hidden, so the first frame shows whether the script shows it with
            // no ad ready.
            w.WatchToEarnButton.gameObject.SetActive(false);
        });
        EngineLoop.Frame(0);
        Console.WriteLine("t={0}: no ad, button shown {1}", EngineLoop.Time, watch.WatchToEarnButton.gameObject.activeSelf);
        AdNetwork.UserMayWatch = true;
        AdNetwork.RewardedAdReady = true;
        // Two one-second frames with the ad ready, printing the time and the button after each.
        for(int second = 0; second < 2; second++)
        {
            EngineLoop.Frame(1);
            Console.WriteLine("t={0}: ad ready, button shown {1}", EngineLoop.Time, watch.WatchToEarnButton.gameObject.activeSelf);
        }
        watch.WatchToEarnButton.Click();
        WatchToEarnDialog earn = (WatchToEarnDialog)ui.DialogManager.Current;
        Console.WriteLine("dialog shown: {0} from {1}", earn.gameObject.name, earn.Source);
        earn.Close();
        AdNetwork.RewardedAdReady = false;
        EngineLoop.Frame(1);
        Console.WriteLine("t={0}: ad gone, button shown {1}", EngineLoop.Time, watch.WatchToEarnButton.gameObject.activeSelf);
        // Button gave the button its own object with no parent, so disabling the script's object
        // leaves the button's flag to the script; the last line shows whether a disabled script
        // still changes it.
        watch.gameObject.SetActive(false);
        AdNetwork.RewardedAdReady = true;
        EngineLoop.Frame(1);
        Console.WriteLine("t={0}: script disabled, ad back, button shown {1}", EngineLoop.Time, watch.WatchToEarnButton.gameObject.activeSelf);
    }

    /// <summary>
    /// A UI button with its face sprite on a child object.
    /// </summary>
    private static tk2dUIItem Button(string name)
    {
        tk2dUIItem button = new GameObject(name).AddComponent<tk2dUIItem>();
        // The face is parented under the button so GetComponentsInChildren finds it.
        new GameObject(name + "Face").AddComponent<tk2dSprite>().transform.parent = button.transform;
        return button;
    }
}
