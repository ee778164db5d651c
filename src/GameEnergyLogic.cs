using System;
using System.Globalization;
using UnityEngine;

// Race fuel. It is kept in game.energy; below the maximum one unit comes back every
// energy.fuelRestoreSeconds, counted from game.lastAddedDate. Bought or won fuel may go above
// the maximum; the restore only fills up to it.
public class GameEnergyLogic
{
    private const string dateFormat = "yyyy.dd.MM HH:mm:ss";

    private static GameEnergyLogic _instance = null;
    public static GameEnergyLogic instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameEnergyLogic();
            }
            return _instance;
        }
    }

    // Cheat switch: logs every change of the fuel.
    public bool isDebug;

    public int[] Prices { get { return PriceConfig.instance.energy.fuelPackPrices; } }
    public int[] Values { get { return PriceConfig.instance.energy.fuelPackValues; } }

    public void Init()
    {
        Restore();
    }

    // Fills the tank up to the maximum.
    public static void Reset()
    {
        ProgressManager.Game g = ProgressManager.instance.game;
        g.energy = Math.Max(g.energy, instance.GetMaximum());
        g.lastAddedDate = Now();
        ProgressManager.instance.game = g;
    }

    public int Energy
    {
        get
        {
            Restore();
            return ProgressManager.instance.game.energy;
        }
    }

    public int GetMaximum()
    {
        return PriceConfig.instance.energy.fuelMax;
    }

    public float GetRestoreTime()
    {
        return PriceConfig.instance.energy.fuelRestoreSeconds;
    }

    // Seconds already gone towards the next unit.
    public double GetTotalTime()
    {
        Restore();
        return (DateTime.Now - LastAdded()).TotalSeconds;
    }

    // "mm:ss" until the next unit.
    public string FuelTimer
    {
        get
        {
            TimeSpan left = TimeSpan.FromSeconds(Math.Max(0, GetRestoreTime() - GetTotalTime()));
            return string.Format("{0:D2}:{1:D2}", (int)left.TotalMinutes, left.Seconds);
        }
    }

    public bool isEnoughForRace
    {
        get { return ProgressManager.instance.game.isInfinite || Energy >= PriceConfig.instance.energy.fuelForRace; }
    }

    public void GetFuelForRace()
    {
        if (!ProgressManager.instance.game.isInfinite)
            AddFuel(-PriceConfig.instance.energy.fuelForRace);
    }

    public void AddFuel(int amount)
    {
        Restore();
        ProgressManager.Game g = ProgressManager.instance.game;
        g.energy += amount;
        ProgressManager.instance.game = g;
        if (isDebug)
            Debug.Log(string.Format("Energy {0} ({1})", g.energy, amount));
    }

    private void Restore()
    {
        ProgressManager.Game g = ProgressManager.instance.game;
        if (string.IsNullOrEmpty(g.lastAddedDate))
        {
            // first start: a full tank
            g.energy = GetMaximum();
            g.lastAddedDate = Now();
            ProgressManager.instance.game = g;
            return;
        }
        if (g.energy >= GetMaximum())
        {
            // the clock only runs while the tank is not full
            g.lastAddedDate = Now();
            return;
        }
        DateTime last = LastAdded();
        int units = (int)((DateTime.Now - last).TotalSeconds / GetRestoreTime());
        if (units <= 0)
            return;
        g.energy = Math.Min(GetMaximum(), g.energy + units);
        g.lastAddedDate = g.energy >= GetMaximum() ? Now() : last.AddSeconds(units * GetRestoreTime()).ToString(dateFormat, CultureInfo.InvariantCulture);
        ProgressManager.instance.game = g;
    }

    private DateTime LastAdded()
    {
        return DateTime.ParseExact(ProgressManager.instance.game.lastAddedDate, dateFormat, CultureInfo.InvariantCulture);
    }

    private static string Now()
    {
        return DateTime.Now.ToString(dateFormat, CultureInfo.InvariantCulture);
    }
}
