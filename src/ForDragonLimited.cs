/*
 * Shows a limited car offer after a loss and sells car 3 through the in-app store or, in debug
 * mode, through a confirm window. A successful purchase marks car 3 bought, saves, and records
 * that a purchase happened.
 */
using UnityEngine;
using UnityEngine.UI;
using Lorvizo.DebugModule;
using Lorvizo.DebugModule.DebugWindows;

public class ForDragonLimited : MonoBehaviour
{
    public Text price;
    public Button buy;
    public GameObject GO;

    void OnEnable()
    {
        if (!ProgressManager.instance.game.boughtCars[3])
        {
            // Triggered by a boss loss or by losePodryad being exactly 3. Both are reset so the
            // offer appears once per trigger, but this method does not save the reset.
            if (ProgressManager.instance.game.loseBoss || ProgressManager.instance.game.losePodryad == 3)
            {
                GO.SetActive(true);
                ProgressManager.instance.game.loseBoss = false;
                ProgressManager.instance.game.losePodryad = 0;
            }
        }
        InAppSettings.Purchases prod = InAppSettings.Purchases.CarDragon;
        string def = "$3.99";

        // Uses the fixed string if the store has no price.
        price.text = InAppManager.instance.GetPrice(prod) ?? def;

        // Removing and then adding keeps a single handler across re-enables.
        buy.onClick.RemoveListener(buyClic);
        buy.onClick.AddListener(buyClic);
    }
    void buyClic()
    {
        if (DebugFacade.isDebug)
        {
            ModalWindow.instance.Show("Debug buy MEGAPACK ",
                new ButtonInfo("Buy", () => { MEGAPACK(); }));
            return;
        }
        InAppManager.instance.Purchase(InAppSettings.Purchases.CarDragon, () => { MEGAPACK(); });
    }
    /// <summary>
    /// Unlike the bundle, this grants only car 3 and no coins.
    /// </summary>
    void MEGAPACK()
    {
        ProgressManager.instance.game.boughtCars[3] = true;
        ProgressManager.instance.Save(ProgressManager.SaveType.Game);
        var review = ProgressManager.instance.review;
        review.atLeastOnePurchase = true;
        ProgressManager.instance.review = review;

    }
}
