/*
 * Grants coin packs by a tier number taken from the clicked object's name, either at once or after
 * the store purchase for that tier succeeds. Both paths end in OnMoneytierBought, which logs the
 * tier, saves that the player has bought something, adds the tier's coins through the ShopModel
 * found in the scene, and hides the banner ad.
 */
using UnityEngine;

public class InAppControl : MonoBehaviour
{

    private ShopModel _shopModel;
    public ShopModel shopModel
    {
        // Searches the scene only while the cached reference is null, so a found model is reused
        // and a missing one is searched for again on the next access.
        get
        {
            if (_shopModel == null)
            {
                _shopModel = (ShopModel)FindObjectOfType(typeof(ShopModel));
            }
            return _shopModel;
        }
    }

    public void BuyCoinsCheat(GameObject go)
    {
        // The object's name must be a plain integer such as "3", or int.Parse throws.
        int current = int.Parse(go.name);
        OnMoneytierBought(current);
    }
    public void BuyCoinsForRealMoney(GameObject go)
    {
        int current = int.Parse(go.name);
        // Names outside 1 to 4 start no purchase and grant nothing.
        switch (current)
        {
            case 1:
            InAppManager.instance.Purchase(InAppSettings.Purchases.Moneytier1, delegate
            {
                OnMoneytierBought(1);
            });
            break;
            case 2:
            InAppManager.instance.Purchase(InAppSettings.Purchases.Moneytier2, delegate
            {
                OnMoneytierBought(2);
            });
            break;
            case 3:
            InAppManager.instance.Purchase(InAppSettings.Purchases.Moneytier3, delegate
            {
                OnMoneytierBought(3);
            });
            break;
            case 4:
            InAppManager.instance.Purchase(InAppSettings.Purchases.Moneytier4, delegate
            {
                OnMoneytierBought(4);
            });
            break;
        }
    }

    private void OnMoneytierBought(int current)
    {
        AnalyticsManager.LogEvent(EventScreen.shop, EventShop.CoinsPackPurchased(current), "", -1);

        ProgressManager.instance.review.atLeastOnePurchase = true;
        ProgressManager.instance.Save(ProgressManager.SaveType.Review);

        // Any tier other than 1 to 4 keeps 0 coins, but the event is still logged and the purchase
        // flag still saved.
        int moneyGain = 0;
        switch (current)
        {
            case 1:
            moneyGain = 2000;
            break;
            case 2:
            moneyGain = 6000;
            break;
            case 3:
            moneyGain = 10000;
            break;
            case 4:
            moneyGain = 20000;
            break;
        }

        shopModel.AddCoinsInApp(moneyGain);

        AdsWrapper.AdMobBannerHide();

        AdjustDaltavikWrapper.TrackIAP(0);
    }
}
