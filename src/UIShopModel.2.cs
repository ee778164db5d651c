/*
 * Holds the shop's purchase and achievement rules for the current car, and subclasses draw them.
 * Each upgrade method changes the car's progress record in ProgressManager, subtracts a price from
 * game currency, saves all progress and calls the virtual RefreshStats so a subclass can redraw.
 * The Can* checks compare a level with a type limit from Car and the currency with a price from
 * CarInfo.PriceData. The repair methods derive prices from car energy and two multiplier
 * constants. CheckUpgradesAchievements turns current levels into medal percentages, and it saves
 * only when one of them moves.
 */
using UnityEngine;
using System;
using SmartLocalization;

public class UIShopModel : BaseView {

    public const int repairComulativeMultiplier = 3;
    public const int repairBreakMultiplier = 2;
    public const int upgradeLevelMazure = 5;

    /// <summary>
    /// Set in Awake, so the last awakened shop model becomes the shared instance.
    /// </summary>
    public static UIShopModel Instance {
        private set;
        get;
    }

    public CarHolder CarHolder {
        get;
        set;
    }

    /// <summary>
    /// Reads through CarHolder, which Awake creates. Its Car must be assigned before any price,
    /// repair or Can* member is used.
    /// </summary>
    public GameManager.CarData CarInfo {
        get {
            return CarHolder.Car.CarInfo;
        }
    }

    protected override void Awake() {
        base.Awake();
        Instance = this;

        CarHolder = new CarHolder();
    }

    public virtual void InitView() {

    }

    public virtual void RefreshStats() {

    }

    #region Upgrade

    /// <summary>
    /// The progress record is incremented first. The price index is then read from
    /// CarInfo.CarUpgrades, which puts the charge one step past the level that was shown before the
    /// click. Wheels and absorbers also add 10 to the matching Sum field on the record's first car
    /// entry and raise both the active and bought counters.
    /// </summary>
    public virtual void WheelsUpgrade() {
        ProgressBase<ProgressManager>.instance.cars[CurrentCar].activeWheel += 1;
        ProgressBase<ProgressManager>.instance.cars[CurrentCar].boughtWheels += 1;
        ProgressBase<ProgressManager>.instance.cars[CurrentCar].cars[0].SumToWheels += 10f;
        ProgressBase<ProgressManager>.instance.game.currency -= CarInfo.PriceData.Wheels[CarInfo.CarUpgrades.boughtWheels];
        ProgressManager.SaveAll();

        RefreshStats();
    }

    public virtual void HealthUpgrade() {
        ProgressBase<ProgressManager>.instance.cars[CurrentCar].armorActLev += 1;
        ProgressBase<ProgressManager>.instance.game.currency -= CarInfo.PriceData.Armor[CarInfo.CarUpgrades.armorActLev];
        ProgressManager.SaveAll();

        RefreshStats();
    }

    public virtual void EngineUpgrade() {
        ProgressBase<ProgressManager>.instance.cars[CurrentCar].engineActLev += 1;
        ProgressBase<ProgressManager>.instance.game.currency -= CarInfo.PriceData.Engine[CarInfo.CarUpgrades.engineActLev];
        ProgressManager.SaveAll();

        RefreshStats();
    }

    public virtual void NitroUpgrade() {
        ProgressBase<ProgressManager>.instance.cars[CurrentCar].nitroActLev += 1;
        ProgressBase<ProgressManager>.instance.game.currency -= CarInfo.PriceData.Nitro[CarInfo.CarUpgrades.nitroActLev];
        ProgressManager.SaveAll();

        RefreshStats();
    }

    public virtual void AbsorbUpgrade() {
        ProgressBase<ProgressManager>.instance.cars[CurrentCar].cars[0].SumToAbsorbers += 10f;
        ProgressBase<ProgressManager>.instance.cars[CurrentCar].activeAbsorber += 1;
        ProgressBase<ProgressManager>.instance.cars[CurrentCar].boughtAbsorbers += 1;
        ProgressBase<ProgressManager>.instance.game.currency -= CarInfo.PriceData.Absorbers[CarInfo.CarUpgrades.boughtAbsorbers];
        ProgressManager.SaveAll();

        RefreshStats();
    }

