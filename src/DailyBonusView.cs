/*
 * Runs a five-day escalating coin reward panel built from NGUI sprites and labels plus a Unity UI
 * collect button. On Awake it writes the price labels and, when DailyBonus reports a reward is
 * available, waits about 1.5 seconds before painting the tiles and opening the panel.
 * LoadDataAndSetView paints the "ready to collect" state, and LoadDataAndSetTimer paints the "wait
 * for tomorrow" state and starts a once-per-second countdown. CollectDB credits the coins,
 * repaints the claimed tile, records the collection and switches to the timer state. When the
 * countdown reaches zero, SetNextDB switches back to the collect state. All of these read the day
 * number from DailyBonus.daysRunning and share dateTo and isRunning.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DailyBonusView : MonoBehaviour {
    [SerializeField] private Image _imageYellow;
    [SerializeField] private Image _imageGreen;
    [SerializeField] private Image _imageViolet;
    [SerializeField] private Color _colorTextYellow = new Color(0.9372549f, 0.41568628f, 0.003921569f);
    [SerializeField] private Color _colorTextGreen = new Color(0.20392157f, 0.47843137f, 0.003921569f);
    [SerializeField] private Color _colorTextViolet = new Color(0.5254902f, 0.05490196f, 0.7294118f);
    [SerializeField] private Color _colorDayYellow = new Color(0.9882353f, 0.8235294f, 0.14117648f);
    [SerializeField] private Color _colorDayGreen = new Color(0.5764706f, 0.91764706f, 0.13333334f);
    [SerializeField] private Color _colorDayViolet = new Color(0.003921569f, 0.003921569f, 0.003921569f);

    /// <summary>
    /// Indexed by daysRunning - 1, so day 3 pays coinsToAdd[2] = 200; labels and buttons must hold
    /// at least as many entries as this list, because InitPricesLabel and the tile loops index them
    /// in parallel.
    /// </summary>
    public List<int> coinsToAdd = new List<int>(5) { 50, 100, 200, 500, 1000};
    public List<UILabel> labels = new List<UILabel>(5);
    public GameObject panel;
    public GameObject black;
    public GameObject buttonCollect;
    public GameObject[] buttons = new GameObject[5];
    public Animation DailyBonusAnim;
    public Animation TransperentAnim;
    /// <summary>
    /// Each "*" in these texts is replaced by the text's 1-based position the first time the panel
    /// animates; later calls find no "*" and change nothing.
    /// </summary>
    public UnityEngine.UI.Text[] days = new UnityEngine.UI.Text[6];

    DateTime dateTo;
    string _spriteYellow = "db_yellow";
    string _spriteGreen = "db_green";
    string _spriteViolet = "db_violet";
    /// <summary>
    /// One-based day counter copied from DailyBonus; tile index i belongs to day i + 1.
    /// </summary>
    int daysRunning = 1;
    /// <summary>
    /// Set while PlayDailyBonusAnim is running, so a second open or close request made during that
    /// time is dropped rather than queued.
    /// </summary>
    bool isRunning;
    Coroutine timer;
    
    /// <summary>
    /// Activates the scene's DailyBonusView and shows either the collect state or the countdown,
    /// depending on availability.
    /// </summary>
    public static void Show()
    {
        DailyBonusView view = FindObjectOfType<DailyBonusView>(true);
        view.gameObject.SetActive(true);
        view.ShowViewImmediately();
    }

    /// <summary>
    /// Unlike ShowViewImmediately, this does nothing when no reward is available.
    /// </summary>
    public void ShowView()
    {
        if (DailyBonus.isAvailable())
            LoadDataAndSetView();
    }
    public void ShowViewImmediately()
    {
        if (DailyBonus.isAvailable())
            LoadDataAndSetView();
        else
            LoadDataAndSetTimer();
    }

    void Awake()
    {
        InitPricesLabel();
        if (DailyBonus.isAvailable())
            StartCoroutine(WaitAndShow());
    }

    void InitPricesLabel()
    {
        for (int i = 0; i < coinsToAdd.Count; i++)
            labels[i].text = string.Format("+{0}", coinsToAdd[i]);
    }

    /// <summary>
    /// Counts fixedDeltaTime once per fixed step until the total exceeds 1.5; with a 0.02 step that
    /// is about 76 steps, or roughly 1.5 seconds of physics time.
    /// </summary>
    IEnumerator WaitAndShow()
    {
        float dt = 0;
        while (dt <= 1.5f)
        {
            dt += Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }
        LoadDataAndSetView();
    }

    public void LoadDataAndSetView()
    {
        daysRunning = DailyBonus.daysRunning;
        // With daysRunning = 3, tiles 0 and 1 stay yellow with a visible checkpoint, tile 2 turns
        // green as the current day, and tiles 3 and 4 turn violet with checkpoint alpha 0.
        for (int i = 0; i < 5; i++)
        {
            string bg = _spriteYellow;
            string check = (i < daysRunning - 1) ? "db_checkpoint_yellow" : "db_checkpoint_green";
            Color day = _colorDayYellow;
            Color text = _colorTextYellow;
            float checkAlpha = 1;
            if (i == daysRunning - 1)
            {
                bg = _spriteGreen;
                day = _colorDayGreen;
                text = _colorTextGreen;
            }
            else if (i > daysRunning - 1)
            {
                bg = _spriteViolet;
                day = _colorDayViolet;
                text = _colorTextViolet;
                checkAlpha = 0;
            }
            UISprite[] sprites = buttons[i].GetComponentsInChildren<UISprite>();
            UILabel[] lbls = buttons[i].GetComponentsInChildren<UILabel>();
            foreach (UISprite spr in sprites)
            {
                switch (spr.gameObject.name)
                {
                    case "bg":
                        spr.spriteName = bg;
                        break;
                    case "checkPoint":
                        spr.spriteName = check;
                        spr.alpha = checkAlpha;
                        // Only claimed days show their checkpoint, so the current day's green
                        // checkpoint sprite is assigned but hidden.
                        spr.enabled = i < daysRunning - 1;
                        break;
                }
            }
            foreach (UILabel lbl in lbls)
            {
                switch (lbl.gameObject.name)
                {
                    case "checkLabel":
                        lbl.color = day;
                        break;
                    case "label":
                        lbl.color = text;
                        break;
                }
            }
        }
        Audio.PlayAsync("screen_on");
        StartCoroutine(PlayDailyBonusAnim(true));
    }
    /// <summary>
    /// Shifts the painting back one day compared with LoadDataAndSetView: with daysRunning = 3,
    /// tiles 0 and 1 are yellow and tiles 2 to 4 are violet. Checkpoint enabled flags are left as
    /// they were.
    /// </summary>
    public void LoadDataAndSetTimer()
    {
        daysRunning = DailyBonus.daysRunning;
        for (int i = 0; i < 5; i++)
        {
            string bg = _spriteYellow;
            string check = (i <= daysRunning - 2) ? "db_checkpoint_yellow" : "db_checkpoint_violet";
            Color day = _colorDayYellow;
            Color text = _colorTextYellow;
            float checkAlpha = 1;
            if (i > daysRunning - 2)
            {
                bg = _spriteViolet;
                day = _colorDayViolet;
                text = _colorTextViolet;
                checkAlpha = 0;
            }
            UISprite[] sprites = buttons[i].GetComponentsInChildren<UISprite>();
            UILabel[] lbls = buttons[i].GetComponentsInChildren<UILabel>();
            foreach (UISprite spr in sprites)
            {
                switch (spr.gameObject.name)
                {
                    case "bg":
                        spr.spriteName = bg;
                        break;
                    case "checkPoint":
                        spr.spriteName = check;
                        spr.alpha = checkAlpha;
                        break;
                }
            }
            foreach (UILabel lbl in lbls)
            {
                switch (lbl.gameObject.name)
                {
                    case "checkLabel":
                        lbl.color = day;
                        break;
                    case "label":
                        lbl.color = text;
                        break;
                }
            }
        }

        // Timer
        buttonCollect.GetComponent<BoxCollider>().enabled = false;
        // The next reward unlocks exactly one day after the last recorded collection.
        dateTo = DailyBonus.lastCollectedDB.AddDays(1);
        Text label = buttonCollect.GetComponentInChildren<Text>();
        TimeSpan dt = dateTo - DateTime.Now;
        // Shows only the Hours, Minutes and Seconds components of the span; timerTick rewrites
        // this text as soon as it starts below, in place of any countdown still running.
        label.text = string.Format("{0:D2}:{1:D2}:{2:D1}", dt.Hours, dt.Minutes, dt.Seconds);
        if (timer != null) StopCoroutine(timer);
        timer = StartCoroutine(timerTick());

        // An active black overlay means the panel is already open, so the open animation is not
        // replayed when this runs right after CollectDB.
        if (!black.activeSelf)
            StartCoroutine(PlayDailyBonusAnim(true));

    }

    private IEnumerator PlayDailyBonusAnim(bool isForward)
    {
        // Runs before the isRunning check, so the day numbers are filled in even when the
        // animation request is dropped.
        for (int n = 0; n < days.Length; ++n)
            days[n].text = days[n].text.Replace("*", (n + 1).ToString());

        if (isRunning) yield break;
        isRunning = true;

        var direction = (isForward) ? AnimationOrTween.Direction.Forward : AnimationOrTween.Direction.Reverse;
        ActiveAnimation.Play(DailyBonusAnim, direction);

        if (isForward)
        {
            Audio.PlayAsync("screen_on", 1.0f);
            black.gameObject.SetActive(true);
            ActiveAnimation.Play(TransperentAnim, direction);
        }
        else
        {
            Audio.Play("screen_off");
            ActiveAnimation.Play(TransperentAnim, direction);
            // Keeps the overlay active for half a second so its reverse fade can be seen before it
            // is hidden.
            yield return new WaitForSeconds(0.5f);
            black.gameObject.SetActive(false);
        }
        // On the forward path there is no yield, so isRunning is cleared in the same frame it was
        // set.
        isRunning = false;
    }

    public void CloseDB()
    {
        StartCoroutine(PlayDailyBonusAnim(false));
    }

    public void CollectDB()
    {
        try
        {
            // Past day 5 the last day's coins are paid, as the tile below is the last one.
            int coins = coinsToAdd[daysRunning > 5 ? 4 : daysRunning - 1];
            // The value is read, its currency is raised, and it is assigned back to
            // ProgressManager.instance.game; the write-back on the next lines is what stores the
            // change.
            ProgressManager.Game gameCopy = ProgressManager.instance.game;
            gameCopy.currency += coins;
            ProgressManager.instance.game = gameCopy;
            Debug.Log(string.Format("Added {0} coins to shop. Daily Bonus {1}", coins, daysRunning));
        }
        catch (Exception e)
        {
            Debug.LogWarning(string.Format("Something wrong in Daily Bonus {0}. {1}", daysRunning, e.Message.ToString()));
        }
        buttonCollect.GetComponent<BoxCollider>().enabled = false;
        // Clamps to the last tile, so daysRunning 7 repaints tile 4 and daysRunning 3 repaints
        // tile 2.
        int n = daysRunning > 5 ? 4 : daysRunning - 1;
        UISprite[] sprites = buttons[n].GetComponentsInChildren<UISprite>();
        UILabel[] lbls = buttons[n].GetComponentsInChildren<UILabel>();
        foreach (UISprite spr in sprites)
        {
            switch (spr.gameObject.name)
            {
                case "bg":
                    spr.spriteName = _spriteYellow;
                    break;
                case "checkPoint":
                    spr.spriteName = "db_checkpoint_yellow";
                    spr.alpha = 1;
                    spr.enabled = true;
                    break;
            }
        }
        foreach (UILabel lbl in lbls)
        {
            switch (lbl.gameObject.name)
            {
                case "checkLabel":
                    lbl.color = _colorDayYellow;
                    break;
                case "label":
                    lbl.color = _colorTextYellow;
                    break;
            }
        }
        Audio.Play("shop_purchase");
        // lastCollectedDB is read only after Collect, so the countdown starts from whatever
        // collection time Collect recorded.
        DailyBonus.Collect(null);
        DailyBonus.AddNotifications("Your Daily Bonus is here! Collect, have fun and come back tomorrow for more");

        // Timer
        dateTo = DailyBonus.lastCollectedDB.AddDays(1);
        Text label = buttonCollect.GetComponentInChildren<Text>();
        TimeSpan dt = dateTo - DateTime.Now;
        label.text = string.Format("{0:D2}:{1:D2}:{2:D1}", dt.Hours, dt.Minutes, dt.Seconds);
        // Repaints every tile in the timer state, recomputes dateTo and starts a new timerTick in
        // place of the running one.
        LoadDataAndSetTimer();
    }

    /// <summary>
    /// Polls once a second; when the span reaches zero or below it calls SetNextDB once and ends.
    /// </summary>
    IEnumerator timerTick()
    {
        while (true)
        {
            Text label = buttonCollect.GetComponentInChildren<Text>();
            TimeSpan dt = dateTo - DateTime.Now;
            label.text = string.Format("{0:D2}:{1:D2}:{2:D2}", dt.Hours, dt.Minutes, dt.Seconds);
            if (dt.TotalSeconds <= 0)
            {
                SetNextDB();
                yield break;
            }
            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// Makes the button clickable again, labels it "COLLECT" and repaints the collect state; the
    /// open animation there is skipped while another animation is running.
    /// </summary>
    void SetNextDB()
    {
        buttonCollect.GetComponent<BoxCollider>().enabled = true;
        Text label = buttonCollect.GetComponentInChildren<Text>();
        label.text = "COLLECT";
        LoadDataAndSetView();
    }
}
