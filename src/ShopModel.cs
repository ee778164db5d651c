using System;
using UnityEngine;

// Model of the old shop scene: ShopIniter hands it the car prices and upgrades, InAppControl
// adds the coins of a bought pack.
public class ShopModel : MonoBehaviour
{
    // Nothing in the game reads the shop data back, so it is not kept.
    public void InitShop(SerializableClasses.ShopData[] prices, ProgressManager.CarUpgrades[] upgrades, Action<ProgressManager.CarUpgrades[]> callbackWithChanges)
    {
    }

    public void AddCoinsInApp(int coins)
    {
        ProgressManager.Game game = ProgressManager.instance.game;
        game.currency += coins;
        ProgressManager.instance.game = game;
    }
}
