/*
 * Collects the game's economy numbers into serializable sections that are edited on one asset and
 * read through a static instance. The first read of instance loads the asset and caches it. When
 * no asset is found, it creates a blank one, so callers still get an object whose numbers are zero
 * and whose strings are null.
 */
using System;
using UnityEngine;

// Prices, rewards and timers of the game, loaded once from the Resources asset "PriceConfig".
public class PriceConfig : ScriptableObject
{
    private const string AssetName = "PriceConfig";

    [Serializable]
    public class Currency
    {
        /// <summary>
        /// Coins granted by a coin pack: ShopWindowModel's buy button 1 gives coinsPack2, and so on
        /// up to button 4, which gives coinsPack5.
        /// </summary>
        public int coinsPack2;
        public int coinsPack3;
        public int coinsPack4;
        public int coinsPack5;
        public string coinsPack3Benefit;
        public string coinsPack4Benefit;
        public string coinsPack5Benefit;
        public string coinsPack2DefaultPrice;
        public string coinsPack3DefaultPrice;
        public string coinsPack4DefaultPrice;
        public string coinsPack5DefaultPrice;
    }

    [Serializable]
    public class Energy
    {
        public int fuelMax;
        public int fuelRestoreSeconds;
        public int fuelForRace;
        // Coins price and fuel amount of each fuel button of the shop window.
        public int[] fuelPackPrices = new int[0];
        /// <summary>
        /// On the blank fallback instance these arrays are empty, not null.
        /// </summary>
        public int[] fuelPackValues = new int[0];
        public string fuelPack5DefaultPrice;
        public string fuelPack5Unlimit;
    }

    [Serializable]
    public class CarPrices
    {
        public string car3DefaultPrice;
        public string car3DiscPrice;
        public string car4DefaultPrice;
        public string car4DicsPrice;
    }

    [Serializable]
    public class LevelsGallery
    {
        public int location1BossCups;
        public int location2BossCups;
        public int location3BossCups;
        public int location4BossCups;
        public string openAllDefaultPrice;
    }

    [Serializable]
    public class Timers
    {
        // All in seconds, except resultBonusPercents.
        public int freeFortune;
        public int videoFortune;
        public int discountDragon;
        public int videoCoins;
        public int videoFuel;
        public int resultBonusSeconds;
        public int resultBonusPercents;
    }

    [Serializable]
    public class DailyBonusRewards
    {
        public int day1;
        public int day2;
        public int day3;
        public int day4;
        public int day5;
        public string amountPrefix;
    }

    [Serializable]
    public class FacebookRewards
    {
        public int FirstLoginReward;
        public string amountPrefix;
    }

    /// <summary>
    /// Each section is created by its initializer, so reads such as currency.coinsPack2 need no
    /// null check, even on the blank fallback.
    /// </summary>
    public Currency currency = new Currency();
    public Energy energy = new Energy();
    public CarPrices carPrices = new CarPrices();
    public LevelsGallery levelsGallery = new LevelsGallery();
    public Timers timers = new Timers();
    public DailyBonusRewards dailyBonus = new DailyBonusRewards();
    public FacebookRewards facebook = new FacebookRewards();

    private static PriceConfig _instance = null;

    public static PriceConfig instance
    {
        get
        {
            if (_instance == null)
            {
                // Resources.Load returns null when no PriceConfig asset of this name is in a
                // Resources folder.
                _instance = Resources.Load<PriceConfig>(AssetName);
                if (_instance == null)
                {
                    // The created instance is cached like a loaded one, so the load is not tried
                    // again while it stays set.
                    _instance = CreateInstance<PriceConfig>();
                }
            }
            return _instance;
        }
    }
}
