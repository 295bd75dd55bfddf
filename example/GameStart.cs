// The engine's part of the start: builds what the first scene held (a camera, the Managers object
// with its inspector values, blank placeholders where the scene had art or layout), then activates
// it, so that the scripts' Awake runs with their fields set, as under the engine.
using UnityEngine;

namespace Example
{
    public static class GameStart
    {
        // serverUrl: the game server's base URL, ending in "/".
        public static Managers Start(string serverUrl)
        {
            GameObject root = new GameObject("Managers");
            root.SetActive(false);
            // AnalyticsManager and GuildManager are added by hand here. The later GetComponent
            // calls for AppManager, DataManager, ScreenManager and the other managers expect those
            // components to be present on root already; if any were missing, its first field
            // assignment would throw.
            Managers managers = root.AddComponent<Managers>();
            root.AddComponent<AnalyticsManager>();
            root.AddComponent<GuildManager>();
            // The bootloader is the first scene's own: it keeps the managers across loads and
            // routes the first start, and goes with the first screen load, so that a restart is
            // routed by the reset screen alone.
            Startup startup = new GameObject("Startup").AddComponent<Startup>();
            startup.GlobalManagers = managers;

            // The camera lives under the Managers object, so that it outlasts each screen change.
            GameObject camera = Child(root, "Camera");
            camera.AddComponent<Camera>();
            // tk2dCamera sits beside the plain Camera on the same object, the object placed under
            // root.
            camera.AddComponent<tk2dCamera>();

            // Prefabs are kept under an inactive holder: out of the scene until instantiated.
            GameObject prefabs = Child(root, "Prefabs");
            // Children inherit this inactive state, so the objects parented here do not wake even
            // when root is activated. Each is a template whose Awake runs only in a copy made
            // later.
            prefabs.SetActive(false);

            // The development scene: its server given here, and its debug button shown.
            AppManager app = root.GetComponent<AppManager>();
            // Assigned while root is still inactive, so AppManager's Awake already sees the
            // development server and the shown reset button.
            app.DevUrl = serverUrl;
            app.ResetButtonActive = true;
            // The seven static data files as the scene listed them, assigned as one array.
            root.GetComponent<DataManager>().XmlUrl = new string[] {
                "assets/tutorial1.xml", "assets/missions.xml", "assets/cards.xml", "assets/items.xml",
                "assets/fusion.xml", "assets/codex.xml", "assets/levels.xml"
            };

            ScreenManager screens = root.GetComponent<ScreenManager>();
            // LoadingBG, ShadowBG and FadeToBlackBG are bare placeholders under the active root,
            // carrying a transform or a sliced sprite only.
            screens.LoadingBG = Child(root, "LoadingBG").transform;
            screens.ShadowBG = Child(root, "ShadowBG").AddComponent<tk2dSlicedSprite>();
            screens.FadeToBlackBG = Child(root, "FadeToBlackBG").AddComponent<tk2dSlicedSprite>();
            // A single level icon under the inactive holder serves as the shared template for
            // every card slot built below, passed in as levelIcon.
            tk2dSprite levelIcon = Child(prefabs, "LevelIcon").AddComponent<tk2dSprite>();
            // The nav bar goes under the active root, so it wakes at activation. Its war bond
            // popup is built under the inactive holder and attached afterwards.
            screens.MainNav = NavBar(root, levelIcon);
            screens.MainNav.WarBondPopup = WarBondPopup(prefabs);
            // TextPopup<Popup> gives the default info popup its Title and Detail labels.
            screens.DefaultInfoPopup = TextPopup<Popup>(prefabs, "InfoPopup");
            NotificationDisplay notice = Child(prefabs, "Notice").AddComponent<NotificationDisplay>();
            // Part adds each component on a new child of the notice's own object, so the frame and
            // the message are two separate children.
            notice.BackgroundFrame = Part<tk2dSlicedSprite>(notice, "Frame");
            notice.MessageSlot = Part<tk2dTextMesh>(notice, "Message");
            screens.NotifyTemplate = notice;
            screens.SpecialEventPopup = EventPopup(prefabs);
            screens.NewReportsPopup = ReportsPopup(prefabs);

            // The daily bonus popup is a template under the inactive holder. Its card, days and
            // crates are all children of it.
            DailyBonusPopup bonus = Child(prefabs, "DailyBonusPopup").AddComponent<DailyBonusPopup>();
            bonus.OKButton = Child(bonus.gameObject, "OKButton").AddComponent<tk2dButton>();
            bonus.Message = Child(bonus.gameObject, "Message").AddComponent<tk2dTextMesh>();
            bonus.DetailCard = Card<UICard>(prefabs, "DetailCard", levelIcon);
            bonus.Categories = new DailyBonusCategory[5];
            for (int day = 0; day < bonus.Categories.Length; day++) {
                // Children are named Day1 to Day5 while the array is indexed 0 to 4. For example,
                // index 2 holds the child named Day3.
                DailyBonusCategory category = Part<DailyBonusCategory>(bonus, "Day" + (day + 1));
                category.CheckMark = Part<tk2dSprite>(category, "CheckMark");
                category.Background = Part<tk2dSprite>(category, "Background");
                bonus.Categories[day] = category;
            }
            // A crate for each of the server's three rewards, in their order.
            for (int i = 0; i < 3; i++) {
                // Crate0, Crate1 and Crate2 take BonusIndex 0, 1 and 2, tying each crate to the
                // reward at the same position.
                Reward crate = Part<Reward>(bonus, "Crate" + i);
                crate.BonusIndex = i;
                crate.RewardAmountSlot = Part<tk2dTextMesh>(crate, "Amount");
                crate.RewardAmountShadowSlot = Part<tk2dTextMesh>(crate, "AmountShadow");
                crate.GoldSlot = Part<tk2dSprite>(crate, "Gold");
                crate.WarBondSlot = Part<tk2dSprite>(crate, "WarBond");
                crate.SalvagePointSlot = Part<tk2dSprite>(crate, "SalvagePoints");
                // Card<UICard> gives each crate its own card slot, built from the shared level
                // icon template.
                crate.CardSlot = Card<UICard>(crate.gameObject, "Card", levelIcon);
                crate.HighlightSlot = Child(crate.gameObject, "Highlight").transform;
                crate.CrateBackAnim = Part<tk2dAnimatedSprite>(crate, "CrateBack");
                crate.CrateFrontAnim = Part<tk2dAnimatedSprite>(crate, "CrateFrontAnim");
                crate.CrateFront = Part<tk2dSprite>(crate, "CrateFront");
                crate.CrateXRay = Part<tk2dSprite>(crate, "CrateXRay");
            }
            // Assigned only after the days and crates are wired, so the popup's fields are
            // complete before the Managers object wakes.
            screens.SelectBonusPopup = bonus;

            // The platform-link confirm and the linked profile it shows.
            AuthenticationManager authentication = root.GetComponent<AuthenticationManager>();
            // Unlike the other popups, this confirm popup is parented to root rather than the
            // inactive holder. It is therefore active and wakes with the managers.
            authentication.confPopup = TextPopup<Popup>(root, "ConfirmPopup");
            authentication.nameLabel = Part<tk2dTextMesh>(authentication.confPopup, "Name");
            authentication.trophyLabel = Part<tk2dTextMesh>(authentication.confPopup, "Trophies");
            authentication.starsLabel = Part<tk2dTextMesh>(authentication.confPopup, "Stars");

            AudioManager audio = root.GetComponent<AudioManager>();
            audio.musicSource = Child(root, "Music").AddComponent<AudioSource>();
            audio.musicSource2 = Child(root, "Music2").AddComponent<AudioSource>();
            audio.soundfxSource = Child(root, "SoundFX").AddComponent<AudioSource>();
            // Empty arrays take the place of the scene's sound, effect and sprite assets, so none
            // of these are loaded.
            audio.SoundBank = new AudioClip[0];
            root.GetComponent<EffectsManager>().SkillEffects = new Transform[0];

            SpriteManager sprites = root.GetComponent<SpriteManager>();
            sprites.UICollectionData = new tk2dSpriteCollectionData[0];
            sprites.CardCollectionData = new tk2dSpriteCollectionData[0];
            sprites.AnimationPoolTemplates = new tk2dAnimatedSprite[0];

            TutorialManager tutorial = root.GetComponent<TutorialManager>();
            TutorialMessage message = Child(prefabs, "TutorialMessage").AddComponent<TutorialMessage>();
            message.OKButton = Child(message.gameObject, "OKButton").AddComponent<tk2dButton>();
            message.CloseButton = Child(message.gameObject, "CloseButton").AddComponent<tk2dButton>();
            message.DetailTextSlot = Part<TextLabel>(message, "Detail");
            message.ConfirmDisable = Child(prefabs, "TutorialConfirmDisable").AddComponent<TutorialConfirmDisable>();
            tutorial.MessagePopup = message;
            tutorial.DragPrompt = Child(prefabs, "TutorialDragPrompt").AddComponent<TutorialDragPrompt>();
            tutorial.ArrowPrompt = Child(prefabs, "TutorialArrowPrompt").AddComponent<TutorialArrowPrompt>();

            LoggingManager logging = root.GetComponent<LoggingManager>();
            // With no tiers and no channels listed, the logger is given nothing to enable.
            logging.ActiveTiers = new TTier[0];
            logging.ActiveChannels = new TChannel[0];

            // Activation runs Awake on root's components and on its active children, with every
            // field already set. Objects under the inactive Prefabs holder still stay asleep.
            root.SetActive(true);
            return managers;
        }

