// The host's part of Unity's scene files: for each scene name the game loads, the objects that
// scene holds, made of the game's own components. Serialized fields that the scene would have
// filled with a label, image, button or panel get a blank placeholder named after the field.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static readonly Assembly Game = typeof(Loading).Assembly;

    public static void Install()
    {
        Engine.SceneBuilder = Build;
        Engine.ComponentAdded = Fill;
    }

    static void Build(string name)
    {
        Camera();
        if (name == "Loading" || name == "LoadingPVP" || name == "LoadingARENA") BuildLoading(name);
        else if (name == "Home" || name == "home") BuildHome();
        else if (!BuildLevel(name)) Debug.LogError("The host has no scene " + name);
        Link();
    }

    static void Camera()
    {
        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0f, 0f, -10f);
        camera.AddComponent<Camera>().orthographicSize = 5f;
    }

    /// <summary>A scene object holding the given game components, their fields filled with placeholders.</summary>
    static GameObject Make(string name, params Type[] components)
    {
        GameObject go = new GameObject(name);
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }

    static T Make<T>(string name) where T : Component { return Make(name, typeof(T)).GetComponent<T>(); }

    static Sprite Blank() { return Sprite.Create(new Texture2D(100, 100), new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f)); }

    /// <summary>Blank sprites standing for the art a sprite list holds.</summary>
    static Sprite[] Sprites(string name, int count)
    {
        Sprite[] sprites = new Sprite[count];
        for (int i = 0; i < count; i++)
        {
            sprites[i] = Blank();
            sprites[i].name = name + i;
        }
        return sprites;
    }

    static TextAsset Data(string path) { return (TextAsset)Resources.Load(path, typeof(TextAsset)); }

    /// <summary>A field of a game component, private ones included.</summary>
    static T Get<T>(object component, string field)
    {
        return (T)component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(component);
    }

    /// <summary>Gives a placeholder the number of children the scene's list holds (a panel per quest, a button per level...).</summary>
    static Transform Rows(Transform list, int count)
    {
        if (count > 0) list.GetChild(count - 1);
        return list;
    }

    /// <summary>
    /// Points the scene's game components' empty fields that name another game component at the
    /// one the scene holds, as the scene file's references would.
    /// </summary>
    static void Link()
    {
        foreach (MonoBehaviour c in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>(true))
        {
            for (Type t = c.GetType(); t != null && t.Assembly == Game; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!typeof(MonoBehaviour).IsAssignableFrom(f.FieldType) || f.FieldType.Assembly != Game) continue;
                    if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
                    if (f.GetValue(c) is UnityEngine.Object current && current != null) continue;
                    UnityEngine.Object found = UnityEngine.Object.FindObjectOfType(f.FieldType);
                    if (found != null) f.SetValue(c, found);
                }
            }
        }
    }

    /// <summary>
    /// Fills a game component's empty serialized fields of engine types with blank placeholders, as
    /// the scene's objects would: a child named after the field holding what the field asks for.
    /// </summary>
    static void Fill(Component c)
    {
        if (c is SpriteRenderer renderer && renderer.sprite == null) renderer.sprite = Blank();
        if (c is Image image && image.sprite == null) image.sprite = Blank();
        if (c is InputField input && input.placeholder == null) input.placeholder = Label(c.transform, "Placeholder");
        if (c.GetType().Assembly != Game) return;
        for (Type t = c.GetType(); t != null && t.Assembly == Game; t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
                if (f.GetValue(c) is UnityEngine.Object current && current != null) continue;
                object value = Placeholder(c.transform, f.Name, f.FieldType);
                if (value != null) f.SetValue(c, value);
            }
        }
    }

    static object Placeholder(Transform owner, string name, Type type)
    {
        if (type == typeof(GameObject)) return Engine.NewPlaceholder(name, owner);
        if (type == typeof(Sprite)) return Blank();
        if (type == typeof(Transform)) return Engine.NewPlaceholder(name, owner).transform;
        if (typeof(Component).IsAssignableFrom(type) && type.Assembly != Game && !type.IsAbstract)
            return Engine.NewPlaceholder(name, owner).GetComponent(type);
        return null;
    }

    // ---- Loading ----

    static void BuildLoading(string name)
    {
        GameObject loading = Make("Loading", typeof(Animator), typeof(Loading));
        // The PvP and arena loading screens start the load from their own (faked) progress.
        if (name == "Loading") loading.AddComponent<LoadingAnimation>();
        loading.GetComponent<Loading>().tips_sprite = new List<Sprite>(Sprites("tip", 7));
        PreloadPrefabs preload = Make<PreloadPrefabs>("PreloadPrefabs");
        typeof(PreloadPrefabs).GetField("DontDestroyPrefabs", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(preload, new[] { Managers() });
    }

    /// <summary>The wallet labels (StaticFuntion) and the guide tour its Start begins (GuideLine).</summary>
    static void Wallet()
    {
        GuideLine guide = Make<GuideLine>("GuideLine");
        guide.Guideline1 = Steps(guide.transform, 12);
        guide.Guideline10 = Steps(guide.transform, 4);
        StaticFuntion wallet = Make<StaticFuntion>("StaticFuntion");
        wallet.gold_effect = RewardEffect("gold_effect");
        wallet.gem_effect = RewardEffect("gem_effect");
    }

    /// <summary>
    /// The prefab of the icons that fly to the wallet when a reward is paid (GoldGemEffect): six
    /// flying icons, each on a short path, and one that stays.
    /// </summary>
    static GameObject RewardEffect(string name)
    {
        GameObject effect = Engine.NewPrefab(name);
        effect.AddComponent<GoldGemEffect>()._cuver = new AnimationCurve();
        // The destination is the wallet's icon, given when the effect is spawned.
        UnityEngine.Object.DestroyImmediate(effect.transform.Find("destination").gameObject);
        for (int i = 0; i < 7; i++)
        {
            GameObject icon = new GameObject("icon" + i);
            icon.transform.SetParent(effect.transform, false);
            if (i < 6) icon.AddComponent<DG.Tweening.DOTweenPath>().wps = new List<Vector3> { Vector3.zero, new Vector3(i - 2.5f, 1f, 0f), new Vector3(i - 2.5f, 2f, 0f) };
        }
        return effect;
    }

    /// <summary>A guide tour's steps, each pointing at a blank spot of the screen.</summary>
    static List<GuideLine.GuideData> Steps(Transform guides, int count)
    {
        List<GuideLine.GuideData> steps = new List<GuideLine.GuideData>();
        for (int i = 0; i < count; i++)
        {
            GameObject target = Engine.NewPlaceholder("guide_target" + i, guides);
            steps.Add(new GuideLine.GuideData { targetObject = target.AddComponent<RectTransform>(), guide_pos = target.transform, sizeMask = Vector3.one });
        }
        return steps;
    }

    /// <summary>The prefab of the managers that live through every scene (Loading's DontDestroyPrefabs).</summary>
    static GameObject Managers()
    {
        GameObject managers = Engine.NewPrefab("Managers");
        managers.AddComponent<DontDestroy>();
        managers.AddComponent<AudioManager>();
        managers.AddComponent<Admob>();
        managers.AddComponent<InAppPurchase>();
        VELDANIA.SpriteVELDANIAManager sprites = managers.AddComponent<VELDANIA.SpriteVELDANIAManager>();
        sprites.spriteAvatar = Sprites("avatar", 9);
        sprites.spriteMainShip = Sprites("mainship", 10);
        sprites.spriteTinyShip = Sprites("tinyship", 4);
        sprites.spriteCardMainShip = Sprites("cardmainship", 10);
        sprites.spriteSkillRankAInGame = Sprites("skillrankA", 4);
        sprites.spriteSupportItem = Sprites("supportitem", 6);
        return managers;
    }

    // ---- Home ----

    static void BuildHome()
    {
        Make<Notify>("Notify");
        Wallet();
        Make<ClickEvents>("ClickEvents");
        LevelMap(Make<SelectedLevelManager>("SelectedLevelManager").ContentAllLevel, GameConfig.TotalLevelUnlock);
        ProfileManager profile = Make<ProfileManager>("ProfileManager");
        // The craft button and the name popup's OK, at the places ProfileManager reads them.
        profile.PopupCraftShip.transform.GetChild(1).GetChild(8).GetComponent<Button>().onClick.AddListener(profile.CraftShip);
        profile.PopupUpdateInfo.transform.GetChild(1).GetChild(1).GetComponent<Button>().onClick.AddListener(profile.UpdateInfo_ProfileName);
        VELDANIA.UIHome.MainShipUI mainShips = Make<VELDANIA.UIHome.MainShipUI>("MainShipUI");
        // The ship buy dialog's close button, which BaseShipUI looks up and leaves to the scene.
        mainShips.tr_DialogBuyShip.Find("bt_close").GetComponent<Button>().onClick.AddListener(() => mainShips.tr_DialogBuyShip.gameObject.SetActive(false));
        Make<VELDANIA.UIHome.TinyShipUI>("TinyShipUI");
        TinyShipTab();
        Make<VELDANIA.Ship.CardShipManager>("CardShipManager");
        Make<MainShipManager>("MainShipManager");
        DailyQuestManager quests = Make<DailyQuestManager>("DailyQuestManager");
        quests.m_textAsset = Data("Achievement/daily_quests");
        // A panel per quest and achievement, each with its claim button where the code reads it.
        Transform questPanels = Rows(Get<Transform>(quests, "_containPanels"), 5);
        for (int i = 0; i < 5; i++)
        {
            int quest = i;
            questPanels.GetChild(i).GetChild(3).GetComponent<Button>().onClick.AddListener(() => quests.Claim(quest));
        }
        AchievementManager achievements = Make<AchievementManager>("AchievementManager");
        achievements.textAsset = Data("Achievement/achievements");
        Transform achievementPanels = Rows(Get<Transform>(achievements, "_containPanels"), 7);
        for (int i = 0; i < 7; i++)
        {
            int achievement = i;
            achievementPanels.GetChild(i).GetChild(5).GetComponent<Button>().onClick.AddListener(() => achievements.Claim(achievement));
        }
        EventBossFighting.EvBossData bossEvent = Make<EventBossFighting.EvBossData>("EvBossData");
        // The event's summary art: a ship ticket per reward type, a rating icon per prize.
        bossEvent.spriteShipTickets = Sprites("shipticket", 3);
        bossEvent.iconRatingCollection = Sprites("rating", 4);
        // The countdown to the next event sits in a panel of its own, hidden during an event; the
        // popup, its test button and the boss previews wait hidden for a tap.
        Put(bossEvent, "txtWait4EventCountdown", Label(Panel(bossEvent.transform, "Wait4Event").transform, "txtWait4EventCountdown"));
        foreach (GameObject hidden in new[] { bossEvent.PopUpBossEvent, bossEvent.btnTestBoss, bossEvent.BossOfEvent_Weekdays, bossEvent.BossOfEvent_Weekend }) hidden.SetActive(false);
        // Home's event button opens the popup, which holds the fight page with its fight button
        // and the summary page with its claim button.
        bossEvent.btnBossFight.onClick.AddListener(bossEvent.ShowPopUp);
        bossEvent.PopUpBossFight.transform.SetParent(bossEvent.PopUpBossEvent.transform, false);
        bossEvent.PopUpSummaryBossFight.transform.SetParent(bossEvent.PopUpBossEvent.transform, false);
        bossEvent.btnFight.transform.SetParent(bossEvent.PopUpBossFight.transform, false);
        bossEvent.btnFight.onClick.AddListener(bossEvent.BeginFightingBoss);
        Tap(bossEvent.PopUpSummaryBossFight.transform, "btnClaim", bossEvent.ClaimReward);
        BlackFridayEvent blackFriday = Make<BlackFridayEvent>("BlackFridayEvent");
        // The reward dialog of each of its three combos, closed.
        blackFriday.dialog_Reward = new[] { Panel(blackFriday.transform, "dialog_Reward0", false), Panel(blackFriday.transform, "dialog_Reward1", false), Panel(blackFriday.transform, "dialog_Reward2", false) };
        Make<NotificationManager>("NotificationManager");
        VELDANIA.App.PvP.PVPManager pvp = Make<VELDANIA.App.PvP.PVPManager>("PVPManager");
        pvp.btnFindMatch.onClick.AddListener(pvp.FindMatchOnClick);
        VELDANIA.UIHome.ArenaManager arena = Make<VELDANIA.UIHome.ArenaManager>("ArenaManager");
        arena.bt_fight.onClick.AddListener(arena.FightArenaClickEvent);
        arena.bt_find.onClick.AddListener(arena.FindMatch);
        arena.bt_cancelFind.onClick.AddListener(arena.CancelSearching);
        int arenas = DataXMl.GladiatorData.GetData().arenas.Length;
        Rows(arena.tr_containScrollView, arenas);
        Rows(arena.screenLevelArena.transform, arenas);
        for (int i = 0; i < arenas; i++)
        {
            // The reward strip: a title, then a box per round.
            Rows(arena.screenLevelArena.transform.GetChild(i).Find("Reward"), 1 + DataXMl.GladiatorData.GetData().arenas[i].levels.Length);
            Rows(arena.screenLevelArena.transform.GetChild(i).Find("ContainLevel"), DataXMl.GladiatorData.GetData().arenas[i].levels.Length);
        }
        // The arena's three reels (main ship 5 to 9, tiny ship, support item), each with three
        // more entries than it can land on, a hundred units apart.
        int[] reelItems = { 5, 4, 6 };
        arena.listItemSpins = new VELDANIA.UIHome.ArenaManager.ListItemSpin[reelItems.Length];
        for (int i = 0; i < reelItems.Length; i++)
        {
            RectTransform reel = Engine.NewPlaceholder("reel" + i, arena.transform).AddComponent<RectTransform>();
            for (int k = 0; k < reelItems[i] + 3; k++) reel.GetChild(k).GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -100f * k);
            arena.listItemSpins[i] = new VELDANIA.UIHome.ArenaManager.ListItemSpin { rect_contain = reel };
        }
        Make<VELDANIA.Api.LeaderBoard.LeaderBoard>("LeaderBoard");
        Make<LuckyBox>("LuckyBox");
        Make<OnlineReward>("OnlineReward");
        // The login popup, closed until a screen asks for it: the quick (guest) and Google buttons.
        LoginManager login = Make<LoginManager>("LoginManager");
        Tap(login.loginPanel.transform, "bt_quickLogin", login.QuickLogin);
        Tap(login.loginPanel.transform, "bt_googleLogin", login.GoogleLogin);
        login.loginPanel.SetActive(false);
        Make<VelleRen.UI.TipDisplayer>("TipDisplayer");
        HomeOpensOnCampaign();
        HomeOnlineDialogsClosed();
        HomeDialogsClosed();
    }

    /// <summary>
    /// The campaign map: two decorations, then a planet per level with its children where
    /// SelectedLevelManager reads them: 0 the level's button with its number (the code wires it,
    /// and hides it while the level is locked), 1 the lock, 2 a mark, 3 the star groups of normal,
    /// hard and crazy, each four marks, hidden until the level's progress shows them.
    /// </summary>
    static void LevelMap(Transform content, int levels)
    {
        // Asking the blank placeholder for child 1 makes the two decorations, children 0 and 1.
        content.GetChild(1);
        for (int i = 0; i < levels; i++)
        {
            Transform level = Child(content, "level" + (i + 1), Vector3.zero).AddComponent<RectTransform>();
            Label(Tap(level, "unlock", null).transform, "txtlevel");
            Panel(level, "lock", false);
            Panel(Panel(level, "child2").transform, "child0");
            Transform stars = Panel(level, "stars").transform;
            foreach (string difficulty in new[] { "normal", "hard", "crazy" })
            {
                Transform group = Panel(stars, difficulty, false).transform;
                for (int k = 0; k < 4; k++) Panel(group, "star" + k, false);
            }
        }
    }

    /// <summary>
    /// The tiny ship tab (TiniShipManager): a card per tiny ship with its children where the code
    /// reads them: the star bar (a star per tier of ten levels) and the lock, the upgrade bar (the
    /// level-0 cell holding the name, ten cells, the damage) and the buttons to upgrade by gold or
    /// gem and to try the ship. The lock and the trial button show only for a locked ship.
    /// </summary>
    static void TinyShipTab()
    {
        TiniShipManager tab = Make<TiniShipManager>("TiniShipManager");
        for (int i = 0; i < tab.ListTiniShip.Length; i++)
        {
            int ship = i;
            Transform card = tab.ContentAllTiniShip.GetChild(i);
            Rows(card.GetChild(0).GetChild(2), 4);
            card.GetChild(0).GetChild(3).gameObject.SetActive(false);
            Transform panel = card.GetChild(1);
            Rows(panel.GetChild(0), 12);
            panel.GetChild(1).GetChild(1).GetComponent<Button>().onClick.AddListener(() => tab.UpgradeUsingGold(ship));
            panel.GetChild(1).GetChild(2).GetComponent<Button>().onClick.AddListener(() => tab.UpgradeUsingGem(ship));
            Button trial = panel.GetChild(1).GetChild(3).GetComponent<Button>();
            trial.onClick.AddListener(() => tab.StartTinyShip(ship));
            trial.gameObject.SetActive(false);
        }
    }

    /// <summary>Home's dialogs and popups, closed until the game opens one.</summary>
    static void HomeDialogsClosed()
    {
        ClickEvents clicks = UnityEngine.Object.FindObjectOfType<ClickEvents>();
        SelectedLevelManager map = UnityEngine.Object.FindObjectOfType<SelectedLevelManager>();
        ProfileManager profile = UnityEngine.Object.FindObjectOfType<ProfileManager>();
        StaticFuntion wallet = UnityEngine.Object.FindObjectOfType<StaticFuntion>();
        VELDANIA.UIHome.MainShipUI mainShips = UnityEngine.Object.FindObjectOfType<VELDANIA.UIHome.MainShipUI>();
        foreach (GameObject dialog in new[]
        {
            clicks.DialogShop, clicks.DialogRequireStar, map.DialogBuyItem, map.DialogRequireStarUnlock, map.DialogComingSoon,
            profile.PopupProfile, profile.PopupUpdateInfo, Get<GameObject>(profile, "PopupChangeAvatar"), profile.PopupCraftShip, profile.PopupReward,
            wallet.BlackPanel, wallet.BlackPanelGameMode, mainShips.tr_DialogBuyShip.gameObject, mainShips.tr_DialogUpRank.gameObject,
            UnityEngine.Object.FindObjectOfType<BlackFridayEvent>().dialog_BlackFriday,
            Get<GameObject>(UnityEngine.Object.FindObjectOfType<Notify>(), "DialogNotEnoughPower"),
            UnityEngine.Object.FindObjectOfType<VELDANIA.Api.LeaderBoard.LeaderBoard>().PopupPlayerInfo,
        })
            dialog.SetActive(false);
    }
}

/// <summary>
/// Stands in for the loading screen's animation clip, whose Animation Event calls
/// Loading.EventTriggerLoading when it has played once (a second at the animator's speed).
/// </summary>
public class LoadingAnimation : MonoBehaviour
{
    IEnumerator Start()
    {
        yield return null;
        Animator animator = GetComponent<Animator>();
        yield return new WaitForSeconds(1f / Mathf.Max(animator.speed, 0.01f));
        SendMessage("EventTriggerLoading");
    }
}