    /// <summary>
    /// This raises only the bought counter and the weapon sum. The active weapon is left as it is.
    /// </summary>
    public virtual void RocketsUpgrade() {
        ProgressBase<ProgressManager>.instance.cars[CurrentCar].cars[0].SumToWeapons += 10f;
        ProgressBase<ProgressManager>.instance.cars[CurrentCar].boughtWeapons += 1;
        ProgressBase<ProgressManager>.instance.game.currency -= CarInfo.PriceData.Weapons[CarInfo.CarUpgrades.boughtWeapons];
        ProgressManager.SaveAll();

        RefreshStats();
    }

    /// <summary>
    /// A ram slot value of -1 means not bought: the first click buys it, sets it to 1 and charges
    /// Ram1[num]. Any later click flips it between 1 and 0 (1 becomes 0, 0 becomes 1) at no cost.
    /// </summary>
    public virtual void RamUpgrade(int num) {
        if (ProgressBase<ProgressManager>.instance.cars[CurrentCar].ramSkiner[num] == -1) {
            ProgressBase<ProgressManager>.instance.cars[CurrentCar].ramSkiner[num] = 1;

            ProgressBase<ProgressManager>.instance.game.currency -= CarInfo.PriceData.Ram1[num];
            ProgressManager.SaveAll();
        } else {
            ProgressBase<ProgressManager>.instance.cars[CurrentCar].ramSkiner[num] = 1 - ProgressBase<ProgressManager>.instance.cars[CurrentCar].ramSkiner[num];
            ProgressManager.SaveAll();
        }

        RefreshStats();
    }

    /// <summary>
    /// A decal that isn't bought yet is bought, made active and charged. One already bought becomes
    /// the active decal again with no charge, whatever the previous active value was.
    /// </summary>
    public virtual void DecalUpgrade(int num) {
        if (!ProgressBase<ProgressManager>.instance.cars[CurrentCar].boughtDecals[num]) {
            ProgressBase<ProgressManager>.instance.cars[CurrentCar].boughtDecals[num] = true;
            ProgressBase<ProgressManager>.instance.cars[CurrentCar].activeDecal = num;

            ProgressBase<ProgressManager>.instance.game.currency -= CarInfo.PriceData.Decals[num];
            ProgressManager.SaveAll();
        } else {
            if (ProgressBase<ProgressManager>.instance.cars[CurrentCar].activeDecal != -1) {
                ProgressBase<ProgressManager>.instance.cars[CurrentCar].activeDecal = num;
            } else {
                ProgressBase<ProgressManager>.instance.cars[CurrentCar].activeDecal = num;
            }
            ProgressManager.SaveAll();
        }
        RefreshStats();
    }

    #region Repair

    public bool NeedRepair() {
        return CarInfo.RepairData.Need;
    }

    /// <summary>
    /// Return wear repair price
    /// </summary>
    public virtual int WearRepairValue() {
        // Price of the missing energy: (max - active) * 3. For example, max 100 and active 60 give
        // 120, which is 240 after a break or 60 under the OffDeath offer. The break check comes
        // first, so the offer never halves a break price. The halving uses integer division.
        int maxRes = CarInfo.CarEnergy.CarEnergyMax,
        actRes = CarInfo.CarEnergy.CarEnergyActive;

        int tempValue = (maxRes - actRes) * repairComulativeMultiplier;
        if (CarInfo.RepairData.RepairWasBreak) {
            return (tempValue * repairBreakMultiplier);
        }
        if (SpecialOffer.SpecialOfferActivated && SpecialOffer.SpeacialOfferType == SpecialOffer.SpecialOfferTypes.OffDeath) {
            return (tempValue / 2);
        }
        return tempValue;
    }

    /// <summary>
    /// Same rules as WearRepairValue, applied to the full maximum energy: max 100 gives 300, 600
    /// after a break, or 150 with the offer.
    /// </summary>
    public virtual int RepairEnergyMaxResistance() {
        int res = CarInfo.CarEnergy.CarEnergyMax * repairComulativeMultiplier;
        if (CarInfo.RepairData.RepairWasBreak) {
            return (res * repairBreakMultiplier);
        }
        if (SpecialOffer.SpecialOfferActivated && SpecialOffer.SpeacialOfferType == SpecialOffer.SpecialOfferTypes.OffDeath) {
            return (res / 2);
        }
        return res;
    }