        // The nav bar and what its scripts dereference: buttons, labels and the achievement popup with
        // its labels and card reward.
        static NavBar NavBar(GameObject root, tk2dSprite levelIcon)
        {
            // The nav bar object is made under root, and every button and label below becomes a
            // direct child of it.
            GameObject go = Child(root, "MainNav");
            NavBar nav = go.AddComponent<NavBar>();
            nav.HomeButton = Child(go, "HomeButton").AddComponent<tk2dSprite>();
            nav.MissionsButton = Child(go, "MissionsButton").AddComponent<tk2dSprite>();
            nav.HuntingButton = Child(go, "HuntingButton").AddComponent<tk2dSprite>();
            nav.StoreButton = Child(go, "StoreButton").AddComponent<tk2dSprite>();
            nav.UpgradeButton = Child(go, "UpgradeButton").AddComponent<tk2dSprite>();
            nav.GuildButton = Child(go, "GuildButton").AddComponent<tk2dSprite>();
            nav.DebugButton = Child(go, "DebugButton").AddComponent<tk2dSprite>();
            nav.AchievementButton = Child(go, "AchievementButton").AddComponent<tk2dSprite>();
            // The effect is stored as a bare transform, with no sprite component attached.
            nav.AchieventButtonEffect = Child(go, "AchievementButtonEffect").transform;
            nav.GoldText = Child(go, "GoldText").AddComponent<tk2dTextMesh>();
            nav.WarBondText = Child(go, "WarBondText").AddComponent<tk2dTextMesh>();
            // The achievement popup is a child of the nav bar itself, so it is active and wakes
            // together with the nav bar.
            AchievementPopup achievements = Child(go, "AchievementPopup").AddComponent<AchievementPopup>();
            achievements.achievementList = Part<AchievementList>(achievements, "AchievementList");
            achievements.NameLabel = Part<tk2dTextMesh>(achievements, "NameLabel");
            achievements.DescriptionLabel = Part<tk2dTextMesh>(achievements, "DescriptionLabel");
            achievements.GoldLabel = Part<tk2dTextMesh>(achievements, "GoldLabel");
            achievements.WarBondLabel = Part<tk2dTextMesh>(achievements, "WarBondLabel");
            achievements.Portrait = Part<tk2dSprite>(achievements, "Portrait");
            achievements.ViewAchievementButton = Part<tk2dButton>(achievements, "ViewAchievementButton");
            // The card reward is an InventoryCard, built by the same Card helper as the UICard
            // slots.
            achievements.CardReward = Card<InventoryCard>(achievements.gameObject, "CardReward", levelIcon);
            achievements.navBar = nav;
            nav.AchievementPopup = achievements;
            return nav;
        }

