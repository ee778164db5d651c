/*
 * Drives the two rewarded-video buttons on a map screen, one granting coins and one granting fuel.
 * Start writes the reward amounts into the labels, scaling the coin reward by a level derived from
 * which packs are open. Every frame, ruby and fuel compare the number of watched videos with a
 * configured limit. At that limit they show a countdown from the last view and lock the button
 * until the cooldown passes, then reset the count. ShowReclama plays a video and, on success,
 * grants the reward, counts the view, records the time and saves progress.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class ForMapBtnVideo : MonoBehaviour
{
    [Header("Coin")]
    public Text _objNextVideoCoin;
    public Text _textNextVideoCoin;

    [Header("Fuel")]
    public GameObject isInf;
    public Text _objNextVideoFuel;
    public Text _textNextVideoFuel;

    [Header("Button Fuel")]
    public Button _btnFirstVideoFuel;
    [Header("Button Coins")]
    public Button _btnFirstVideoCoin;

    static Action<bool> cfb;
    private void Start()
    {
        int loc = 1;
        // loc comes from the first open pack in the order 4, 3, 5, 2, 1, which gives 5, 4, 3, 2
        // and 1 respectively; this check runs only when packs 1 to 5 are all non-null.
        if (ProgressManager.instance.levels._pack[5] != null && ProgressManager.instance.levels._pack[4] != null && ProgressManager.instance.levels._pack[3] != null && ProgressManager.instance.levels._pack[2] != null && ProgressManager.instance.levels._pack[1] != null)
        {
            if (ProgressManager.instance.levels._pack[4].isOpen)
            {
                loc = 5;
            }
            else if (ProgressManager.instance.levels._pack[3].isOpen)
            {
                loc = 4;
            }
            else if (ProgressManager.instance.levels._pack[5].isOpen)
            {
                loc = 3;
            }
            else if (ProgressManager.instance.levels._pack[2].isOpen)
            {
                loc = 2;
            }
            else if (ProgressManager.instance.levels._pack[1].isOpen)
            {
                loc = 1;
            }
        }
        _objNextVideoFuel.text = ConfigFormap.instance.currency.CollFuelZaREclamu.ToString();

        // The coin reward equals the base times loc; for example, a base of 10 with loc 3 gives 10
        // + 10 × 2 = 30.
        _objNextVideoCoin.text = (ConfigFormap.instance.currency.CollCoinZaREclamu + ConfigFormap.instance.currency.CollCoinZaREclamu * (loc - 1)).ToString();
    }


    void Update()
    {
        // isInf is shown only while the game is not in infinite mode.
        isInf.SetActive(!ProgressManager.instance.game.isInfinite);

        ruby();
        fuel();
    }

    void ruby()
    {
        // A null timer is replaced with the minimum date, so from the next frame on the timer
        // branch can run and the saved time reads as long expired.
        if (ProgressManager.instance.settings.timerForRuby != null)
        {
            // The countdown applies only when the watched count equals CollReclamToTimerCoin;
            // otherwise the label reads WATCH VIDEO and the button's interactable state is left as
            // it is.
            if (ProgressManager.instance.settings.CollReclamForRuby == ConfigFormap.instance.currency.CollReclamToTimerCoin)
            {
                if (ProgressManager.instance.settings.timerForRuby == string.Empty)
                    ProgressManager.instance.settings.timerForRuby = DateTime.MinValue.ToString(Utilities.savedDateFormat);

                // The timer is stored in the round-trip format and parsed back here the same way
                // in any culture.
                TimeSpan ts = DateTime.Now - Utilities.ParseSavedDate(ProgressManager.instance.settings.timerForRuby);

                double secondsLeft = ConfigFormap.instance.currency.TimeCoinInSeconds - ts.TotalSeconds;

                // Worked example: with TimeCoinInSeconds at 600 and 125.4 s elapsed, secondsLeft
                // is 474.6, min is 474 / 60 = 7 and sec is 54, so the label shows 07:54; whole
                // hours are dropped by the % 3600.
                int min = (int)(secondsLeft % 3600) / 60;
                int sec = (int)(secondsLeft % 60);

                string timer = string.Format("{0}:{1}", min < 10 ? "0" + min.ToString() : min.ToString(), sec < 10 ? "0" + sec.ToString() : sec.ToString());

                // Once the elapsed time exceeds the cooldown, the watched count is reset to 0 and
                // the button is re-enabled; from the next frame on, the WATCH VIDEO branch above
                // takes over.
                if (ts.TotalSeconds > ConfigFormap.instance.currency.TimeCoinInSeconds)
                {
                    ProgressManager.instance.settings.CollReclamForRuby = 0;
                    _textNextVideoCoin.text = LanguageManager.Instance.GetTextValue("WATCH VIDEO");
                    _btnFirstVideoCoin.interactable = true;
                }
                else
                {
                    _textNextVideoCoin.text = timer;
                    _btnFirstVideoCoin.interactable = false;
                }
            }
            else
            {
                _textNextVideoCoin.text = LanguageManager.Instance.GetTextValue("WATCH VIDEO");
            }
        }
        else
        {
            ProgressManager.instance.settings.timerForRuby = DateTime.MinValue.ToString(Utilities.savedDateFormat);
        }
    }
    void fuel()
    {
        if (ProgressManager.instance.settings.timerForFuel != null)
        {
            // Uses the same cooldown logic as ruby, driven by the fuel count,
            // CollReclamToTimerFuel and TimeFuelInSeconds.
            if (ProgressManager.instance.settings.CollReclamForFuel == ConfigFormap.instance.currency.CollReclamToTimerFuel)
            {
                if (ProgressManager.instance.settings.timerForFuel == string.Empty)
                    ProgressManager.instance.settings.timerForFuel = DateTime.MinValue.ToString(Utilities.savedDateFormat);

                TimeSpan ts = DateTime.Now - Utilities.ParseSavedDate(ProgressManager.instance.settings.timerForFuel);

                double secondsLeft = ConfigFormap.instance.currency.TimeFuelInSeconds - ts.TotalSeconds;

                int min = (int)(secondsLeft % 3600) / 60;
                int sec = (int)(secondsLeft % 60);

                string timer = string.Format("{0}:{1}", min < 10 ? "0" + min.ToString() : min.ToString(), sec < 10 ? "0" + sec.ToString() : sec.ToString());

                if (ts.TotalSeconds > ConfigFormap.instance.currency.TimeFuelInSeconds)
                {
                    ProgressManager.instance.settings.CollReclamForFuel = 0;
                    _textNextVideoFuel.text = LanguageManager.Instance.GetTextValue("WATCH VIDEO");
                    _btnFirstVideoFuel.interactable = true;
                }
                else
                {
                    _textNextVideoFuel.text = timer;
                    _btnFirstVideoFuel.interactable = false;
                }
            }
            else
            {
                _textNextVideoFuel.text = LanguageManager.Instance.GetTextValue("WATCH VIDEO");
            }
        }
        else
        {
            ProgressManager.instance.settings.timerForFuel = DateTime.MinValue.ToString(Utilities.savedDateFormat);
        }
    }

    /// <summary>
    /// Passing Coin as true requests the coin reward and false requests fuel; loc is worked out
    /// again here, so the coins granted match what Start displayed as long as the open packs have
    /// not changed.
    /// </summary>
    public void ShowReclama(bool Coin = false)
    {
        // Starts at 1 with no null checks, as in Start. If none of the checks below match, loc
        // stays 1 and the coin reward is the base amount.
        int loc = 1;
        if (ProgressManager.instance.levels._pack[4].isOpen)
        {
            loc = 5;
        }
        else if (ProgressManager.instance.levels._pack[3].isOpen)
        {
            loc = 4;
        }
        else if (ProgressManager.instance.levels._pack[5].isOpen)
        {
            loc = 3;
        }
        else if (ProgressManager.instance.levels._pack[2].isOpen)
        {
            loc = 2;
        }
        else if (ProgressManager.instance.levels._pack[1].isOpen)
        {
            loc = 1;
        }

        if (Coin)
        {
            GameManager.instance.ShowDaltavikVideo(true, (bool sucsess) =>
            {
                // Rewards and counters change only when the video reports success; the time of
                // this view becomes the start of the cooldown that ruby checks.
                if (sucsess)
                {
                    ProgressManager.instance.game.currency += ConfigFormap.instance.currency.CollCoinZaREclamu + ConfigFormap.instance.currency.CollCoinZaREclamu * (loc - 1);
                    ProgressManager.instance.settings.CollReclamForRuby++;
                    ProgressManager.instance.settings.timerForRuby = DateTime.Now.ToString(Utilities.savedDateFormat);
                    ProgressManager.SaveAll();
                }
            });
        }
        else
        {
            GameManager.instance.ShowDaltavikVideo(true, (bool sucsess) =>
            {
                if (sucsess)
                {
                    // Fuel goes through GameEnergyLogic instead of being added to the saved
                    // currency, and it is not scaled by loc.
                    GameEnergyLogic.instance.AddFuel(ConfigFormap.instance.currency.CollFuelZaREclamu);
                    ProgressManager.instance.settings.CollReclamForFuel++;
                    ProgressManager.instance.settings.timerForFuel = DateTime.Now.ToString(Utilities.savedDateFormat);
                    ProgressManager.SaveAll();
                }
            });

        }


    }
}