    /// <summary>
    /// Same rules again, applied to the current energy instead of the missing part.
    /// </summary>
    public virtual int RepairEnergyActiveResistance() {
        int res = CarInfo.CarEnergy.CarEnergyActive *repairComulativeMultiplier;
        if (CarInfo.RepairData.RepairWasBreak) {
            return (res * repairBreakMultiplier);
        }
        if (SpecialOffer.SpecialOfferActivated && SpecialOffer.SpeacialOfferType == SpecialOffer.SpecialOfferTypes.OffDeath) {
            return (res / 2);
        }
        return res;
    }

    #endregion

    #region Can upgrade

    /// <summary>
    /// The level must stay below CAR_LEVELS - 1. Affordability is checked against the price at the
    /// current level index.
    /// </summary>
    public bool CanEngineUpgrade() {
        return CarInfo.CarUpgrades.engineActLev < Car.CAR_LEVELS - 1 && ProgressBase<ProgressManager>.instance.game.currency >= CarInfo.PriceData.Engine[CarInfo.CarUpgrades.engineActLev];
    }

    public bool CanNitroUpgrade() {
        return CarInfo.CarUpgrades.nitroActLev < Car.CAR_LEVELS - 1 && ProgressBase<ProgressManager>.instance.game.currency >= CarInfo.PriceData.Nitro[CarInfo.CarUpgrades.nitroActLev];
    }

    public bool CanWheelsUpgrade() {
        return CarInfo.CarUpgrades.boughtWheels < Car.WHEELS_TYPES - 1 && ProgressBase<ProgressManager>.instance.game.currency >= CarInfo.PriceData.Wheels[CarInfo.CarUpgrades.boughtWheels];
    }

    /// <summary>
    /// Armor levels are bounded by Car.CAR_PAINTS rather than a level count.
    /// </summary>
    public bool CanHealthUpgrade() {
        return CarInfo.CarUpgrades.armorActLev < Car.CAR_PAINTS - 1 && ProgressBase<ProgressManager>.instance.game.currency >= CarInfo.PriceData.Armor[CarInfo.CarUpgrades.armorActLev];
    }

    public bool CanAbsorbUpgrade() {
        return CarInfo.CarUpgrades.boughtAbsorbers < Car.ABSORBERS_TYPES - 1 && ProgressBase<ProgressManager>.instance.game.currency >= CarInfo.PriceData.Absorbers[CarInfo.CarUpgrades.boughtAbsorbers];
    }

    public bool CanRocketsUpgrade() {
        return CarInfo.CarUpgrades.boughtWeapons < Car.CAR_WEAPONS - 1 && ProgressBase<ProgressManager>.instance.game.currency >= CarInfo.PriceData.Weapons[CarInfo.CarUpgrades.boughtWeapons];
    }

    /// <summary>
    /// Only checks the price. It does not look at whether the slot is already bought.
    /// </summary>
    public bool CanRamUpgrade(int num) {
        return ProgressBase<ProgressManager>.instance.game.currency >= CarInfo.PriceData.Ram1[num];
    }

    /// <summary>
    /// False for the decal that is already active, even when it could be paid for.
    /// </summary>
    public virtual bool CanDecalUpgrade(int num) {
        return num != CarInfo.CarUpgrades.activeDecal && ProgressBase<ProgressManager>.instance.game.currency >= CarInfo.PriceData.Decals[num];
    }

    #endregion
    #endregion

