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
            Startup startup = root.AddComponent<Startup>();
            Managers managers = root.AddComponent<Managers>();
            root.AddComponent<AnalyticsManager>();
            root.AddComponent<GuildManager>();
            startup.GlobalManagers = managers;

            // The camera lives under the Managers object, so that it outlasts each screen change.
            GameObject camera = Child(root, "Camera");
            camera.AddComponent<Camera>();
            camera.AddComponent<tk2dCamera>();

            // Prefabs are kept under an inactive holder: out of the scene until instantiated.
            GameObject prefabs = Child(root, "Prefabs");
            prefabs.SetActive(false);

            root.GetComponent<AppManager>().DevUrl = serverUrl;
            root.GetComponent<DataManager>().XmlUrl = new string[] {
                "assets/tutorial1.xml", "assets/missions.xml", "assets/cards.xml", "assets/items.xml",
                "assets/fusion.xml", "assets/codex.xml", "assets/levels.xml"
            };

            ScreenManager screens = root.GetComponent<ScreenManager>();
            screens.LoadingBG = Child(root, "LoadingBG").transform;
            screens.ShadowBG = Child(root, "ShadowBG").AddComponent<tk2dSlicedSprite>();
            screens.FadeToBlackBG = Child(root, "FadeToBlackBG").AddComponent<tk2dSlicedSprite>();
            screens.MainNav = NavBar(root);
            DailyBonusPopup bonus = Child(prefabs, "DailyBonusPopup").AddComponent<DailyBonusPopup>();
            bonus.OKButton = Child(bonus.gameObject, "OKButton").AddComponent<tk2dButton>();
            bonus.Message = Child(bonus.gameObject, "Message").AddComponent<tk2dTextMesh>();
            UICard card = Child(prefabs, "DetailCard").AddComponent<UICard>();
            card.LevelIconTemplate = Child(prefabs, "LevelIcon").AddComponent<tk2dSprite>();
            card.LevelIconsCenter = Child(card.gameObject, "LevelIcons").transform;
            bonus.DetailCard = card;
            bonus.Categories = new DailyBonusCategory[0];
            screens.SelectBonusPopup = bonus;

            root.GetComponent<AuthenticationManager>().confPopup = Child(root, "ConfirmPopup").AddComponent<Popup>();

            AudioManager audio = root.GetComponent<AudioManager>();
            audio.musicSource = Child(root, "Music").AddComponent<AudioSource>();
            audio.musicSource2 = Child(root, "Music2").AddComponent<AudioSource>();
            audio.soundfxSource = Child(root, "SoundFX").AddComponent<AudioSource>();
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
            tutorial.MessagePopup = message;
            tutorial.DragPrompt = Child(prefabs, "TutorialDragPrompt").AddComponent<TutorialDragPrompt>();
            tutorial.ArrowPrompt = Child(prefabs, "TutorialArrowPrompt").AddComponent<TutorialArrowPrompt>();

            LoggingManager logging = root.GetComponent<LoggingManager>();
            logging.ActiveTiers = new TTier[0];
            logging.ActiveChannels = new TChannel[0];

            root.SetActive(true);
            return managers;
        }

        // The nav bar and what its scripts dereference: buttons, labels and the achievement popup with
        // its labels and card reward.
        static NavBar NavBar(GameObject root)
        {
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
            nav.AchieventButtonEffect = Child(go, "AchievementButtonEffect").transform;
            nav.GoldText = Child(go, "GoldText").AddComponent<tk2dTextMesh>();
            nav.WarBondText = Child(go, "WarBondText").AddComponent<tk2dTextMesh>();
            AchievementPopup achievements = Child(go, "AchievementPopup").AddComponent<AchievementPopup>();
            achievements.achievementList = Child(achievements.gameObject, "AchievementList").AddComponent<AchievementList>();
            achievements.NameLabel = Child(achievements.gameObject, "NameLabel").AddComponent<tk2dTextMesh>();
            achievements.DescriptionLabel = Child(achievements.gameObject, "DescriptionLabel").AddComponent<tk2dTextMesh>();
            achievements.GoldLabel = Child(achievements.gameObject, "GoldLabel").AddComponent<tk2dTextMesh>();
            achievements.WarBondLabel = Child(achievements.gameObject, "WarBondLabel").AddComponent<tk2dTextMesh>();
            achievements.Portrait = Child(achievements.gameObject, "Portrait").AddComponent<tk2dSprite>();
            achievements.ViewAchievementButton = Child(achievements.gameObject, "ViewAchievementButton").AddComponent<tk2dButton>();
            InventoryCard reward = Child(achievements.gameObject, "CardReward").AddComponent<InventoryCard>();
            reward.LevelIconTemplate = Child(reward.gameObject, "LevelIcon").AddComponent<tk2dSprite>();
            reward.LevelIconsCenter = Child(reward.gameObject, "LevelIcons").transform;
            reward.SkillSlots = new SkillDisplay[0];
            achievements.CardReward = reward;
            achievements.navBar = nav;
            nav.AchievementPopup = achievements;
            return nav;
        }

        static GameObject Child(GameObject parent, string name)
        {
            GameObject child = new GameObject(name);
            child.transform.parent = parent.transform;
            return child;
        }
    }
}
