/*
 * Edits the game data handed to ShowMainPanel and writes it back through Changed, which stores it
 * in ProgressManager, refreshes the coins label and calls onChanged. ShowMainPanel must therefore
 * run before any buy handler. In-app purchases apply their reward only in InAppManager's success
 * callback, while fuel bought for coins is checked and paid at once.
 */
using System;
using UnityEngine;

// Drives the coins/fuel window (ShopWindowView): coin packs and unlimited fuel by purchase,
// fuel for coins, and the refresh after a video reward. onChanged gets the game data after
// every change.
public class ShopWindowModel : IShopWindowController
{
    private IShopWindowView view;
    private ProgressManager.Game game;
    private Action<ProgressManager.Game> onChanged;

    /// <summary>
    /// Registers this model with the view right away, so the view's buttons call back into it.
    /// </summary>
    public ShopWindowModel(IShopWindowView view)
    {
        this.view = view;
        view.Init(this);
    }

    private bool isEnergyFull
    {
        get { return GameEnergyLogic.instance.Energy >= GameEnergyLogic.instance.GetMaximum(); }
    }

    public void ShowMainPanel(bool isCoins, ProgressManager.Game game, Action<ProgressManager.Game> onChanged)
    {
        this.game = game;
        this.onChanged = onChanged;
        view.ShowMainPanel(isEnergyFull, game.currency, isCoins);
    }

    private void Changed()
    {
        ProgressManager.instance.game = game;
        view.RefreshCoinsText(game.currency);
        if (onChanged != null)
            onChanged(game);
    }

    // Only on the fuel tab: its first item turns from the refill timer into a buy button once full.
    private void FuelChanged()
    {
        view.SetFirstFuelItem(isEnergyFull);
        Changed();
    }

    private void Purchased()
    {
        ProgressManager.Review review = ProgressManager.instance.review;
        review.atLeastOnePurchase = true;
        ProgressManager.instance.review = review;
        Audio.PlayAsync("shop_purchase");
    }

    /// <summary>
    /// Adds no coins itself: it only writes back the current game data and refreshes the label and
    /// the listener.
    /// </summary>
    public void AddCoinsForVideo()
    {
        Changed();
    }

    public void AddFuelForVideo()
    {
        FuelChanged();
    }

    public void OnCoinsButtonClick()
    {
        Audio.PlayAsync("btn_push");
        view.ShowCoins();
    }

    public void OnFuelButtonClick()
    {
        Audio.PlayAsync("btn_push");
        view.ShowFuel(isEnergyFull);
    }

    public void OnCloseButtonClick()
    {
        view.HideMainPanel();
    }

    public void OnCloseVideoWindowButtonClick()
    {
        view.SetVideoWindow(false);
    }

    // Button i (1..4) sells Moneytier i, worth coinsPack i+1.
    public void OnBuyCoinsClick(string index)
    {
        // For example, index "2" buys Moneytier2 (Moneytier1 + 1) and grants packs[2], which is
        // coinsPack3; the leading 0 lines packs up with the 1-based button index.
        int i = int.Parse(index);
        int[] packs = { 0, PriceConfig.instance.currency.coinsPack2, PriceConfig.instance.currency.coinsPack3, PriceConfig.instance.currency.coinsPack4, PriceConfig.instance.currency.coinsPack5 };
        InAppManager.instance.Purchase(InAppSettings.Purchases.Moneytier1 + (i - 1), () =>
        {
            game.currency += packs[i];
            Purchased();
            Changed();
        });
    }

    public void OnBuyFuelClick(string index)
    {
        int i = int.Parse(index);
        // The same index picks both the price and the fuel amount, so Prices and Values must stay
        // parallel.
        int price = GameEnergyLogic.instance.Prices[i];
        // With too few coins nothing is paid; the window switches to the coins tab instead.
        if (game.currency < price)
        {
            Audio.PlayAsync("access_denied");
            view.ShowCoins();
            return;
        }
        game.currency -= price;
        GameEnergyLogic.instance.AddFuel(GameEnergyLogic.instance.Values[i]);
        Audio.PlayAsync("shop_purchase");
        FuelChanged();
    }

    public void OnBuyInfinityFuelClick()
    {
        InAppManager.instance.Purchase(InAppSettings.Purchases.UnlimitedFuel, () =>
        {
            // Unlimited fuel is a flag on the game data; SetInfinityIcon(true) then hides the fuel
            // buttons.
            game.isInfinite = true;
            Purchased();
            SetInfinityIcon(true);
            Changed();
        });
    }

    public void SetInfinityIcon(bool b)
    {
        view.SetFuelsButtonActive(!b);
    }
}