    #region Achievements
    /// <summary>
    /// Does nothing during the tutorial. Each check ORs its result into one flag, so progress is
    /// saved at most once, no matter how many medals advance.
    /// </summary>
    public void CheckUpgradesAchievements() {
        if (ProgressBase<ProgressManager>.instance.game.IsTutorial) {
            return;
        }
        bool hasNewUpgradesAchievements = false;
        hasNewUpgradesAchievements |= CalculateNewUpgradeAchievement(GameCenterManager.MedalsType.Engine, ProgressBase<ProgressManager>.instance.achievements.engine, ProgressBase<ProgressManager>.instance.cars[CurrentCar].engineActLev);
        hasNewUpgradesAchievements |= CalculateNewUpgradeAchievement(GameCenterManager.MedalsType.Health, ProgressBase<ProgressManager>.instance.achievements.health, ProgressBase<ProgressManager>.instance.cars[CurrentCar].armorActLev);
        hasNewUpgradesAchievements |= CalculateNewUpgradeAchievement(GameCenterManager.MedalsType.Nitro, ProgressBase<ProgressManager>.instance.achievements.nitro, ProgressBase<ProgressManager>.instance.cars[CurrentCar].nitroActLev);
        hasNewUpgradesAchievements |= CalculateNewUpgradeAchievement(GameCenterManager.MedalsType.Absorbers, ProgressBase<ProgressManager>.instance.achievements.absorbers, ProgressBase<ProgressManager>.instance.cars[CurrentCar].boughtAbsorbers);
        hasNewUpgradesAchievements |= CalculateNewUpgradeAchievement(GameCenterManager.MedalsType.Weapons, ProgressBase<ProgressManager>.instance.achievements.armory, ProgressBase<ProgressManager>.instance.cars[CurrentCar].boughtWeapons);
        hasNewUpgradesAchievements |= CalculateNewUpgradeAchievement(GameCenterManager.MedalsType.Wheels, ProgressBase<ProgressManager>.instance.achievements.wheels, ProgressBase<ProgressManager>.instance.cars[CurrentCar].boughtWheels);
        hasNewUpgradesAchievements |= CalculateNewUpgradeAchievement(GameCenterManager.MedalsType.Paints, ProgressBase<ProgressManager>.instance.achievements.paints, ProgressBase<ProgressManager>.instance.cars[CurrentCar].activeDecal);

        // The level pack type, cast to int, is the path progress count. It is measured against
        // thirds instead of quarters.
        hasNewUpgradesAchievements |= CalculateNewPathAchievementUpgrade(GameCenterManager.MedalsType.Radical, ProgressBase<ProgressManager>.instance.achievements.radical, (int)ProgressManager.GetLevelPackType());
        // Each radical challenge medal is checked only while its saved value is exactly 1.
        if (ProgressBase<ProgressManager>.instance.achievements.radicalChallenge1 == 1) {
            hasNewUpgradesAchievements |= CalculateNewUpgradeAchievement(GameCenterManager.MedalsType.RadicalChallenge1, ProgressBase<ProgressManager>.instance.achievements.radicalChallenge1, 
                ProgressBase<ProgressManager>.instance.game.radicalChallengeProgress[(int)RadicalChallengeEnumerator.Type.UniqueKillsEnemies]);
        }
        if (ProgressBase<ProgressManager>.instance.achievements.radicalChallenge2 == 1) {
            hasNewUpgradesAchievements |= CalculateNewUpgradeAchievement(GameCenterManager.MedalsType.RadicalChallenge2, ProgressBase<ProgressManager>.instance.achievements.radicalChallenge2, 
                ProgressBase<ProgressManager>.instance.game.radicalChallengeProgress[(int)RadicalChallengeEnumerator.Type.CurrencyEarned]);
        }
        if (ProgressBase<ProgressManager>.instance.achievements.radicalChallenge3 == 1) {
            hasNewUpgradesAchievements |= CalculateNewUpgradeAchievement(GameCenterManager.MedalsType.RadicalChallenge3, ProgressBase<ProgressManager>.instance.achievements.radicalChallenge3, 
                ProgressBase<ProgressManager>.instance.game.radicalChallengeProgress[(int)RadicalChallengeEnumerator.Type.JumpsFinished]);
        }

        // A ram slot at 0 or above counts as bought, and 1 as active. Muscle1 needs the first slot
        // active and the other two bought, Muscle2 the first two active, and Muscle3 all three
        // active. Each check runs only while its medal is still 0.
        if (ProgressBase<ProgressManager>.instance.achievements.ram1Medal == 0 
            && ProgressBase<ProgressManager>.instance.cars[CurrentCar].ramSkiner[0] == 1 
            && ProgressBase<ProgressManager>.instance.cars[CurrentCar].ramSkiner[1] >= 0 
            && ProgressBase<ProgressManager>.instance.cars[CurrentCar].ramSkiner[2] >= 0) {
            hasNewUpgradesAchievements |= CalculateNewUpgradeAchievement(GameCenterManager.MedalsType.Muscle1, ProgressBase<ProgressManager>.instance.achievements.ram1Medal, 1);
        }
        if (ProgressBase<ProgressManager>.instance.achievements.ram2Medal == 0 
            && ProgressBase<ProgressManager>.instance.cars[CurrentCar].ramSkiner[0] == 1 
            && ProgressBase<ProgressManager>.instance.cars[CurrentCar].ramSkiner[1] == 1 
            && ProgressBase<ProgressManager>.instance.cars[CurrentCar].ramSkiner[2] >= 0) {
            hasNewUpgradesAchievements |= CalculateNewUpgradeAchievement(GameCenterManager.MedalsType.Muscle2, ProgressBase<ProgressManager>.instance.achievements.ram2Medal, 1);
        }
        if (ProgressBase<ProgressManager>.instance.achievements.ram3Medal == 0 
            && ProgressBase<ProgressManager>.instance.cars[CurrentCar].ramSkiner[0] == 1 
            && ProgressBase<ProgressManager>.instance.cars[CurrentCar].ramSkiner[1] == 1 
            && ProgressBase<ProgressManager>.instance.cars[CurrentCar].ramSkiner[2] == 1) {
            hasNewUpgradesAchievements |= CalculateNewUpgradeAchievement(GameCenterManager.MedalsType.Muscle3, ProgressBase<ProgressManager>.instance.achievements.ram3Medal, 1);
        }

        if (hasNewUpgradesAchievements) {
            ProgressManager.SaveAll();
        }
    }