        // The war bond popup: its grid of the app store's products, a tile for each, and the gears
        // shown while the products or a purchase are awaited.
        static BuyWarBondPopup WarBondPopup(GameObject prefabs)
        {
            // Built under the inactive holder, so the popup and all of its parts stay asleep until
            // they are copied.
            BuyWarBondPopup popup = Child(prefabs, "BuyWarBondPopup").AddComponent<BuyWarBondPopup>();
            popup.Gears = Part<SpinningGears>(popup, "Gears");
            // The two gear sprites are children of the SpinningGears object, not of the popup.
            popup.Gears.LoadingGearLarge = Part<tk2dSprite>(popup.Gears, "LargeGear");
            popup.Gears.LoadingGearSmall = Part<tk2dSprite>(popup.Gears, "SmallGear");
            popup.BuyButton = Part<tk2dButton>(popup, "BuyButton");
            popup.storeGrid = Part<StoreGrid>(popup, "StoreGrid");
            // The grid is one row of three cells, each 220 by 260.
            popup.storeGrid.gridRows = 1;
            popup.storeGrid.gridCols = 3;
            popup.storeGrid.cellWidth = 220;
            popup.storeGrid.cellHeight = 260;
            StoreGridBox tile = Part<StoreGridBox>(popup.storeGrid, "Tile");
            // The tile carries a sprite on its own object in addition to its Image child and the
            // other part sprites.
            tile.gameObject.AddComponent<tk2dSprite>();
            tile.image = Part<tk2dSprite>(tile, "Image");
            tile.wbIcon = Part<tk2dSprite>(tile, "WarBondIcon");
            tile.costIcon = Part<tk2dSprite>(tile, "CostIcon");
            tile.discountRibbon = Part<tk2dSprite>(tile, "DiscountRibbon");
            tile.specialIcon = Part<tk2dSprite>(tile, "SpecialIcon");
            tile.timeLeftRibbon = Part<tk2dSprite>(tile, "TimeLeftRibbon");
            tile.blackOut = Part<tk2dSprite>(tile, "BlackOut");
            tile.titleLabel = Part<tk2dTextMesh>(tile, "Title");
            tile.costLabel = Part<tk2dTextMesh>(tile, "Cost");
            tile.discountLabel = Part<tk2dTextMesh>(tile, "Discount");
            // The tile given as gridElement is the grid's template element.
            popup.storeGrid.gridElement = tile;
            return popup;
        }

