/*
 * Builds the objects of the level map, daily bonus, fortune wheel and challenges screens for
 * tests, as the editor would hold them. Wire walks a component's serializable fields by reflection
 * and fills each empty reference with a new engine object under a holder of its own. So each
 * builder sets by hand only what a test needs, before wiring, and Wire keeps whatever is already
 * there. LevelMap subscribes to EngineHost.SceneLoading before building the gallery model, so the
 * view and windows are made as their additive scenes load and are stored in the returned Map.
 * Prefabs are registered with Prefab under a name, each with a factory.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using static TestHost;
using Object = UnityEngine.Object;

// Builds scene objects for the map and meta screens as the editor holds them.
static class MapRig
{
    /// <summary>
    /// DeclaredOnly makes each step of Wire's walk up the class chain read only that class's own
    /// fields, so no field is handled twice.
    /// </summary>
    const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    // Fills every empty serialized reference with an engine object of its own (under a holder of its own),
    // empty arrays and lists as Unity's serializer does, and wires nested [Serializable] data.
    public static T Wire<T>(T target, Transform parent)
    {
        // The walk stops at the engine's own classes, so fields of MonoBehaviour and its bases are
        // never filled.
        for (var t = target.GetType(); t != null && t.Assembly != typeof(Object).Assembly && t != typeof(object); t = t.BaseType)
            foreach (var f in t.GetFields(Fields))
            {
                // Only fields Unity would serialize are touched: not readonly, not
                // [NonSerialized], and either public or marked [SerializeField].
                if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField)))) continue;
                var ft = f.FieldType;
                var v = f.GetValue(target);
                if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft))
                {
                    // A field already holding an object is kept, so anything set before Wire
                    // survives; an empty one gets a new object, or stays empty when Make returns
                    // null.
                    if (!(v is Object o) || o == null) f.SetValue(target, Make(ft, f.Name, parent));
                }
                else if (ft.IsArray && v == null) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                else if (v == null && ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(ft));
                else if (v != null && ft.IsClass && !(v is IEnumerable) && ft.IsDefined(typeof(SerializableAttribute), false) && ft.Assembly != typeof(object).Assembly)
                    Wire(v, Go(f.Name, parent).transform);
            }
        return target;
    }

    /// <summary>
    /// Every field gets a holder named after it, even when nothing is made. A GameObject field gets
    /// a child under that holder, while game-defined and abstract types give null. Button comes
    /// from Btn, Transform and RectTransform take the new object's own transform, and any other
    /// engine component is added to the new object.
    /// </summary>
    static object Make(Type type, string name, Transform parent)
    {
        var holder = Go(name + "Holder", parent, typeof(RectTransform));
        if (type == typeof(GameObject)) return Go(name, holder.transform, typeof(RectTransform));
        if (type.Assembly != typeof(Object).Assembly || type.IsAbstract) return null;
        if (type == typeof(Button)) return Btn(name, holder.transform);
        var go = Go(name, holder.transform, typeof(RectTransform));
        return type == typeof(Transform) || type == typeof(RectTransform) ? go.transform : go.AddComponent(type);
    }

    // Runs frames until the preloader has passed and the next scene is loaded.
    public static string Loaded()
    {
        EngineHost.Frames(6);
        return Application.loadedLevelName;
    }

    public class Map
    {
        public LevelGalleryModel model;
        public GalleryCanvasView view;
        public GalleryCanvasViewWindows win;
        /// <summary>
        /// Sized 7 by 13 so packs 1 to 6 and levels 1 to 12 index directly; row 0 and column 0 stay
        /// empty.
        /// </summary>
        public readonly CellContainer[,] cells = new CellContainer[7, 13];
        public ScrollRect scroll;

        public void Click(int pack, int level)
        {
            var cell = cells[pack, level];
            // Down at (10, 10) and up at (12, 10), a press with a two-pixel move, after which 0.3
            // seconds run for the response.
            cell.OnPointerDown(new UnityEngine.EventSystems.PointerEventData(null) { position = new Vector2(10, 10) });
            cell.OnPointerUp(new UnityEngine.EventSystems.PointerEventData(null) { position = new Vector2(12, 10) });
            EngineHost.RunSeconds(0.3f);
        }
    }

    // The "Levels" scene with its additive scenes "LevelsViewCanvas" and "LevelsViewCanvasWindows".
    public static Map LevelMap()
    {
        // Registers factories for the prefabs Car_Player_0 to Car_Player_4.
        for (int i = 0; i < 5; i++) Prefab("Car_Player_" + i, () => RaceRig.PlayerCar(i));
        DailyBonus.lastCollectedDB = DateTime.Now; // not due here: its own tests open it
        var map = new Map();
        // Subscribed before the model is built, so the view and windows are made as their additive
        // scenes load during the frames below and are stored in map.
        EngineHost.SceneLoading += name =>
        {
            if (name == "LevelsViewCanvas") GalleryView(map);
            if (name == "LevelsViewCanvasWindows") map.win = Windows();
        };
        map.model = Build<LevelGalleryModel>("LevelGallery", m => Wire(m, m.transform));
        EngineHost.RunSeconds(1.2f);
        return map;
    }

    static void GalleryView(Map map)
    {
        map.scroll = Go("Scroll", null, typeof(RectTransform), typeof(ScrollRect)).GetComponent<ScrollRect>();
        // Kept inactive until the previews and cells below are made, then activated at the end.
        var view = Inactive<GalleryCanvasView>("Content", map.scroll.transform);
        var content = view.transform;
        foreach (var preview in new[] { "previewPredator", "previewDefender" })
        {
            var holder = Go(preview, content).transform;
            // Both preview objects are set before Wire, which keeps them instead of making its
            // own.
            Set(view, preview + "Locked", Go("Locked", holder));
            Set(view, preview + "UnLocked", Go("UnLocked", holder, typeof(Button)));
        }
        Wire(view, content);
        for (int p = 1; p <= 6; p++)
            for (int l = 1; l <= 12; l++)
            {
                var go = Go("Cell" + p + "_" + l, content, typeof(RectTransform));
                // Packs are 1200 apart and levels 100 apart: pack 2, level 3 sits at x = 1200 +
                // 200 = 1400.
                go.transform.localPosition = new Vector3((p - 1) * 1200 + (l - 1) * 100, 0);
                var cell = map.cells[p, l] = Wire(go.AddComponent<CellContainer>(), go.transform);
                // The cell's pack and level are set by field name after wiring.
                Set(cell, "packNumber", p);
                Set(cell, "levelNumber", l);
            }
        map.view = view;
        view.gameObject.SetActive(true);
    }

    static GalleryCanvasViewWindows Windows()
    {
        var w = Inactive<GalleryCanvasViewWindows>("Windows");
        var loc = Go("Localizator", w.transform).AddComponent<interfacesLocalizator>();
        // Each public string field of the localizator holds its own name, so text built from it
        // shows the key.
        foreach (var f in typeof(interfacesLocalizator).GetFields())
            if (f.FieldType == typeof(string)) f.SetValue(loc, f.Name);
        // Set before Wire, so Wire keeps it.
        w.Localizator = loc;
        Wire(w, w.transform);
        // Twelve buttons, Turnire0 to Turnire11, go under the TurniresPanel that Wire has just
        // made.
        for (int i = 0; i < 12; i++) w.TurnireLVLButtons.Add(Btn("Turnire" + i, w.TurniresPanel.transform));
        foreach (var hidden in new[] { w.fbNewObj, w.fb_ConnectionSuccess, w.fb_ConnectionFailed, w.fbNewObjConnected, w.fb_beatFriend, w.TurniresPanel, w.loadingObj, w.ToDoAnimator.gameObject })
            hidden.SetActive(false);
        w.gameObject.SetActive(true);
        return w;
    }

    // The daily bonus prefab "CanvasDailyBonus": the model on the canvas, its view below.
    public static void DailyBonusPrefab()
    {
        Prefab("CanvasDailyBonus", () =>
        {
            var root = Go("CanvasDailyBonus");
            var model = root.AddComponent<DailyBonusCanvasModel>();
            var view = Go("View", root.transform).AddComponent<DailyBonusCanvasView>();
            // Wire runs first, so animationAlfa and buttonCollect exist before the image and
            // buttons are added to them.
            Wire(view, view.transform);
            view.animationAlfa.gameObject.AddComponent<Image>();
            view.animationAlfa.gameObject.AddComponent<Button>();
            view.buttonCollect.AddComponent<Button>();
            Set(model, "canvas", root);
            Set(model, "view", view);
            return root;
        });
    }

    // The older NGUI daily bonus panel of a scene, built inactive.
    public static DailyBonusView OldDailyBonus()
    {
        var v = Inactive<DailyBonusView>("DailyBonus");
        for (int i = 0; i < 5; i++)
        {
            v.labels.Add(Go("price" + i, v.transform).AddComponent<UILabel>());
            // buttons and days are filled by index, so they must already be arrays of the right
            // length; Wire replaces only null arrays and runs last.
            var tile = v.buttons[i] = Go("day" + i, v.transform);
            Go("bg", tile.transform, typeof(UISprite));
            Go("checkPoint", tile.transform, typeof(UISprite));
            Go("checkLabel", tile.transform, typeof(UILabel));
            Go("label", tile.transform, typeof(UILabel));
        }
        for (int i = 0; i < v.days.Length; i++) v.days[i] = Txt("dayText" + i, v.transform);
        v.buttonCollect = Go("Collect", v.transform, typeof(BoxCollider));
        Go("Label", v.buttonCollect.transform, typeof(Text));
        // Wire runs last and keeps everything set above.
        return Wire(v, v.transform);
    }

    // The wheel prefab "CanvasFortune": 9 sectors (coins, fuel, and the car discount at 3).
    public static readonly (FortuneSector.SectorType type, int amount)[] Sectors =
    {
        (FortuneSector.SectorType.Coins, 100), (FortuneSector.SectorType.Fuel, 2), (FortuneSector.SectorType.Coins, 200),
        (FortuneSector.SectorType.Discount, 20), (FortuneSector.SectorType.Coins, 300), (FortuneSector.SectorType.Fuel, 5),
        (FortuneSector.SectorType.Coins, 500), (FortuneSector.SectorType.Coins, 1000), (FortuneSector.SectorType.Fuel, 10),
    };

    public static void FortunePrefab()
    {
        Prefab("CanvasFortune", () =>
        {
            var root = Go("CanvasFortune", null, typeof(Animator));
            var fortune = root.AddComponent<Fortune>();
            var view = root.AddComponent<FortuneView>();
            Set(fortune, "fortuneView", view);
            view.windowAnimator = root.GetComponent<Animator>();
            foreach (var (type, amount) in Sectors)
            {
                var sector = Go("Sector", root.transform).AddComponent<FortuneSector>();
                sector.sectorType = type;
                sector.amount = amount;
                Go("1", sector.transform);
                Go("2", sector.transform).SetActive(false);
                sector.imageToActivate = new[] { Go("win", sector.transform), Go("win2", sector.transform) };
                fortune.sectors.Add(sector);
            }
            // Wired after the sectors are added, so the filled sectors list is kept.
            Wire(fortune, root.transform);
            Wire(view, root.transform);
            return root;
        });
    }

    // Starts a spin, lets the wheel turn, presses Stop and waits for the prize.
    public static void Spin(Fortune fortune, Action start)
    {
        start();
        EngineHost.Frames(8);
        fortune.GetComponent<FortuneView>().StopFakeSpin();
        EngineHost.RunSeconds(2.5f);
    }

    public static void Only(Fortune fortune, params int[] sectors)
    {
        // Sectors named in the arguments get weight 1 and all others 0: Only(f, 0, 7) on nine
        // weights gives 1, 0, 0, 0, 0, 0, 0, 1, 0.
        for (int i = 0; i < fortune.weight.Length; i++) fortune.weight[i] = Array.IndexOf(sectors, i) >= 0 ? 1 : 0;
    }

    // The challenges panel: three daily items, a weekly and a monthly one, built inactive.
    public static ChallengesController Challenges()
    {
        var c = Inactive<ChallengesController>("Challenges");
        foreach (var name in new[] { "Day1", "Day2", "Day3", "Week1", "Month1" })
        {
            var item = Go(name, c.transform).AddComponent<ChallengesItem>();
            // Names starting with Day are daily, Week1 is weekly, and the rest are monthly.
            item.CT = name.StartsWith("Day") ? ChallengesItem.ChallengsType.Daily : name == "Week1" ? ChallengesItem.ChallengsType.Week : ChallengesItem.ChallengsType.Month;
            item.missionIcons = new[] { Go("coins", item.transform), Go("cups", item.transform), Go("flips", item.transform), Go("kills", item.transform) };
            item.rewardIcons = new[] { Go("coin", item.transform), Go("fuel", item.transform), Go("spin", item.transform) };
            // Each wired item is stored in the controller's field of the same name.
            Set(c, name, Wire(item, item.transform));
        }
        return c;
    }
}