    /// <summary>
    /// Steps a medal up by at most one threshold per call. The count is turned into a percentage as
    /// currentNum * 100, so any count of 1 or more passes every threshold. For example, saved 25
    /// and count 1 give currPersent 100 and nearest threshold 50, so the medal is set to 50 and
    /// true is returned. Saved 100 returns false straight away, and so does a saved value above
    /// currPersent.
    /// </summary>
    private bool CalculateNewUpgradeAchievement(GameCenterManager.MedalsType medalsType, int savedPrcAsNum, int currentNum) {
        if (savedPrcAsNum == 100) {
            return false;
        }
        
        var currPersent = currentNum * 100;
        if (savedPrcAsNum > currPersent) {
            return false;
        }
        
        int nearestPercent = 100;
        int[] result = new int[] { 25, 50, 75, 100 };
        for (int i = 0; i < 5; i++) {
            if (savedPrcAsNum < result[i]) {
                nearestPercent = result[i];
                break;
            }
        }
        
        if (currPersent >= nearestPercent) {
            ProgressBase<ProgressManager>.instance.AddAchievement(medalsType, nearestPercent);
            return true;
        }
            
        return false;
    }

    /// <summary>
    /// Same stepping as CalculateNewUpgradeAchievement, using 33, 66 and 100. For example, saved 0
    /// and pack type 2 give 200, so the medal moves to 33.
    /// </summary>
    private bool CalculateNewPathAchievementUpgrade(GameCenterManager.MedalsType medalsType, int savedPrcAsNum, int currentNum) {
        if (savedPrcAsNum == 100) {
            return false;
        }
        
        var currPersent = currentNum * 100; if (savedPrcAsNum > currPersent) {
            return false;
        }
        
        int nearestPercent = 100;
        int[] result = new int[] { 33, 66, 100 };
        for (int i = 0; i < 3; i++) {
            if (savedPrcAsNum < result[i]) {
                nearestPercent = result[i];
                break;
            }
        }
        
        if (currPersent >= nearestPercent) {
            ProgressBase<ProgressManager>.instance.AddAchievement(medalsType, nearestPercent);
            return true;
        }
            
        return false;
    }
    #endregion
}
