/*
 * Shows a bundle offer on the car selection screen and sells it through the in-app store, or
 * through a confirm window when debug mode is on. A successful purchase grants cars 2 and 3 plus a
 * coin pack, saves progress, records that a purchase happened, hides the offer and asks CSV to
 * refresh.
 */
using UnityEngine;
using UnityEngine.UI;
using Lorvizo.DebugModule;
using Lorvizo.DebugModule.DebugWindows;

public class DiscondForCarSellect : MonoBehaviour
{
    public GameObject discond;
    public Text Goldcount;
    public Button Buy;
    public Text Price;

    public CarSelectView CSV;

    void OnEnable()
    {
        // Removing before adding keeps a single BUY handler however often the object is
        // re-enabled.
        Buy.onClick.RemoveListener(BUY);
        Buy.onClick.AddListener(BUY);
        // Owning either car already hides the offer.
        if (ProgressManager.instance.game.boughtCars[2] || ProgressManager.instance.game.boughtCars[3])
            discond.SetActive(false);
        InAppSettings.Purchases prod = InAppSettings.Purchases.Megapack;
        string def = "$8.00";
        // Falls back to the fixed price string when the store returns null.
        Price.text = InAppManager.instance.GetPrice(prod) ?? def;
        Goldcount.text = "36500";
    }
    void BUY()
    {
        if (DebugFacade.isDebug)
        {
            ModalWindow.instance.Show("Debug buy MEGAPACK ",
                new ButtonInfo("Buy", () => { MEGAPACK(); }));
            return;
        }
        InAppManager.instance.Purchase(InAppSettings.Purchases.Megapack, () => { MEGAPACK(); });
    }

    void MEGAPACK()
    {
        ProgressManager.instance.game.boughtCars[2] = true;
        ProgressManager.instance.game.boughtCars[3] = true;
        ProgressManager.instance.game.currency += PriceConfig.instance.currency.coinsPack4;
        ProgressManager.instance.Save(ProgressManager.SaveType.Game);
        // review is read, changed and assigned back rather than edited in place.
        var review = ProgressManager.instance.review;
        review.atLeastOnePurchase = true;
        ProgressManager.instance.review = review;
        discond.SetActive(false);
        CSV.TempRefresh();
    }
}
