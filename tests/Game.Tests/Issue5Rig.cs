using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// A store that charges and grants: only tests put it in InAppManager.instance.
public class Issue5PaidStore : InAppManager
{
    public List<string> bought = new List<string>();
    public override string GetPrice(Enum product) { return product + " price"; }
    public override void Purchase(Enum product, Action onSuccess)
    {
        bought.Add(product.ToString());
        onSuccess();
    }
}

// The event system: a tap runs the button's listeners during a frame.
public class Issue5Tap : MonoBehaviour
{
    public Button button;

    void Update()
    {
        button.onClick.Invoke();
        Destroy(gameObject);
    }
}

// The objects of the shop scenes, built as the editor would.
static class Issue5Rig
{
    public static List<string> Scenes = new List<string>();

    // A new run: empty scene, a fresh save, the unpaid store; "ShopCanvasWindow" builds the coins/fuel window.
    public static void Fresh(string dataPath = null)
    {
        EngineHost.Reset(dataPath);
        InAppManager.instance = null;
        ProgressManager.instance.Reset();
        Scenes = new List<string>();
        EngineHost.SceneLoading += name =>
        {
            Scenes.Add(name);
            if (name == "ShopCanvasWindow") BuildShopWindow();
        };
        for (int i = 0; i < 5; i++) CarPrefab(i);
    }

    // The next start of the game: the save is read again from the data folder.
    public static void Restart()
    {
        string path = Application.persistentDataPath;
        EngineHost.Reset(path);
        typeof(ProgressBase<ProgressManager>).GetField("p_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
    }

    public static void Press(Button button)
    {
        new GameObject("Tap").AddComponent<Issue5Tap>().button = button;
        EngineHost.Frame();
    }

    public static string Ago(double seconds)
    {
        return DateTime.Now.AddSeconds(-seconds).ToString("yyyy.dd.MM HH:mm:ss", CultureInfo.InvariantCulture);
    }

    public static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    public static T Get<T>(object target, string field)
    {
        return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
    }

    public static GameObject Go(string name, GameObject parent)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.parent = parent.transform;
        return go;
    }

    public static Text Txt(string name, GameObject parent)
    {
        return Go(name, parent).AddComponent<Text>();
    }

    // A button with its image and a label child.
    public static Button Btn(string name, GameObject parent)
    {
        var go = Go(name, parent);
        go.AddComponent<Image>();
        Txt("Text", go);
        return go.AddComponent<Button>();
    }

    static List<GameObject> Many(string name, GameObject parent, int n)
    {
        var list = new List<GameObject>();
        for (int i = 0; i < n; i++) list.Add(Go(name + i, parent));
        return list;
    }

    // "Car_Player_{n}": body with its sprite, one wheel.
    static void CarPrefab(int n)
    {
        EngineHost.MakingTemplates = true;
        var car = new GameObject("Car_Player_" + n);
        car.AddComponent<Rigidbody2D>();
        car.AddComponent<Car2DController>();
        var skin = car.AddComponent<NEWCar2DSkinerModule>();
        skin.BodySkin.BodySprites = Go("Body", car).AddComponent<tk2dSprite>();
        skin.BodySkin.BodySprites.SetSprite("body_0.0");
        var wheel = Go("RearWheel", car);
        wheel.AddComponent<CircleCollider2D>();
        wheel.AddComponent<Rigidbody2D>();
        EngineHost.MakingTemplates = false;
        EngineHost.RegisterPrefab("Car_Player_" + n, car);
    }

    static Button FortuneButton(GameObject parent)
    {
        var b = Btn("Fortune", parent);
        var art = Go("Art", b.gameObject);
        Go("Button", art).AddComponent<Animator>();
        Go("glow", art);
        return b;
    }

    static UIShopView.Upgrade Upgrade(string name, GameObject parent)
    {
        var root = Go(name, parent);
        return new UIShopView.Upgrade
        {
            Upg = Btn("Upg", root),
            ActiveBtn = Go("Active", root),
            DisActiveBtn = Go("Inactive", root),
            PricePanel = Go("PricePanel", root),
            UpgradetPanel = Go("Maxed", root),
            Price = Txt("Price", root),
            Points = Many("Point", root, 6),
        };
    }