        // The special event: its time left, as text and as a bar, and the bounds of its banner.
        static EventPopup EventPopup(GameObject prefabs)
        {
            EventPopup popup = Child(prefabs, "EventPopup").AddComponent<EventPopup>();
            popup.time = Part<tk2dTextMesh>(popup, "Time");
            popup.timeBar = Part<ProgressBar>(popup, "TimeBar");
            popup.timeBar.Label = Part<tk2dTextMesh>(popup.timeBar, "Label");
            popup.timeBar.Gauge = Part<GaugeBar>(popup.timeBar, "Gauge");
            popup.timeBar.Gauge.Gauge = Part<tk2dSlicedSprite>(popup.timeBar.Gauge, "Bar");
            // The refresh interval is 1. The banner bounds are 440 by 160.
            popup.refreshInterval = 1;
            popup.boundX = 440;
            popup.boundY = 160;
            return popup;
        }

        // The new battle reports: a list of them, each with its revenge button and the popups that
        // button may open first.
        static BattleReportsPopup ReportsPopup(GameObject prefabs)
        {
            BattleReportsPopup popup = Child(prefabs, "NewReportsPopup").AddComponent<BattleReportsPopup>();
            NewReportsList list = Part<NewReportsList>(popup, "Reports");
            // The list is one column of three rows, each cell 500 by 90. The None label is a child
            // of the list.
            list.gridRows = 3;
            list.gridCols = 1;
            list.cellWidth = 500;
            list.cellHeight = 90;
            list.none = Part<tk2dTextMesh>(list, "None");
            ReportBox box = Part<ReportBox>(list, "Report");
            box.icon = Part<tk2dSprite>(box, "Icon");
            box.nameLabel = Part<tk2dTextMesh>(box, "Name");
            box.itemIcon = Part<tk2dSprite>(box, "ItemIcon");
            box.spIcon = Part<tk2dSprite>(box, "SPIcon");
            box.spText = Part<tk2dTextMesh>(box, "SP");
            box.trophyIcon = Part<tk2dSprite>(box, "TrophyIcon");
            box.trophyText = Part<tk2dTextMesh>(box, "Trophies");
            box.timeLabel = Part<tk2dTextMesh>(box, "Time");
            box.revengeButton = Part<tk2dButton>(box, "RevengeButton");
            // The protection and refill popups are made under the holder rather than under the
            // box. The box only keeps references to them.
            box.protectionPopup = Child(prefabs, "LoseProtectionPopup").AddComponent<LoseProtectionPopup>();
            box.refillPopup = Child(prefabs, "StaminaRefillPopup").AddComponent<StaminaRefillPopup>();
            box.refillPopup.WarBondSlot = Part<tk2dTextMesh>(box.refillPopup, "WarBonds");
            // TextPopup<ConfirmPopup> builds the refill's confirm popup as a child of the refill
            // popup.
            box.refillPopup.confirmPopup = TextPopup<ConfirmPopup>(box.refillPopup.gameObject, "ConfirmPopup");
            list.gridElement = box;
            return popup;
        }

