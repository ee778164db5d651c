// Tells whether the coins are enough for any next upgrade of a car (the "upgrade available" marks).
public static class UpgragesChecker
{
    // For the active car.
    public static bool IsAnyUpgradeAvailable()
    {
        return IsAnyUpgradeAvailable(ProgressManager.instance.game.activeCar, false);
    }

    // evenIfNotBought: check a car the player does not own yet.
    public static bool IsAnyUpgradeAvailable(int car, bool evenIfNotBought)
    {
        // Without evenIfNotBought, a car the player does not own never shows an upgrade.
        if (!evenIfNotBought && !ProgressManager.instance.game.boughtCars[car])
            return false;

        int coins = ProgressManager.instance.game.currency;
        ProgressManager.CarUpgrades upgrades = ProgressManager.instance.cars[car];
        // The car's price table is loaded again on every call.
        SerializableClasses.ShopData prices = Config.Load<SerializableClasses.ShopData>("ShopPricesCar" + car);

        // A level is an index into its price array, so the next price is price[level + 1]; for
        // example, engine level 1 with Engine {0, 100, 250} needs 250 coins.
        if (NextAffordable(prices.Engine, upgrades.engineActLev, coins) ||
            NextAffordable(prices.Armor, upgrades.armorActLev, coins) ||
            NextAffordable(prices.Nitro, upgrades.nitroActLev, coins) ||
            NextAffordable(prices.Absorbers, upgrades.boughtAbsorbers, coins) ||
            NextAffordable(prices.Wheels, upgrades.boughtWheels, coins) ||
            NextAffordable(prices.Weapons, upgrades.boughtWeapons, coins))
            return true;

        // Decals and ram skins are bought one at a time: any unbought entry the coins cover
        // counts, and a ram skin is unbought while ramSkiner holds -1.
        for (int i = 0; i < prices.Decals.Length; i++)
            if (!upgrades.boughtDecals[i] && prices.Decals[i] <= coins)
                return true;

        for (int i = 0; i < prices.Ram1.Length; i++)
            if (upgrades.ramSkiner[i] == -1 && prices.Ram1[i] <= coins)
                return true;

        return false;
    }

    private static bool NextAffordable(int[] price, int level, int coins)
    {
        // At the last level there is no next price, so the result is false; the length check also
        // keeps the index inside the array.
        return price.Length > level + 1 && price[level + 1] <= coins;
    }
}