    static List<GameObject> CarImages(GameObject parent)
    {
        var cars = Many("Car", parent, 5);
        foreach (var c in cars) c.AddComponent<Image>();
        return cars;
    }

    // Scene "ShopNew 2".
    public static UIShopView BuildShop()
    {
        var root = new GameObject("ShopNew 2");
        root.SetActive(false);
        var v = root.AddComponent<UIShopView>();
        v.TutorialGO = Go("Tutorial", root);
        v.BackButton = Btn("Back", root);
        v.AddCoinsButton = Btn("AddCoins", root);
        v.Race = Btn("Race", root);
        v.RACEAD = Btn("RaceAd", root);
        v.Levels = Btn("Levels", root);
        v.coinsLabel = Txt("Coins", root);
        v.infinityFuel = Go("Infinity", root);
        v.FueLabel = Txt("Fuel", root);
        v.Engine = Upgrade("Engine", root);
        v.Nitro = Upgrade("Nitro", root);
        v.Armor = Upgrade("Armor", root);
        v.Wheels = Upgrade("Wheels", root);
        v.Rockets = Upgrade("Rockets", root);
        v.Absorb = Upgrade("Absorb", root);
        v.CarSpawn = Go("Spawn", Go("Stand", root)).transform;
        v.CarNames = Many("Name", root, 5);
        var rams = new List<UIShopView.Ram>();
        for (int i = 0; i < 4; i++)
        {
            var r = Go("Ram" + i, root);
            rams.Add(new UIShopView.Ram { Buy = Btn("Buy", r), Avalible = Go("Available", r), Activated = Go("Activated", r), PricePanel = Go("PricePanel", r), Price = Txt("Price", r), Cars = CarImages(r) });
        }
        Set(v, "Rams", rams);
        for (int i = 0; i < 4; i++)
        {
            var d = Go("Decal" + i, root);
            v.Decals.Add(new UIShopView.Decal { Buy = Btn("Buy", d), Avalible = Go("Available", d), Activated = Go("Activated", d), PricePanel = Go("PricePanel", d), Price = Txt("Price", d), Cars = CarImages(d) });
        }
        v.btnFortune = FortuneButton(root);
        v.fortuneTimer = Txt("FortuneTimer", root);
        root.SetActive(true);
        return v;
    }

    // Scene "ShopCanvasWindow".
    public static ShopWindowView BuildShopWindow()
    {
        var root = new GameObject("ShopCanvasWindow");
        root.SetActive(false);
        var v = root.AddComponent<ShopWindowView>();
        var main = Go("MainPanel", root);
        main.AddComponent<Animation>();
        var coins = Go("Coins", main);
        var fuel = Go("Fuel", main);
        Set(v, "_mainPanel", main);
        Set(v, "_getCoinsContent", coins);
        Set(v, "_getFuelContent", fuel);
        var coinBtns = new List<Button>();
        var fuelBtns = new List<Button>();
        var amounts = new List<Text>();
        var benefits = new List<Text>();
        var values = new List<Text>();
        for (int i = 0; i < 5; i++)
        {
            coinBtns.Add(Btn(i.ToString(), coins));
            amounts.Add(Txt("Amount" + i, coins));
            benefits.Add(Txt("Benefit" + i, coins));
            fuelBtns.Add(Btn(i.ToString(), fuel));
            values.Add(Txt("Value" + i, fuel));
        }
        Set(v, "_buyCoinsBtns", coinBtns);
        Set(v, "_buyFuelBtns", fuelBtns);
        Set(v, "_currencyPacksAmount", amounts);
        Set(v, "_currencyPacksBenefits", benefits);
        Set(v, "_fuelValues", values);
        Set(v, "_showGetCoinsBtn", Btn("ShowCoins", main));
        Set(v, "_showGetFuelBtn", Btn("ShowFuel", main));
        var swap = Btn("Swap", main);
        var art = Go("Art", swap.gameObject);
        Go("coins", art);
        Go("fuel", art);
        Set(v, "_showCoinsFuelNewButton", swap);
        Set(v, "_closeBtn", Btn("Close", main));
        Set(v, "_fuelTimerBtn", Btn("FuelTimer", fuel));
        Set(v, "_closeVideoWindowBtn", Btn("CloseVideo", root));
        Set(v, "_fuelText", Txt("FuelText", main));
        Set(v, "_coinsText", Txt("CoinsText", main));
        Set(v, "_fuelTimer", Txt("Timer", fuel));
        Set(v, "_jerrycanFill", Go("Jerrycan", fuel).AddComponent<Image>());
        Set(v, "_tweenIcons", new TweenScale[] { Go("IconFuel", main).AddComponent<TweenScale>(), Go("IconCoins", main).AddComponent<TweenScale>() });
        Set(v, "_CoinIcon", Go("CoinIcon", main).AddComponent<Image>());
        Set(v, "_videoWindow", Go("VideoWindow", root));
        v.CoinsVideoTextObj = Go("CoinsVideoText", coinBtns[0].gameObject);
        v.CoinsVideoTimerObj = Txt("CoinsVideoTimer", coinBtns[0].gameObject).gameObject;
        v.FuelVideoTextObj = Go("FuelVideoText", fuelBtns[1].gameObject);
        v.FuelVideoTimerObj = Txt("FuelVideoTimer", fuelBtns[1].gameObject).gameObject;
        root.SetActive(true);
        return v;
    }

