/*
 * Runs a limited offer on the map: a compact button cycles through up to three offers (megapack,
 * coin pack, unlimited fuel), and it can open a full window listing all of them. OnEnable wires
 * the buttons and fills in prices. It then drops offers the player already owns from two paired
 * lists and picks the next remaining offer from a persisted counter. Every purchase path grants
 * the goods only after a store success callback or a debug confirmation. It then saves and re-runs
 * OnEnable through Wait, which also rebuilds the offer list.
 */
using Lorvizo.DebugModule.DebugWindows;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LimitOfferForMAp : MonoBehaviour
{
    [Header("window")]
    public OffObjAfterAnim OOAA;
    public GameObject fullWindow;
    /// <summary>
    /// In the full window, btn1, btn2 and btn3 buy the megapack, the coin pack and unlimited fuel
    /// respectively.
    /// </summary>
    public Button btn1, btn2, btn3;
    public Text coins1, coins2;
    public Button close;
    public Text price1, price2, price3;
    [Header("button")]
    [Space(10)]
    public GameObject Global;
    /// <summary>
    /// btn1Imges opens the full window, and btn1BuyImges buys whichever offer the compact button is
    /// currently showing.
    /// </summary>
    public Button btn1Imges, btn1BuyImges;
    public GameObject icocoin;
    public Text textcoin;
    public GameObject icofuel;
    public GameObject icofuelinf;
    public Text priceGlobal;

    /// <summary>
    /// Index into gosImages of the offer shown on the compact button; BUYGLOBAL reads it to choose
    /// the purchase.
    /// </summary>
    int c;
    /// <summary>
    /// gos and gosImages are paired by index, and the names in gosImages ("pack", "gold", "fuel")
    /// identify which offer each pair stands for.
    /// </summary>
    public List<GameObject> gos = new List<GameObject>();
    public List<GameObject> gosImages = new List<GameObject>();

    private void OnEnable()
    {

        // The compact button appears only once level 4 of pack 1 is open.
        if (ProgressManager.instance.levels.Pack(1).Level(4).isOpen)
        {
            Global.SetActive(true);
        }
        else
        {
            Global.SetActive(false);
        }
        foreach (var item in gosImages)
        {
            item.SetActive(false);
        }
        foreach (var item in gos)
        {
            item.SetActive(false);
        }

        // Removing before adding keeps each listener single, because OnEnable runs on every enable
        // and is called again from Wait.
        btn1Imges.onClick.RemoveListener(Open);
        btn1Imges.onClick.AddListener(Open);
        btn1BuyImges.onClick.RemoveListener(BUYGLOBAL);
        btn1BuyImges.onClick.AddListener(BUYGLOBAL);
        
        btn1.onClick.RemoveListener(buypack);
        btn1.onClick.AddListener(buypack);
        btn2.onClick.RemoveListener(buyMoney);
        btn2.onClick.AddListener(buyMoney);
        btn3.onClick.RemoveListener(buyInf);
        btn3.onClick.AddListener(buyInf);
        close.onClick.RemoveListener(Close);
        close.onClick.AddListener(Close);
        InAppSettings.Purchases purchases1 = InAppSettings.Purchases.Megapack;
        // Fixed fallback text used when the store returns no price.
        string default1 = "$8.00";
        price1.text = InAppManager.instance.GetPrice(purchases1) ?? default1;
        coins1.text = PriceConfig.instance.currency.coinsPack4.ToString();
        InAppSettings.Purchases purchases2 = InAppSettings.Purchases.Moneytier4;
        string default2 = PriceConfig.instance.currency.coinsPack5DefaultPrice;
        price2.text = InAppManager.instance.GetPrice(purchases2) ?? default2;
        coins2.text = PriceConfig.instance.currency.coinsPack5.ToString();
        InAppSettings.Purchases purchases3 = InAppSettings.Purchases.UnlimitedFuel;
        string default3 = PriceConfig.instance.energy.fuelPack5Unlimit.ToString();
        price3.text = InAppManager.instance.GetPrice(purchases3) ?? default3;

        // Each owned offer is removed from both lists at the same index so the pairs stay aligned.
        // The lists are fields, so the removal lasts for later enables of this component.
        if(ProgressManager.instance.game.isInfinite)
        {
            for (int i = 0; i < gos.Count; i++)
            {
                if(gosImages[i].name == "fuel")
                {
                    gosImages.Remove(gosImages[i]);
                    gos.Remove(gos[i]);
                }
            }
        }

        if(ProgressManager.instance.game.buy3gold)
        {
            for (int i = 0; i < gos.Count; i++)
            {
                if (gosImages[i].name == "gold")
                {
                    gosImages.Remove(gosImages[i]);
                    gos.Remove(gos[i]);
                }
            }
        }

        // Owning either car 2 or car 3 counts as already having the megapack.
        if (ProgressManager.instance.game.boughtCars[2]|| ProgressManager.instance.game.boughtCars[3])
        {
            for (int i = 0; i < gos.Count; i++)
            {
                if (gosImages[i].name == "pack")
                {
                    gosImages.Remove(gosImages[i]);
                    gos.Remove(gos[i]);
                }
            }
        }

        // With every offer owned, the compact button is hidden.
        if(gosImages.Count==0)
        {
            Global.SetActive(false);
        }
        else
        {
            foreach (var item in gosImages)
            {
                item.SetActive(false);
            }
            foreach (var item in gos)
            {
                item.SetActive(true);
            }

            // The counter cycles through the remaining offers. For example, with 2 offers and
            // forLimited at 2, it resets to 0, c becomes 0 and 1 is stored. The next enable then
            // shows offer 1 and stores 2.
            if (ProgressManager.instance.game.forLimited >= gosImages.Count)
            {
                ProgressManager.instance.game.forLimited = 0;
            }
            c = ProgressManager.instance.game.forLimited;
            ProgressManager.instance.game.forLimited++;
            // Saving right away makes the rotation carry over between sessions.
            ProgressManager.SaveAll();
            // Only indices 0 to 2 are handled, matching the three offer types.
            if (c == 0)
            {
                gosImages[c].SetActive(true);
                cheack(0);
            }
            else if (c == 1)
            {
                gosImages[c].SetActive(true);
                cheack(1);
            }
            else if (c == 2)
            {
                gosImages[c].SetActive(true);
                cheack(2);
            }
        }
    }
    /// <summary>
    /// Sets the compact button's icons, coin amount and price for the chosen offer. It reuses the
    /// price texts filled in OnEnable, so it must run after they are set.
    /// </summary>
    void cheack(int cc = 0)
    {
        gosImages[cc].SetActive(true);
        if (gosImages[c].name.Contains("pack"))
        {
            icofuel.SetActive(false);
            icofuelinf.SetActive(false);
            icocoin.SetActive(true);
            textcoin.gameObject.SetActive(true);
            textcoin.text = PriceConfig.instance.currency.coinsPack4.ToString();
            priceGlobal.text = price1.text;
        }
        else if (gosImages[cc].name.Contains("gold"))
        {
            icofuel.SetActive(false);
            icofuelinf.SetActive(false);
            icocoin.SetActive(true);
            textcoin.gameObject.SetActive(true);
            textcoin.text = PriceConfig.instance.currency.coinsPack5.ToString();
            priceGlobal.text = price2.text;
        }
        else if (gosImages[cc].name.Contains("fuel"))
        {
            icofuel.SetActive(true);
            icofuelinf.SetActive(true);
            icocoin.SetActive(false);
            textcoin.gameObject.SetActive(false);
            priceGlobal.text = price3.text;
        }

    }
    void buypack()
    {
        // In debug mode, a modal Buy button grants the megapack without going through the store.
        if (Lorvizo.DebugModule.DebugFacade.isDebug)
        {
            ModalWindow.instance.Show("Debug buy MEGAPACK ", new ButtonInfo("Buy", () =>
            {
                MEGAPACK();
            }));
            return;
        }
        // The megapack is granted only inside the store's success callback.
        InAppManager.instance.Purchase(InAppSettings.Purchases.Megapack, () =>
        {
            MEGAPACK();
        });
    }
    void MEGAPACK()
    {

        // Setting cars 2 and 3 is also what removes the pack offer on the next OnEnable.
        ProgressManager.instance.game.boughtCars[2] = true;
        ProgressManager.instance.game.boughtCars[3] = true;
        ProgressManager.instance.game.currency += PriceConfig.instance.currency.coinsPack4;
        ProgressManager.instance.Save(ProgressManager.SaveType.Game);
        AnalyticsManager.LogEvent("premium shop", "megapack", Utilities.LastAvailableLevelGlobalString(), -1);
        // The review is copied out, its flag is set, and it is assigned back to ProgressManager.
        ProgressManager.Review review = ProgressManager.instance.review;
        review.atLeastOnePurchase = true;
        ProgressManager.instance.review = review;
        StartCoroutine(Wait());
    }
    /// <summary>
    /// If the full window is open, its close animation plays and OnEnable runs one second later;
    /// otherwise OnEnable runs at once. Either way the rebuild also advances the rotation counter.
    /// </summary>
    IEnumerator Wait()
    {
        if (fullWindow.activeSelf)
        {

            OOAA.Deativator("Popup_window_close");


            yield return new WaitForSeconds(1);
            OnEnable();
        }
        else
        {
            OnEnable();
        }
    }
    void buyInf()
    {
        if (Lorvizo.DebugModule.DebugFacade.isDebug)
        {
            ModalWindow.instance.Show("Debug buy inf ", new ButtonInfo("Buy", () =>
            {
                // The isInfinite flag is what drops the fuel offer when OnEnable runs again.
                ProgressManager.instance.game.isInfinite = true;
                ProgressManager.Review review = ProgressManager.instance.review;
                review.atLeastOnePurchase = true;
                ProgressManager.instance.review = review;
                ProgressManager.instance.Save(ProgressManager.SaveType.Game);
                StartCoroutine(Wait());

            }));
            return;
        }
        InAppManager.instance.Purchase(InAppSettings.Purchases.UnlimitedFuel, () =>
        {
            ProgressManager.instance.game.isInfinite = true;
            ProgressManager.Review review = ProgressManager.instance.review;
            review.atLeastOnePurchase = true;
            ProgressManager.instance.review = review;
            ProgressManager.instance.Save(ProgressManager.SaveType.Game);
            StartCoroutine(Wait());
        });
    }

    void buyMoney()
    {
        if (Lorvizo.DebugModule.DebugFacade.isDebug)
        {
            ModalWindow.instance.Show("Debug buy money ", new ButtonInfo("Buy", () =>
            {

                ProgressManager.instance.game.currency += PriceConfig.instance.currency.coinsPack5;
                ProgressManager.Review review = ProgressManager.instance.review;
                // The buy3gold flag is what drops the gold offer when OnEnable runs again.
                ProgressManager.instance.game.buy3gold = true;
                review.atLeastOnePurchase = true;
                ProgressManager.instance.review = review;
                ProgressManager.instance.Save(ProgressManager.SaveType.Game);
                StartCoroutine(Wait());

            }));
            return;
        }
        InAppManager.instance.Purchase(InAppSettings.Purchases.Moneytier4, () =>
        {

            ProgressManager.instance.game.currency += PriceConfig.instance.currency.coinsPack5;
            ProgressManager.Review review = ProgressManager.instance.review;
            ProgressManager.instance.game.buy3gold = true;
            review.atLeastOnePurchase = true;
            ProgressManager.instance.review = review;
            ProgressManager.instance.Save(ProgressManager.SaveType.Game);
            StartCoroutine(Wait());

        });
    }
    /// <summary>
    /// Sends the compact button's buy click to the purchase matching the offer at index c.
    /// </summary>
    void BUYGLOBAL()
    {
        if (c == 0)
        {
            CheckByu(0);
        }
        else if (c == 1)
        {
            CheckByu(1);
        }
        else if (c == 2)
        {
            CheckByu(2);
        }
    }
    void CheckByu(int cc=0)
    {
        // Matching is done by substring of the object name, so names must contain "pack", "gold"
        // or "fuel".
        if (gosImages[cc].name.Contains("pack"))
        {
            buypack();
        }
        else if (gosImages[cc].name.Contains("gold"))
        {
            buyMoney();
        }
        else if (gosImages[cc].name.Contains("fuel"))
        {
            buyInf();
        }
    }
    void Open()
    {
        fullWindow.SetActive(true);
    }
    void Close() {  }

}
