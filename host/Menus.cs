/*
 * Builds the Splash and Home scenes, plus the objects every playing scene shares. BuildCommon
 * fills Config, the purchase product list, leaderboards, achievements and sound clips; Location
 * also calls it. BuildHome builds the canvas, then the settings, coins, ships, help and exit
 * widgets, and wires them into HomeWidget with its own fields and buttons. Coins is built before
 * ships because the ships widget keeps a reference to it. Positions are screen pixels on the 1280
 * by 720 canvas made by Canvas.
 */
using System.Linq;
using FenneRa;
using FenneRa.Iap;
using FenneRa.Progress;
using Game;
using UI;
using UI.Home;
using Core.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The Splash and Home scenes, built with the objects and field values their scripts read.
    /// </summary>
    public static class Menus
    {
        /// <summary>
        /// Location's ship, corpse and fleet arrays and the ships store elements all have this many
        /// entries; config.shipPrices holds four values to match.
        /// </summary>
        public const int SHIP_TYPES = 4;

        public static void BuildSplash()
        {
            Build.Camera();
            // The splash is given a duration of 2.
            Build.Object<Splash>("Splash").duration = 2f;
            // The logo takes Image's defaults: 60 by 60 pixels at the screen centre.
            Build.Image("Logo", Build.Object<Canvas>("SplashCanvas").transform);
        }

        /// <summary>The objects every playing scene holds: Config, the SDK, the purchases resolver and the sound player.</summary>
        public static void BuildCommon()
        {
            var config = Build.Object<Config>("Config");
            // Eight ship colours match the eight swatches BuildShips lays out. Each hex value goes
            // through Build.Rgb.
            config.shipsColors = new[] { 0xE84A5F, 0xFF847C, 0xFECEA8, 0x99B898, 0x2A9D8F, 0x5E81AC, 0xB48EAD, 0xF4D35E }.Select(Build.Rgb).ToArray();
            config.foodColors = new[] { 0x9BE564, 0xD7F75B, 0xE9C46A, 0x7FDEFF }.Select(Build.Rgb).ToArray();
            // There is one price per ship type, and the first is 0.
            config.shipPrices = new[] { 0, 1000, 3000, 8000 };
            // These three fractions add up to 1.
            config.staticFoodDistribution = new[] { 0.5f, 0.3f, 0.2f };

            var sdk = Build.Object<FenneRaInstance>("FenneRa").gameObject;
            // Only index 0, remove_ads, is non-consumable. The order matches the productIndex
            // values BuildCoins gives its CoinsPanels, so item 0 there is remove_ads.
            var products = new[] { "remove_ads", "coins_7000", "coins_25000", "coins_45000", "coins_100000", "coins_175000" }
                .Select((id, i) => new Purchaser.ProductInfo { productId = id, productType = i == 0 ? ProductType.NonConsumable : ProductType.Consumable }).ToArray();
            var purchaser = sdk.GetComponent<Purchaser>();
            // The same array serves the test, Android and iOS product lists.
            purchaser.testProductsIds = products;
            purchaser.androidProductIds = products;
            purchaser.iosProductIds = products;
            var progress = sdk.GetComponent<ProgressManager>();
            progress.androidLeaderboards = new[] { "scores", "fleet_size", "killed_ships", "destroyed_fleets" };
            // iOS gets the same array instance as Android, not a copy, so a change made through
            // one is seen by the other.
            progress.iosLeaderboards = progress.androidLeaderboards;
            progress.achievements = new[] { new Achievement { name = "FirstPlace" } };

            Build.Object<PurchasesResolver>("PurchasesResolver");
            var sound = Build.Object<SoundPlayer>("SoundPlayer");
            sound.mute = false;
            sound.rotationSound = new AudioClip(SoundPlayer.ROTATION, 0.3f);
            sound.shootSound = new AudioClip(SoundPlayer.SHOOT, 0.2f);
            sound.weaponBackSound = new AudioClip(SoundPlayer.WEAPON_BACK, 0.2f);
            sound.killSound = new AudioClip(SoundPlayer.KILL, 0.4f);
            sound.gameOverSound = new AudioClip(SoundPlayer.GAME_OVER, 1.5f);
            sound.eatStaticFoodSound = new AudioClip(SoundPlayer.EAT_STATIC_FOOD, 0.2f);
            sound.eatMovingFoodSound = new AudioClip(SoundPlayer.EAT_MOVING_FOOD, 0.2f);
            sound.eatShipFoodSound = new AudioClip(SoundPlayer.EAT_SHIP_FOOD, 0.2f);
        }

        public static Transform Canvas(string name)
        {
            // The canvas is 1280 by 720, centred at 640, 360, so its rect covers pixels 0 to 1280
            // by 0 to 720, where Build.Ui places its children.
            var canvas = Build.Ui(name, null, 640, 360, 1280, 720);
            canvas.AddComponent<Canvas>();
            // The scaler's reference resolution is 1920 by 1080, even though the canvas rect is
            // 1280 by 720.
            canvas.AddComponent<CanvasScaler>().referenceResolution = new Vector2(1920, 1080);
            canvas.AddComponent<Core.UI.CanvasFitter>();
            return canvas.transform;
        }

        public static void BuildHome()
        {
            Build.Camera();
            BuildCommon();
            var canvas = Canvas("Canvas");

            // Every sub-widget is created before the home widget's fields are filled in below.
            var home = Build.Ui<HomeWidget>("HomeWidget", canvas);
            var settings = BuildSettings(canvas);
            var coins = BuildCoins(canvas);
            var ships = BuildShips(canvas, coins);
            // Help, exit and the widgets built above all start inactive; only the home widget is
            // active.
            var help = Build.Ui<HelpWidget>("HelpWidget", canvas, active: false);
            help.okButton = Build.Button("HelpOkButton", help.transform, help.Close).gameObject;
            // The OK and Play buttons in help both call Close.
            help.playButton = Build.Button("HelpPlayButton", help.transform, help.Close).gameObject;
            Build.Button("PrivacyPolicyButton", help.transform, help.ShowPP);
            var exit = Build.Ui<ExitPopup>("ExitPopup", canvas, active: false);
            Build.Text("ExitQuestion", exit.transform, "Exit the game?");
            Build.Button("ExitOkButton", exit.transform, exit.OnOkButtonClick);
            Build.Button("ExitCloseButton", exit.transform, exit.Close);

            home.settingsWidget = settings;
            home.shipsWidget = ships;
            home.coinsWidget = coins;
            home.helpWidget = help;
            home.exitPopup = exit;
            var t = home.transform;
            home.nickname = Build.Ui<InputField>("Nickname", t, 640, 600);
            // The end-edit listener is also what Player's "type" command fires after setting the
            // text.
            home.nickname.onEndEdit.AddListener(home.OnNickNameEndEdit);
            // Coins, last scores and best scores all take the default centre position.
            home.coins = Build.Text("Coins", t);
            home.lastScores = Build.Text("LastScores", t);
            home.bestScores = Build.Text("BestScores", t);
            home.startBiggerButton = Build.Button("StartBiggerButton", t, home.OnStartBiggerButtonClick).gameObject;
            Build.Button("PlayButton", t, home.OnPlayButtonClick);
            Build.Button("SettingsButton", t, home.OnSettingsButtonClick);
            Build.Button("StoreButton", t, home.OnStoreButtonClick);
            Build.Button("ShipsButton", t, home.OnShipsButtonClick);
            Build.Button("HelpButton", t, home.OnHelpButtonClick);
            Build.Button("LeaderboardButton", t, home.OnLeaderboardButtonClick);
        }

        private static TwoStatePanel Panel(string name, Transform parent)
        {
            // The first-state image starts active and the second inactive, so a new panel shows
            // its first state.
            var panel = Build.Ui<TwoStatePanel>(name, parent);
            panel.firstStateImage = Build.Image(name + "First", panel.transform);
            panel.secondStateImage = Build.Image(name + "Second", panel.transform, active: false);
            return panel;
        }

        private static SettingsWidget BuildSettings(Transform canvas)
        {
            var settings = Build.Ui<SettingsWidget>("SettingsWidget", canvas, active: false);
            var t = settings.transform;
            settings.lockPanel = Panel("LockPanel", t);
            settings.stickLayoutPanel = Panel("StickLayoutPanel", t);
            settings.controlPanel = Panel("ControlPanel", t);
            settings.stickPanel = Panel("StickPanel", t);
            settings.autoFirePanel = Panel("AutoFirePanel", t);
            // The three switchers react to pointer release, not press.
            Build.Trigger(Build.Image("ControlsSwitcher", t).gameObject, EventTriggerType.PointerUp, settings.OnControlsSwitcherTouchUp);
            Build.Trigger(Build.Image("HandSwitcher", t).gameObject, EventTriggerType.PointerUp, settings.OnHandSwitcherTouchUp);
            Build.Trigger(Build.Image("AutoFireSwitcher", t).gameObject, EventTriggerType.PointerUp, settings.OnAutoFireSwitcherTouchUp);
            Build.Button("SettingsOkButton", t, settings.OnOKButtonClicked);
            return settings;
        }

        private static CoinsWidget BuildCoins(Transform canvas)
        {
            var coins = Build.Ui<CoinsWidget>("CoinsWidget", canvas, active: false);
            var t = coins.transform;
            coins.coins = Build.Text("StoreCoins", t);
            string[] items = { "RemoveAdsItem", "Coins7000", "Coins25000", "Coins45000", "Coins100000", "Coins175000" };
            for (int i = 0; i < items.Length; i++)
                Build.Image(items[i], t, 200 + i * 160, 360, 150, 200).gameObject.AddComponent<CoinsPanel>().productIndex = i;
            // This searches the widget's direct children by name. First throws if there is no
            // match, but the loop above always created that item.
            coins.removeAdsItem = t.Cast<Transform>().First(c => c.name == "RemoveAdsItem").gameObject;
            coins.restorePurchasesButton = Build.Button("RestoreButton", t, coins.RestorePurchases).gameObject;
            Build.Button("CoinsCloseButton", t, coins.OnCloseButtonClicked);
            return coins;
        }

        private static ShipsWidget BuildShips(Transform canvas, CoinsWidget coinsWidget)
        {
            var ships = Build.Ui<ShipsWidget>("ShipsWidget", canvas, active: false);
            var t = ships.transform;
            ships.coinsWidget = coinsWidget;
            ships.coins = Build.Text("ShipsCoins", t);
            var scroll = Build.Ui<Core.UI.FishEyeScrollViewEffect>("ShipsScroll", t, 640, 400, 1200, 300);
            scroll.selector = Build.Image("ShipSelector", t, 640, 400, 260, 260).transform;
            // The scroll rect's part: the content follows the pointer along x while dragged.
            float dragStartPointer = 0f, dragStartContent = 0f;
            Build.Trigger(scroll.gameObject, EventTriggerType.BeginDrag, () =>
            {
                // Player's drag command sends BeginDrag before moving the pointer, so this records
                // where the press left it.
                dragStartPointer = Input.mousePosition.x;
                dragStartContent = scroll.transform.position.x;
                scroll.BeginDrag();
            });
            Build.Trigger(scroll.gameObject, EventTriggerType.Drag, () =>
                scroll.transform.position = new Vector3(dragStartContent + Input.mousePosition.x - dragStartPointer, scroll.transform.position.y));
            Build.Trigger(scroll.gameObject, EventTriggerType.EndDrag, scroll.EndDrag);
            ships.shipScrollView = scroll;
            ships.shipElements = new ShipStoreElement[SHIP_TYPES];
            for (int i = 0; i < SHIP_TYPES; i++)
            {
                // Elements sit at x = 640 + i * 300, that is 640, 940, 1240 and 1540. They are
                // children of the scroll, so dragging it moves them.
                var e = Build.Ui<ShipStoreElement>("Ship" + i, scroll.transform, 640 + i * 300, 400, 240, 240);
                e.elementIndex = i;
                e.imageIcon = Build.Image("Ship" + i + "Icon", e.transform, 640 + i * 300, 400, 200, 200);
                e.pricePanel = Build.Image("Ship" + i + "PricePanel", e.transform, 640 + i * 300, 300, 120, 40);
                e.priceText = Build.Text("Ship" + i + "Price", e.pricePanel.transform, "", 640 + i * 300, 300);
                // The selected-lock icon starts hidden, while the ordinary lock starts shown.
                e.selectedLockIcon = Build.Image("Ship" + i + "SelectedLock", e.transform, 640 + i * 300, 400, 60, 60, false);
                e.ordinaryLockIcon = Build.Image("Ship" + i + "Lock", e.transform, 640 + i * 300, 400);
                ships.shipElements[i] = e;
            }
            var confirm = Build.Ui<ConfirmPopup>("ConfirmPopup", canvas, active: false);
            Build.Text("ConfirmQuestion", confirm.transform, "Buy this ship?");
            Build.Button("ConfirmOkButton", confirm.transform, confirm.OnOKButtonClick);
            Build.Button("ConfirmCancelButton", confirm.transform, confirm.OnCancelButtonClick);
            ships.confirmPopup = confirm;
            // The panel is 8 * 60 = 480 pixels wide, centred at 640, so it spans 400 to 880.
            var colorsPanel = Build.Ui("ColorsPanel", t, 640, 120, 8 * 60, 60);
            ships.colors = new Image[8];
            ships.colorSelectors = new Image[8];
            for (int i = 0; i < 8; i++)
            {
                // Swatches at 430 + i * 60, each 50 wide, run from 405..455 to 825..875, inside
                // the panel. Each 56-pixel selector starts hidden over its swatch.
                ships.colors[i] = Build.Image("Color" + i, colorsPanel.transform, 430 + i * 60, 120, 50, 50);
                ships.colorSelectors[i] = Build.Image("ColorSelector" + i, colorsPanel.transform, 430 + i * 60, 120, 56, 56, false);
            }
            // The pointer events go to the panel as a whole, not to each swatch.
            Build.Trigger(colorsPanel, EventTriggerType.PointerDown, ships.OnColorsPanelPointerDown);
            Build.Trigger(colorsPanel, EventTriggerType.Drag, ships.OnColorsPanelPointerDrag);
            Build.Trigger(colorsPanel, EventTriggerType.PointerUp, ships.OnColorsPanelPointerUp);
            ships.buyButton = Build.Button("BuyButton", t, ships.OnBuyButtonClick, 640, 220);
            Build.Button("ScrollLeftButton", t, ships.OnScrollShipsLeftButtonClick, 100, 400);
            Build.Button("ScrollRightButton", t, ships.OnScrollShipsRightButtonClick, 1180, 400);
            Build.Button("ShipsCloseButton", t, ships.OnCloseButtonClicked);
            return ships;
        }
    }
}
