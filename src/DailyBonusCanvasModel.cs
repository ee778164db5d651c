/*
 * Shows a five-day daily bonus window, pays the coins for the current streak day and counts down
 * to the next collection. Show either instantiates the CanvasDailyBonus prefab or reactivates the
 * existing canvas. OnEnable registers the instance and redraws amounts, day states and the timer;
 * OnDestroy clears the instance so the next Show instantiates again. Both Collect and the
 * countdown's expiry go back through SetTimer to update the collect button.
 */
using System;
using System.Collections;
using UnityEngine;

public class DailyBonusCanvasModel : MonoBehaviour
{
    private static DailyBonusCanvasModel _instance = null;


    [SerializeField]
    private GameObject canvas;
    [SerializeField]
    private DailyBonusCanvasView view;

    public static void Show()
    {
        if (_instance == null)
            Instantiate(Resources.Load("CanvasDailyBonus"));
        else
            _instance.canvas.SetActive(true);
    }

    public void Collect()
    {
        // Streak days 1 to 5 map to the configured amounts. Any other value pays 0 coins but still
        // runs the collect steps below.
        int daysRunning = DailyBonus.daysRunning;
        int money = 0;
        switch (daysRunning)
        {
            case 1:
                money = PriceConfig.instance.dailyBonus.day1;
                break;
            case 2:
                money = PriceConfig.instance.dailyBonus.day2;
                break;
            case 3:
                money = PriceConfig.instance.dailyBonus.day3;
                break;
            case 4:
                money = PriceConfig.instance.dailyBonus.day4;
                break;
            case 5:
                money = PriceConfig.instance.dailyBonus.day5;
                break;
        }
        // A failure while crediting is only logged. The sound, DailyBonus.Collect, the
        // notification and the UI refresh still run.
        try
        {
            ProgressManager.Game g = ProgressManager.instance.game;
            g.currency += money;
            ProgressManager.instance.game = g;
            Debug.Log(string.Format("Added {0} coins to shop. Daily Bonus {1}", money, daysRunning));
        }
        catch (Exception ex)
        {
            Debug.LogWarning(string.Format("Something wrong in Daily Bonus {0}. {1}", daysRunning, ex.Message.ToString()));
        }

        Audio.Play("shop_purchase");
        DailyBonus.Collect(null);
        DailyBonus.AddNotifications("Your Daily Bonus is here! Collect, have fun and come back tomorrow for more");
        SetAmounts();
        SetStates();
        SetTimer();
    }

    public void Close()
    {
        // The canvas is deactivated only once the view's hide finishes, through this callback.
        EventDelegate callback = new EventDelegate(() =>
        {
            canvas.SetActive(false);
        });

        view.Hide(callback);
    }

    void OnEnable()
    {
        _instance = this;

        SetAmounts();
        SetStates();
        SetTimer();

        view.Show();

    }

    void OnDestroy()
    {
        _instance = null;
    }

    private void SetAmounts()
    {
        view.SetCurrencyAmountValue(1, PriceConfig.instance.dailyBonus.day1);
        view.SetCurrencyAmountValue(2, PriceConfig.instance.dailyBonus.day2);
        view.SetCurrencyAmountValue(3, PriceConfig.instance.dailyBonus.day3);
        view.SetCurrencyAmountValue(4, PriceConfig.instance.dailyBonus.day4);
        view.SetCurrencyAmountValue(5, PriceConfig.instance.dailyBonus.day5);
    }

    /// <summary>
    /// Compares each day with the streak. With daysRunning 3, days 1 and 2 are collected and days 4
    /// and 5 locked; day 3 is active only while the bonus can be collected.
    /// </summary>
    private void SetStates()
    {
        for (int i = 0; i < 5; i++) // 5 days
        {
            if (i < DailyBonus.daysRunning - 1)
            {
                view.SetState(i + 1, DailyBonusCanvasView.State.collected);
            }
            else if (i > DailyBonus.daysRunning - 1)
            {
                view.SetState(i + 1, DailyBonusCanvasView.State.locked);
            }
            else
            {
                if (DailyBonus.isAvailable())
                {
                    view.SetState(i + 1, DailyBonusCanvasView.State.active);
                }
                else
                {
                    view.SetState(i + 1, DailyBonusCanvasView.State.locked);
                }
            }

        }
    }

    private void SetTimer()
    {
        bool isAvailable = DailyBonus.isAvailable();
        view.SetBtnCollectState(isAvailable);

        if (!isAvailable)
        {
            StartCoroutine(timerTick());
        }
    }

    /// <summary>
    /// Counts down to 24 hours after the last collection and redraws every frame. Once that time is
    /// reached, SetTimer runs again, enabling the button if the bonus is available or starting a
    /// new countdown if not.
    /// </summary>
    private IEnumerator timerTick()
    {
        DateTime dateTo = DailyBonus.lastCollectedDB.AddDays(1); // 24h plus
        TimeSpan ts = dateTo - DateTime.Now;

        while(ts.TotalSeconds > 0)
        {
            view.SetTimerText(
                string.Format("{0:D2}:{1:D2}:{2:D2}", ts.Hours, ts.Minutes, ts.Seconds)
                );
            yield return null;
            ts = dateTo - DateTime.Now;
        }

        // timer have expired, show collect btn
        SetTimer();
    }
}
