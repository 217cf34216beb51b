/*
 * Drives the lobby purchase, carousel, VIP page and watch-to-earn logic through scenes built with
 * EngineLoop, then asserts on user state, the save file and console output. Each test first resets
 * the engine loop and the static managers, then redirects Console into a private log. Logged
 * purchase and analytics lines can therefore be matched as text. Dispose puts the console back and
 * deletes the temporary save file. Most tests call EngineLoop.Frame once before clicking, so that
 * components have run their setup. Opened dialogs are read back from the UILogic's
 * DialogManager.Current.
 */
using Engine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class LobbyTests : IDisposable
    {
        /// <summary>
        /// Receives everything written to Console during one test. The "purchase:", "event" and
        /// "heartbeat" assertions read from it.
        /// </summary>
        private StringWriter log = new StringWriter();
        /// <summary>
        /// Captured before the redirect so Dispose can restore it. Without that, later tests would
        /// keep writing into a disposed instance's writer.
        /// </summary>
        private TextWriter console = Console.Out;
        /// <summary>
        /// Each test instance saves to its own temp file, which the purchase test reads back line
        /// by line.
        /// </summary>
        private string savePath = Path.GetTempFileName();

        /// <summary>
        /// xUnit builds a fresh instance for every test, so this reset runs before each one. It is
        /// needed because the managers are shared singletons and static flags that would otherwise
        /// carry over between tests.
        /// </summary>
        public LobbyTests()
        {
            EngineLoop.Reset();
            Console.SetOut(log);
            UserManager.Instance.User = new User();
            UserManager.Instance.SavePath = savePath;
            SaleManager.Instance.ActiveSale = null;
            SpecialOfferManager.Instance.LastActiveOffer = null;
            Modifier.Active.Clear();
            // The defaults are that billing declines, no rewarded ad is ready and the user may not
            // watch; tests switch these on as needed.
            Billing.AnswerPaid = false;
            AdNetwork.RewardedAdReady = false;
            AdNetwork.UserMayWatch = false;
        }

        public void Dispose()
        {
            Console.SetOut(console);
            File.Delete(savePath);
        }

        /// <summary>
        /// Builds a clickable item with one child sprite. The lobby logic's sprite name is read
        /// from the first child sprite found under the button.
        /// </summary>
        static tk2dUIItem Button(string name)
        {
            tk2dUIItem button = new GameObject(name).AddComponent<tk2dUIItem>();
            new GameObject(name + "Face").AddComponent<tk2dSprite>().transform.parent = button.transform;
            return button;
        }

        [Fact]
        public void CreditPackageQuantityRisesWithTheActiveDiscount()
        {
            var sale = new CreditPackage("Stack", "credits_499", 499, 0.2f, CreditPackage.DiscountType.Sale);
            var offer = new CreditPackage("Chest", "credits_999", 999, 0.5f, CreditPackage.DiscountType.SpecialOffer);
            // With no sale active, the Stack package grants 600 credits and shows no crossed-out
            // high cost.
            Assert.Equal(600, sale.Quantity);
            Assert.Equal(0, sale.DisplayHighCost);

            SaleManager.Instance.ActiveSale = new Sale() { PercentageDiscount = 0.5f };
            // A 50% sale raises Stack to 898 credits and gives it a display high cost of 699.
            // Equality is checked to two decimal places.
            Assert.Equal(898, sale.Quantity);
            Assert.Equal(699, sale.DisplayHighCost, 2);
            Assert.Equal(1498, offer.Quantity);
            // The SpecialOffer package shows no high cost while only a Sale is active.
            Assert.Equal(0, offer.DisplayHighCost);

            SpecialOfferManager.Instance.LastActiveOffer = new SpecialOffer() { PercentageDiscount = 1.0f };
            // Once a special offer is active, the offer package gets its own high cost of 1999 and
            // grants 2995 credits.
            Assert.Equal(2995, offer.Quantity);
            Assert.Equal(1999, offer.DisplayHighCost, 2);
        }

        [Fact]
        public void RoundCreditsRoundsToFivesAboveFiveHundred()
        {
            // Above five hundred, 1002.6 goes up to 1005 while 1002.4 drops to 1002. Small values
            // round to the nearest whole number, with 3.5 giving 4.
            Assert.Equal(1005, CreditPackage.RoundCredits(1002.6f));
            Assert.Equal(1002, CreditPackage.RoundCredits(1002.4f));
            Assert.Equal(8, CreditPackage.RoundCredits(7.6f));
            Assert.Equal(4, CreditPackage.RoundCredits(3.5f));
        }

        [Fact]
        public void PurchaseIsGrantedLoggedAndCompletedOnlyWhenPaid()
        {
            UILogic ui = new GameObject("UI").AddComponent<UILogic>();
            User user = UserManager.Instance.User;
            user.Credits = 100;
            var package = new CreditPackage("Stack", "credits_499", 499, 0.2f);
            package.ResourceGrants = new List<Resource>() { new Resource() { Name = "Tickets", Count = 2 } };
            int completions = 0;
            VIPPurchaseDialog dialog = ui.ShowPurchaseDialog("lobby", string.Empty);
            dialog.OnPurchaseComplete += (s, e) => completions++;

            // Billing is still declining here. Purchase returns false, credits stay at 100, no
            // completion event fires and nothing is logged.
            Assert.False(dialog.Purchase(package));
            Assert.Equal(100, user.Credits);
            Assert.Equal(0, completions);
            Assert.DoesNotContain("purchase", log.ToString());

            Billing.AnswerPaid = true;
            Assert.True(dialog.Purchase(package));
            // Paid this time: 100 existing credits plus the package's 600 gives 700. The resource
            // grant adds 2 Tickets, TotalSpend records the 499 price, and the new balance is
            // written to the save file.
            Assert.Equal(700, user.Credits);
            Assert.Equal(2, user.GetResource("Tickets").Count);
            Assert.Equal(499, user.GetResource("TotalSpend").Count);
            Assert.Contains("Credits=700", File.ReadAllLines(savePath));
            // The completion event fires once, and the purchase line and the analytics event carry
            // the source "lobby" that was passed when the dialog was opened.
            Assert.Equal(1, completions);
            Assert.Contains("purchase: 600 credits for 499 cents from lobby", log.ToString());
            Assert.Contains("event buyPagePurchaseSuccess: packageID=credits_499, credits=600, price=499, source=lobby, playerLevel=0", log.ToString());
        }

        [Fact]
        public void LeftOverPackageGrantsEachResourceByName()
        {
            Billing.AnswerPaid = true;
            UILogic ui = new GameObject("UI").AddComponent<UILogic>();
            User user = UserManager.Instance.User;
            // Credits appears twice in this list. The user ends with 50 + 25 = 75, and the
            // non-credit resources are granted under their own names.
            var package = new LeftOverPackage("Bundle", "leftover_199", 199, new List<Resource>()
            {
                new Resource() { Name = "Credits", Count = 50 },
                new Resource() { Name = "VIPPoints", Count = 7 },
                new Resource() { Name = "Tickets", Count = 3 },
                new Resource() { Name = "Credits", Count = 25 },
            });

            Assert.True(ui.ShowPurchaseDialog("store", string.Empty).Purchase(package));

            Assert.Equal(75, user.Credits);
            Assert.Equal(398, user.GetResource("TotalSpend").Count);
            Assert.Equal(7, user.GetResource("VIPPoints").Count);
            Assert.Equal(3, user.GetResource("Tickets").Count);
            Assert.Contains("heartbeat VIPPoints purchase: 7", log.ToString());
            Assert.Contains("purchase: 50 credits for 199 cents from store", log.ToString());
        }

        [Fact]
        public void LobbyBuyButtonOpensThePurchaseDialogAndHearsItsEvents()
        {
            UILogic ui = new GameObject("UI").AddComponent<UILogic>();
            var lobby = EngineLoop.AddToScene<PurchaseLobbyLogic>("BuyCredits", p =>
            {
                p.PurchaseButton = Button("Short");
                p.PurchaseButtonLong = Button("Long");
            });
            int completions = 0, closes = 0;
            lobby.OnPurchaseComplete = () => completions++;
            lobby.OnPurchaseClose = () => closes++;
            // This first frame lets the lobby logic set itself up. With a long button assigned,
            // the short one is hidden, the long one is shown, and both get their yellow sprite
            // names.
            EngineLoop.Frame(0);

            Assert.False(lobby.PurchaseButton.gameObject.activeSelf);
            Assert.True(lobby.PurchaseButtonLong.gameObject.activeSelf);
            Assert.Equal("ui_top_button_buycredits_yellow", lobby.PurchaseButton.GetComponentsInChildren<tk2dSprite>()[0].SpriteName);
            Assert.Equal("ui_top_button_buycredits_yellow_long", lobby.PurchaseButtonLong.GetComponentsInChildren<tk2dSprite>()[0].SpriteName);

            // The click opens a VIP purchase dialog whose source is "lobby".
            lobby.PurchaseButtonLong.Click();
            var dialog = (VIPPurchaseDialog)ui.DialogManager.Current;
            Assert.Equal("lobby", dialog.Source);
            Billing.AnswerPaid = true;
            dialog.Purchase(new CreditPackage("Stack", "credits_499", 499, 0));
            Assert.Equal(1, completions);
            // Closing the dialog raises the lobby's close callback once.
            dialog.Close();
            Assert.Equal(1, closes);
            // A purchase after the close no longer reaches the lobby's completion callback, so the
            // count stays at 1.
            dialog.Purchase(new CreditPackage("Stack", "credits_499", 499, 0));
            Assert.Equal(1, completions);

            // With only a short button, a click still opens a dialog, but that button's sprite
            // name is left unset.
            var shortOnly = EngineLoop.AddToScene<PurchaseLobbyLogic>("BuyCreditsShort", p => p.PurchaseButton = Button("ShortOnly"));
            EngineLoop.Frame(0);
            shortOnly.PurchaseButton.Click();
            Assert.NotNull(ui.DialogManager.Current);
            Assert.Null(shortOnly.PurchaseButton.GetComponentsInChildren<tk2dSprite>()[0].SpriteName);
        }

        [Fact]
        public void SweetenerCarouselQueuesItsDialogOnlyWithAUILogic()
        {
            var carousel = EngineLoop.AddToScene<PurchaseSweetenerCarouselLogic>("Carousel", c => c.Button = Button("Carousel"));
            EngineLoop.Frame(0);
            carousel.Button.Click();
            // Without a UILogic in the scene, a click creates no sweetener dialog.
            Assert.Null(UnityEngine.Object.FindObjectOfType<PurchaseSweetenerDialog>());

            UILogic ui = new GameObject("UI").AddComponent<UILogic>();
            // Two clicks queue two dialogs. The first is shown with source "LobbyClick", and
            // closing it deactivates it and brings up the second.
            carousel.Button.Click();
            carousel.Button.Click();
            var first = (PurchaseSweetenerDialog)ui.DialogManager.Current;
            Assert.Equal("LobbyClick", first.Source);
            first.Close();
            var second = ui.DialogManager.Current;
            Assert.NotSame(first, second);
            Assert.True(second.gameObject.activeSelf);
            Assert.False(first.gameObject.activeSelf);
        }

        [Fact]
        public void VIPPageBuildsItsCardsOnceAndPlacesAMachinePerColumn()
        {
            // Registers GoldRush as a remote bundle on the user's last bundle configuration.
            UserManager.Instance.User.LastBundleConfig.Bundles.Add(new BundleDescription() { Name = "GoldRush", LoadType = "remote" });
            var prefab = EngineLoop.AddToScene<LobbyCardVIP>("Card", c => c.gameObject.AddComponent<tk2dUIItem>(), false);
            var parent = new GameObject("Cards").transform;
            var page = EngineLoop.AddToScene<VIPLobbyPage>("VIP", p =>
            {
                p.SingleCardPrefab = prefab;
                p.SingleCardWidth = 200;
                p.SingleCardHeight = 150;
                p.CardParent = parent;
            });
            var clicked = new List<LobbyCard>();
            page.OnCardClick = clicked.Add;
            var layout = new LobbyLayoutConfig()
            {
                MachineName = new[] { "GoldRush", "ComingSoon_X", "Vanished" }.Select(n => new LobbyLayoutConfig.Machine() { Name = n }).ToArray()
            };

            page.Populate(layout);
            // The second Populate adds no cards: eight exist after two calls.
            page.Populate(layout);

            LobbyCard[] cards = parent.GetComponentsInChildren<LobbyCard>();
            Assert.Equal(8, cards.Length);
            // The cards form four columns 200 apart and two rows 150 apart, with the second row at
            // y = -150. Adding 0 turns a -0 y into 0, so the text reads "0,0" and not "-0,0".
            Assert.Equal(new[] { "0,0", "200,0", "400,0", "600,0", "0,-150", "200,-150", "400,-150", "600,-150" },
                cards.Select(c => c.transform.localPosition.x + "," + (c.transform.localPosition.y + 0)));
            Assert.All(cards, c => Assert.True(c.gameObject.activeSelf));
            // The layout's machines fill the second row in order. GoldRush binds to its registered
            // bundle. ComingSoon_X gets a bundle loaded "local" although none was registered.
            // Vanished is logged as missing and left with no bundle, and the last slot stays
            // empty.
            Assert.Equal(new[] { "GoldRush", "ComingSoon_X", null, null }, cards.Skip(4).Select(c => c.Bundle == null ? null : c.Bundle.Name));
            Assert.Equal("local", cards[5].Bundle.LoadType);
            Assert.Contains("Couldnt find bundle for name: Vanished", log.ToString());
            Assert.DoesNotContain(cards, c => c.Locked);

            // A frame is run before the click so the card's click handling is in place. The click
            // then reaches OnCardClick exactly once, with the clicked card.
            EngineLoop.Frame(0);
            cards[4].GetComponent<tk2dUIItem>().Click();
            Assert.Same(cards[4], Assert.Single(clicked));
        }

        [Fact]
        public void VIPCardsLockByAllOrByName()
        {
            UserManager.Instance.User.LastBundleConfig.Bundles.Add(new BundleDescription() { Name = "GoldRush" });
            UserManager.Instance.User.LastBundleConfig.Bundles.Add(new BundleDescription() { Name = "Diamonds" });
            var prefab = EngineLoop.AddToScene<LobbyCardVIP>("Card", c => { }, false);
            var parent = new GameObject("Cards").transform;
            var page = EngineLoop.AddToScene<VIPLobbyPage>("VIP", p =>
            {
                p.SingleCardPrefab = prefab;
                p.CardParent = parent;
            });
            var unlock = new UnlockMachinesModifier() { Machines = new List<string>() { "Diamonds" } };
            Modifier.Active.Add(unlock);
            Func<string> locks = () => string.Concat(parent.GetComponentsInChildren<LobbyCard>().Select(c => c.Locked ? "L" : "-"));

            page.Populate(new LobbyLayoutConfig()
            {
                MachineName = new[] { "GoldRush", "Diamonds" }.Select(n => new LobbyLayoutConfig.Machine() { Name = n }).ToArray()
            });
            // Only card 5, the Diamonds machine named in the modifier's list, is locked.
            Assert.Equal("-----L--", locks());

            unlock.Machines.Add("All");
            // Adding "All" changes nothing until RefreshCardLocks runs; after that every card is
            // locked.
            Assert.Equal("-----L--", locks());
            page.RefreshCardLocks();
            Assert.Equal("LLLLLLLL", locks());
        }

        [Fact]
        public void WatchToEarnButtonFollowsTheAdEverySecondUntilDisabled()
        {
            UILogic ui = new GameObject("UI").AddComponent<UILogic>();
            new GameObject("Ads").AddComponent<IncentAdManager>();
            var watch = EngineLoop.AddToScene<WatchToEarnLobbyLogic>("WatchToEarn", w => w.WatchToEarnButton = Button("Watch"));
            GameObject button = watch.WatchToEarnButton.gameObject;
            EngineLoop.Frame(0);
            // With no ad available, the button starts hidden.
            Assert.False(button.activeSelf);

            AdNetwork.UserMayWatch = true;
            AdNetwork.RewardedAdReady = true;
            EngineLoop.Frame(0.5f);
            // The ad becomes available, yet the button stays hidden after half a second and
            // appears only once a full second has passed, so availability is rechecked on a
            // one-second cycle.
            Assert.False(button.activeSelf);
            EngineLoop.Frame(0.5f);
            Assert.True(button.activeSelf);
            EngineLoop.Frame(1);
            // The impression event is logged once even though another second passes while the
            // button is visible.
            Assert.Single(log.ToString().Split('\n'), l => l == "event watchToEarnButtonImpression: source=carousel");

            watch.WatchToEarnButton.Click();
            var dialog = (WatchToEarnDialog)ui.DialogManager.Current;
            Assert.Equal("carousel", dialog.Source);
            // Clicking opens the watch-to-earn dialog with source "carousel", marked as opened
            // from the lobby.
            Assert.True(dialog.FromLobby);

            AdNetwork.UserMayWatch = false;
            EngineLoop.Frame(1);
            // Once the user may no longer watch, the next check hides the button.
            Assert.False(button.activeSelf);

            watch.gameObject.SetActive(false);
            AdNetwork.UserMayWatch = true;
            EngineLoop.Frame(1);
            // With its object deactivated, the logic stops updating, so the button stays hidden
            // even after watching is allowed again.
            Assert.False(button.activeSelf);
        }
    }
}
