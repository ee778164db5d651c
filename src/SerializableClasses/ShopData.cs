using System;

namespace SerializableClasses
{
    // Prices of one car (Resources/Config/ShopPricesCar{n}). Upgrade arrays are indexed by level: index 0 is the level a car starts with.
    [Serializable]
    public class ShopData
    {
        public string CarName = "";
        public bool isForRealMoney;
        public int CarPrice;
        public int CarStars;
        public int CarCups;

        public int[] Engine = new int[0];
        public int[] Armor = new int[0];
        public int[] Nitro = new int[0];
        public int[] Absorbers = new int[0];
        public int[] Wheels = new int[0];
        public int[] Weapons = new int[0];
        public int[] Ram1 = new int[0];
        public int[] Decals = new int[0];
    }
}
