/*
 * Builds the Unity object trees for the shop, the coins-and-fuel window and the car-select view,
 * and simulates button presses for the tests. Each Build method creates the view's object and adds
 * named children through the TestHost helpers. It assigns those children to the view's fields,
 * directly or through Set by field name, and switches the root on last. Press queues a Tap and
 * advances one engine frame, so a click's listeners run inside that frame. Fresh comes first in
 * each test, and PaidStore replaces the in-app store when a test wants purchases to succeed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static TestHost;

// A store that charges and grants: only tests put it in InAppManager.instance.
public class PaidStore : InAppManager
{
    /// <summary>
    /// Product names in the order Purchase received them; tests compare this list with expected
    /// store ids, e.g. { "CarDragon" }.
    /// </summary>
    public List<string> bought = new List<string>();
    /// <summary>
    /// Returns the product's name plus " price", so a view drawing store prices shows e.g.
    /// "CarDragon price", which tells tests the store's price was used.
    /// </summary>
    public override string GetPrice(Enum product) { return product + " price"; }
    /// <summary>
    /// Records the product and calls onSuccess at once, with no payment step, so the grant runs
    /// synchronously inside the press that started it.
    /// </summary>
    public override void Purchase(Enum product, Action onSuccess)
    {
        bought.Add(product.ToString());
        onSuccess();
    }
}

// The event system: a tap runs the button's listeners during a frame.
public class Tap : MonoBehaviour
{
    /// <summary>
    /// Press sets this right after AddComponent, before the frame in which Update reads it.
    /// </summary>
    public Button button;

    /// <summary>
    /// Runs in the first frame after the Tap is created: it invokes the button's onClick listeners,
    /// then destroys its own object so one Tap fires one click.
    /// </summary>
    void Update()
    {
        button.onClick.Invoke();
        Destroy(gameObject);
    }
}

// The objects of the shop scenes, built as the editor would.
static class ShopRig
{
    /// <summary>
    /// Scenes recorded since the last Fresh; tests compare it with expected scene names in load
    /// order, e.g. Preloader then Levels.
    /// </summary>
    public static List<string> Scenes = new List<string>();

    // A new run with the player cars registered.
    public static void Fresh()
    {
        // The list is replaced with the one the new run returns, so entries from an earlier test
        // never carry over.
        Scenes = TestHost.Fresh();
        // Registers prefabs Car_Player_0 to Car_Player_4 with a factory calling RaceRig.PlayerCar,
        // so views that spawn a player car find one under that name.
        for (int i = 0; i < 5; i++) Prefab("Car_Player_" + i, () => RaceRig.PlayerCar(i));
    }

    /// <summary>
    /// When this returns, the listeners have run within the single Frame; anything they schedule
    /// for later frames or seconds needs EngineHost.Frames or RunSeconds.
    /// </summary>
    public static void Press(Button button)
    {
        new GameObject("Tap").AddComponent<Tap>().button = button;
        EngineHost.Frame();
    }

    /// <summary>
    /// Creates n children named name plus index, e.g. Many("Point", root, 6) gives Point0 to Point5
    /// in list order.
    /// </summary>
    static List<GameObject> Many(string name, Transform parent, int n)
    {
        var list = new List<GameObject>();
        for (int i = 0; i < n; i++) list.Add(Go(name + i, parent));
        return list;
    }

    /// <summary>
    /// One upgrade row: its button, active and inactive states, price and maxed panels, a price
    /// text and six level points; after one upgrade the tests expect only point 0 lit.
    /// </summary>
    static UIShopView.Upgrade Upgrade(string name, Transform parent)
    {
        var root = Go(name, parent).transform;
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

    /// <summary>
    /// Five children with an Image each, shared by the ram and decal rows.
    /// </summary>
    static List<GameObject> CarImages(Transform parent)
    {
        var cars = Many("Car", parent, 5);
        foreach (var c in cars) c.AddComponent<Image>();
        return cars;
    }

    // Scene "ShopNew 2".
    public static UIShopView BuildShop()
    {
        // The root is switched on only at the end, so callbacks that run on activation find every
        // field already wired.
        var v = Inactive<UIShopView>("ShopNew 2");
        var root = v.gameObject;
        v.TutorialGO = Go("Tutorial", root.transform);
        v.BackButton = Btn("Back", root.transform);
        v.AddCoinsButton = Btn("AddCoins", root.transform);
        v.Race = Btn("Race", root.transform);
        v.RACEAD = Btn("RaceAd", root.transform);
        v.Levels = Btn("Levels", root.transform);
        v.coinsLabel = Txt("Coins", root.transform);
        v.infinityFuel = Go("Infinity", root.transform);
        v.FueLabel = Txt("Fuel", root.transform);
        v.Engine = Upgrade("Engine", root.transform);
        v.Nitro = Upgrade("Nitro", root.transform);
        v.Armor = Upgrade("Armor", root.transform);
        v.Wheels = Upgrade("Wheels", root.transform);
        v.Rockets = Upgrade("Rockets", root.transform);
        v.Absorb = Upgrade("Absorb", root.transform);
        v.CarSpawn = Go("Spawn", Go("Stand", root.transform).transform).transform;
        v.CarNames = Many("Name", root.transform, 5);
        // Four ram rows, each with its own Buy button, state objects, price panel, text and car
        // images; Rams is set by name through Set, while rows are appended to the view's own
        // Decals list.
        var rams = new List<UIShopView.Ram>();
        for (int i = 0; i < 4; i++)
        {
            var r = Go("Ram" + i, root.transform).transform;
            rams.Add(new UIShopView.Ram { Buy = Btn("Buy", r), Avalible = Go("Available", r), Activated = Go("Activated", r), PricePanel = Go("PricePanel", r), Price = Txt("Price", r), Cars = CarImages(r) });
        }
        Set(v, "Rams", rams);
        for (int i = 0; i < 4; i++)
        {
            var d = Go("Decal" + i, root.transform).transform;
            v.Decals.Add(new UIShopView.Decal { Buy = Btn("Buy", d), Avalible = Go("Available", d), Activated = Go("Activated", d), PricePanel = Go("PricePanel", d), Price = Txt("Price", d), Cars = CarImages(d) });
        }
        v.btnFortune = Btn("Fortune", root.transform);
        v.fortuneTimer = Txt("FortuneTimer", root.transform);
        root.SetActive(true);
        return v;
    }

    // Scene "ShopCanvasWindow".
    public static ShopWindowView BuildShopWindow()
    {
        var v = Inactive<ShopWindowView>("ShopCanvasWindow");
        var root = v.gameObject;
        // Tabs and most controls sit under MainPanel; the close-video button and VideoWindow hang
        // from the root, outside it.
        var main = Go("MainPanel", root.transform);
        main.AddComponent<Animation>();
        var coins = Go("Coins", main.transform);
        var fuel = Go("Fuel", main.transform);
        Set(v, "_mainPanel", main);
        Set(v, "_getCoinsContent", coins);
        Set(v, "_getFuelContent", fuel);
        var coinBtns = new List<Button>();
        var fuelBtns = new List<Button>();
        var amounts = new List<Text>();
        var benefits = new List<Text>();
        var values = new List<Text>();
        // Five coin packs and five fuel offers, where index i of each list belongs to the same
        // slot; each button is named by its index alone.
        for (int i = 0; i < 5; i++)
        {
            coinBtns.Add(Btn(i.ToString(), coins.transform));
            amounts.Add(Txt("Amount" + i, coins.transform));
            benefits.Add(Txt("Benefit" + i, coins.transform));
            fuelBtns.Add(Btn(i.ToString(), fuel.transform));
            values.Add(Txt("Value" + i, fuel.transform));
        }
        Set(v, "_buyCoinsBtns", coinBtns);
        Set(v, "_buyFuelBtns", fuelBtns);
        Set(v, "_currencyPacksAmount", amounts);
        Set(v, "_currencyPacksBenefits", benefits);
        Set(v, "_fuelValues", values);
        Set(v, "_showGetCoinsBtn", Btn("ShowCoins", main.transform));
        Set(v, "_showGetFuelBtn", Btn("ShowFuel", main.transform));
        // The swap button's Art child receives children named coins and fuel.
        var swap = Btn("Swap", main.transform);
        var art = swap.transform.Find("Art");
        Go("coins", art);
        Go("fuel", art);
        Set(v, "_showCoinsFuelNewButton", swap);
        Set(v, "_closeBtn", Btn("Close", main.transform));
        Set(v, "_fuelTimerBtn", Btn("FuelTimer", fuel.transform));
        Set(v, "_closeVideoWindowBtn", Btn("CloseVideo", root.transform));
        Set(v, "_fuelText", Txt("FuelText", main.transform));
        Set(v, "_coinsText", Txt("CoinsText", main.transform));
        Set(v, "_fuelTimer", Txt("Timer", fuel.transform));
        Set(v, "_jerrycanFill", Go("Jerrycan", fuel.transform).AddComponent<Image>());
        // Fuel icon first, coins icon second in the tween array.
        Set(v, "_tweenIcons", new TweenScale[] { Go("IconFuel", main.transform).AddComponent<TweenScale>(), Go("IconCoins", main.transform).AddComponent<TweenScale>() });
        Set(v, "_CoinIcon", Go("CoinIcon", main.transform).AddComponent<Image>());
        Set(v, "_videoWindow", Go("VideoWindow", root.transform));
        // The video label and timer go on coin button 0 and fuel button 1, the slots the tests
        // treat as the video offers.
        v.CoinsVideoTextObj = Go("CoinsVideoText", coinBtns[0].transform);
        v.CoinsVideoTimerObj = Txt("CoinsVideoTimer", coinBtns[0].transform).gameObject;
        v.FuelVideoTextObj = Go("FuelVideoText", fuelBtns[1].transform);
        v.FuelVideoTimerObj = Txt("FuelVideoTimer", fuelBtns[1].transform).gameObject;
        root.SetActive(true);
        return v;
    }

    /// <summary>
    /// Looks up the live window on each read rather than caching it, so it finds a window that a
    /// press opened later; it is null while none exists.
    /// </summary>
    public static ShopWindowView Window { get { return UnityEngine.Object.FindObjectOfType<ShopWindowView>(); } }

    // Scene "CarSelect".
    public static CarSelectView BuildCarSelect()
    {
        var v = Inactive<CarSelectView>("CarSelect");
        var root = v.gameObject;
        v.BackButton = Btn("Back", root.transform);
        v.AddCoinsButton = Btn("AddCoins", root.transform);
        v.coinsLabel = Txt("Coins", root.transform);
        v.infinityFuel = Go("Infinity", root.transform);
        v.FueLabel = Txt("Fuel", root.transform);
        v.btnFortune = Btn("Fortune", root.transform);
        v.fortuneTimer = Txt("FortuneTimer", root.transform);
        v.cupsAnimator = Go("CupsAnimation", root.transform).AddComponent<Animator>();
        // The locked-car window starts hidden; selecting a locked car shows it with its nemesis or
        // cups child.
        var locked = Go("Locked", root.transform);
        v.LockedWindow = new CarSelectView.LockerCarWindow
        {
            Window = locked,
            CompleteNemesis = Go("Nemesis", locked.transform),
            NoEnoughtCups = Go("NoCups", locked.transform),
            NemesisProgress = Txt("NemesisProgress", locked.transform),
            CupsCount = Txt("Cups", locked.transform),
            txtLevel = Txt("Level", locked.transform),
        };
        locked.SetActive(false);
        // Five car panels, where CarsViews[i] belongs to car i; each gets a discount child holding
        // a txt_timer text that no field references, plus coin and cup cost panels with their
        // texts.
        for (int i = 0; i < 5; i++)
        {
            var p = Go("Car" + i, root.transform);
            var timer = Go("discount", p.transform);
            Txt("txt_timer", timer.transform);
            var cost = Go("CoinsCost", p.transform);
            var cups = Go("CupsCost", p.transform);
            v.CarsViews.Add(new CarSelectView.CarViewPanel
            {
                Back = p.AddComponent<Image>(),
                CarSpawnPoint = Go("Spawn", p.transform).transform,
                CarSellectBtn = Btn("Select", p.transform),
                CarBuyBtn = Btn("Buy", p.transform),
                ItemHail = Go("ItemHail", p.transform).AddComponent<Image>(),
                CarHail = Go("CarHail", p.transform).AddComponent<Image>(),
                CoinsCostPanel = cost,
                CoinsTxt = Txt("Price", cost.transform),
                CupsCostPanel = cups,
                CupsCostTxt = Txt("Cups", cups.transform),
                EngineText = Txt("Engine", p.transform),
                RocketsText = Txt("Rockets", p.transform),
                TurboText = Txt("Turbo", p.transform),
                HealthText = Txt("Health", p.transform),
                UpgradeAvailable = Go("UpgradeAvailable", p.transform).AddComponent<Animator>(),
                CarUnlocked = Go("Unlocked", p.transform),
            });
        }
        root.SetActive(true);
        return v;
    }
}