    public static ShopWindowView Window { get { return UnityEngine.Object.FindObjectOfType<ShopWindowView>(); } }

    public static GameObject Part(ShopWindowView v, string field) { return Get<GameObject>(v, field); }

    public static List<Button> Buttons(ShopWindowView v, string field) { return Get<List<Button>>(v, field); }

    // Scene "CarSelect".
    public static CarSelectView BuildCarSelect()
    {
        var root = new GameObject("CarSelect");
        root.SetActive(false);
        var v = root.AddComponent<CarSelectView>();
        v.BackButton = Btn("Back", root);
        v.AddCoinsButton = Btn("AddCoins", root);
        v.coinsLabel = Txt("Coins", root);
        v.infinityFuel = Go("Infinity", root);
        v.FueLabel = Txt("Fuel", root);
        v.btnFortune = FortuneButton(root);
        v.fortuneTimer = Txt("FortuneTimer", root);
        var locked = Go("Locked", root);
        v.LockedWindow = new CarSelectView.LockerCarWindow
        {
            Window = locked,
            CompleteNemesis = Go("Nemesis", locked),
            NoEnoughtCups = Go("NoCups", locked),
            NemesisProgress = Txt("NemesisProgress", locked),
            CupsCount = Txt("Cups", locked),
            txtLevel = Txt("Level", locked),
        };
        locked.SetActive(false);
        for (int i = 0; i < 5; i++)
        {
            var p = Go("Car" + i, root);
            var timer = Go("discount", p);
            Txt("txt_timer", timer);
            var cost = Go("CoinsCost", p);
            var cups = Go("CupsCost", p);
            v.CarsViews.Add(new CarSelectView.CarViewPanel
            {
                Back = p.AddComponent<Image>(),
                CarSpawnPoint = Go("Spawn", p).transform,
                CarSellectBtn = Btn("Select", p),
                CarBuyBtn = Btn("Buy", p),
                ItemHail = Go("ItemHail", p).AddComponent<Image>(),
                CarHail = Go("CarHail", p).AddComponent<Image>(),
                CoinsCostPanel = cost,
                CoinsTxt = Txt("Price", cost),
                CupsCostPanel = cups,
                CupsCostTxt = Txt("Cups", cups),
                EngineText = Txt("Engine", p),
                RocketsText = Txt("Rockets", p),
                TurboText = Txt("Turbo", p),
                HealthText = Txt("Health", p),
                UpgradeAvailable = Go("UpgradeAvailable", p).AddComponent<Animator>(),
                CarUnlocked = Go("Unlocked", p),
            });
        }
        root.SetActive(true);
        return v;
    }
}
