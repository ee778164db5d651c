/*
 * On Awake, loads three car price tables from config and hands them, with the saved car upgrades,
 * to the assigned ShopModel. The callback given to the model writes its changed upgrade array back
 * into ProgressManager.
 */
using UnityEngine;
using System;

public class ShopIniter : MonoBehaviour
{
    public ShopModel Model;

    private void Awake()
    {
        AutoInit();
    }

    private void AutoInit()
    {   
        var prices = new SerializableClasses.ShopData[3];
        // Loads the keys "ShopPricesCar0" to "ShopPricesCar2", one per car.
        for (int i = 0; i < 3; i++)
        {
            prices[i] = Config.Load<SerializableClasses.ShopData>("ShopPricesCar" + i);
        }

        var upgrades = ProgressManager.instance.cars;
        System.Action<ProgressManager.CarUpgrades[]> callbackWithChanges = delegate(ProgressManager.CarUpgrades[] cars) {
            // Replaces ProgressManager's array with the one the shop passes back.
            ProgressManager.instance.cars = cars;
        };

        Init(prices, upgrades, callbackWithChanges);
    }

    private void Init(SerializableClasses.ShopData[] prices, ProgressManager.CarUpgrades[] upgrades, Action<ProgressManager.CarUpgrades[]> callbackWithChanges)
    {
        Model.InitShop(prices, upgrades, callbackWithChanges);
    }
}