        // A popup whose code sets its title and message.
        static T TextPopup<T>(GameObject parent, string name) where T : Popup
        {
            // The constraint T : Popup makes TitleTextSlot and DetailTextSlot reachable. Any Popup
            // subtype gets the same two labels.
            T popup = Child(parent, name).AddComponent<T>();
            popup.TitleTextSlot = Part<TextLabel>(popup, "Title");
            popup.DetailTextSlot = Part<TextLabel>(popup, "Detail");
            return popup;
        }

        // A card slot: its frame, picture, type icon and numbers, what it builds its level icons
        // from on waking, and no skill slots. Screens' scenes hold card slots of the same parts.
        public static T Card<T>(GameObject parent, string name, tk2dSprite levelIcon) where T : UICard
        {
            // A card slot gets five part children and a LevelIcons child as the centre for its
            // icons.
            T card = Child(parent, name).AddComponent<T>();
            card.FrameSlot = Part<tk2dSprite>(card, "Frame");
            card.PictureSlot = Part<tk2dSprite>(card, "Picture");
            card.CardTypeIconSlot = Part<tk2dSprite>(card, "TypeIcon");
            card.AttackNumberSlot = Part<tk2dTextMesh>(card, "Attack");
            card.HealthNumberSlot = Part<tk2dTextMesh>(card, "Health");
            card.LevelIconTemplate = levelIcon;
            card.LevelIconsCenter = Child(card.gameObject, "LevelIcons").transform;
            // An empty SkillSlots array gives the card no skill slots at all.
            card.SkillSlots = new SkillDisplay[0];
            return card;
        }

        /// <summary>
        /// Part creates a named child under the owner's object and returns the component it adds
        /// there. Each call makes a new child, even when the name is repeated.
        /// </summary>
        static T Part<T>(Component owner, string name) where T : Component
        {
            return Child(owner.gameObject, name).AddComponent<T>();
        }

        static GameObject Child(GameObject parent, string name)
        {
            // A new GameObject is active itself, so its effective state follows its parent. For
            // example, one placed under Prefabs stays inactive.
            GameObject child = new GameObject(name);
            // Setting transform.parent keeps the world position. Every object here is created at
            // the origin and never moved, so each local position stays zero.
            child.transform.parent = parent.transform;
            return child;
        }
    }
}
