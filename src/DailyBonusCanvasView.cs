/*
 * Drives the daily-bonus window, whose five serialized day cells are looked up by number 1 to 5
 * through getDay. Callers set each cell's amount and its locked, active or collected look, and
 * switch the collect button between clickable and showing a timer. Show plays the move and alpha
 * animations forward, keeps the alpha object's button disabled until the fade ends, and fills day
 * numbers into the localized labels. Hide plays both animations backward and runs the caller's
 * callback when the move ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class DailyBonusCanvasView : MonoBehaviour
{
    /// <summary>
    /// One day's widgets; SetState shows one of the three background images at a time and gives
    /// both texts the matching color.
    /// </summary>
    [Serializable]
    public class DayCell
    {
        public GameObject collectedCheckbox;
        public Text chekboxText;
        public Text currencyAmountText;
        public Image currencyBgImageLocked;
        public Image currencyBgImageActive;
        public Image currencyBgImageCollected;
    }
    public DayCell day1 = new DayCell();
    public DayCell day2 = new DayCell();
    public DayCell day3 = new DayCell();
    public DayCell day4 = new DayCell();
    public DayCell day5 = new DayCell();
    public Color currencyAmountColorUnactive;
    public Color currencyAmountColorAvailable;
    public Color currencyAmountColorCollected;
    public String currencyAmountTextsPrefix;

    [Space(15)]
    public Text collectButtonTimer;
    public GameObject collectButtonCollectText;
    public GameObject buttonCollect;
    public GameObject buttonClose;
    [Space(15)]
    public Animation animationMove;
    public Animation animationAlfa;

    /// <summary>
    /// dayId must be 1 to 5 or getDay throws. The prefix comes from PriceConfig, not from the
    /// fields here: with prefix "+" and amount 250 the text reads "+250".
    /// </summary>
    public void SetCurrencyAmountValue(int dayId, int amount)
    {
        getDay(dayId).currencyAmountText.text = string.Format("{0}{1}",PriceConfig.instance.dailyBonus.amountPrefix,amount);
    }
    /// <summary>
    /// Maps 1-based day numbers to the five cells; any other value, such as 0 or 6, throws an
    /// Exception naming the day.
    /// </summary>
    private DayCell getDay(int dayId)
    {
        switch (dayId)
        {
            case 1:
                return day1;
            case 2:
                return day2;
            case 3:
                return day3;
            case 4:
                return day4;
            case 5:
                return day5;
            default:
                throw new Exception(string.Format("Day {0} not found", dayId));
        }
    }
    public enum State
    {
        locked,active,collected
    }
    /// <summary>
    /// Since state holds a single value, the three SetActive calls leave exactly one background on.
    /// The switch then gives the checkbox label and the amount the same color and shows the
    /// checkmark only for collected.
    /// </summary>
    public void SetState(int dayID, State state)
    {
        DayCell day = getDay(dayID);
        day.currencyBgImageActive.gameObject.SetActive(state == State.active);
        day.currencyBgImageCollected.gameObject.SetActive(state == State.collected);
        day.currencyBgImageLocked.gameObject.SetActive(state == State.locked);

        switch (state)
        {
            case State.locked:
                day.chekboxText.color = currencyAmountColorUnactive;
                day.currencyAmountText.color = currencyAmountColorUnactive;
                day.collectedCheckbox.SetActive(false);
                break;
            case State.active:
                day.chekboxText.color = currencyAmountColorAvailable;
                day.currencyAmountText.color = currencyAmountColorAvailable;
                day.collectedCheckbox.SetActive(false);
                break;
            case State.collected:
                day.chekboxText.color = currencyAmountColorCollected;
                day.currencyAmountText.color = currencyAmountColorCollected;
                day.collectedCheckbox.SetActive(true);
                break;

        }

    }

    /// <summary>
    /// Shows either the collect label or the timer, never both, and lets the button be clicked only
    /// when the bonus is available.
    /// </summary>
    public void SetBtnCollectState(bool isAvailable)
    {
        collectButtonCollectText.gameObject.SetActive(isAvailable);
        buttonCollect.GetComponent<Button>().interactable = isAvailable;
        collectButtonTimer.gameObject.SetActive(!isAvailable);
    }
    public void SetTimerText(string text)
    {
        collectButtonTimer.text = text;
    }
    public void Show()
    {
        // The alpha object's button stays non-interactable until the fade-in finishes, when the
        // first onFinished handler turns it back on.
        animationAlfa.GetComponent<Button>().interactable = false;
        ActiveAnimation.Play(animationMove, AnimationOrTween.Direction.Forward);
         var alfa = ActiveAnimation.Play(animationAlfa, AnimationOrTween.Direction.Forward);
         alfa.onFinished.Add(new EventDelegate(() => { animationAlfa.GetComponent<Button>().interactable = true; }));
         // Added after the re-enable handler; it empties the list once the fade-in ends so these
         // handlers are not left attached.
         alfa.onFinished.Add(new EventDelegate(() => { alfa.onFinished.Clear(); }));
         // Keeps the Image redrawn every frame while the fade plays.
         StartCoroutine(KostylUpdateTransparent(alfa));
        StartCoroutine(LocalizeDays());
    }
    public void Hide(EventDelegate callback)
    {
        animationAlfa.GetComponent<Button>().interactable = false;
        // The button is not turned back on here; only Show restores it.
        var alfa =  ActiveAnimation.Play(animationAlfa, AnimationOrTween.Direction.Reverse);
        var move = ActiveAnimation.Play(animationMove, AnimationOrTween.Direction.Reverse);
        // The caller's callback fires when the move finishes, not the fade; the fade's handlers
        // are cleared at that same point.
        move.onFinished.Add(callback);
        move.onFinished.Add(new EventDelegate(() => { alfa.onFinished.Clear(); }));
        StartCoroutine(KostylUpdateTransparent(alfa));
    }
    /// <summary>
    /// If the parent has no localization component the refresh is skipped. The '*' is replaced one
    /// frame after the refresh, so the substitution works on the refreshed text; a label with no
    /// '*' is left unchanged.
    /// </summary>
    IEnumerator LocalizeDays()
    {
        var localization = transform.parent.GetComponentInChildren<SmartLocalization.LocalizationObjectReferences>();
        if (localization != null)
        {
            localization.RefreshLanguageLables();
        }
        yield return null;
        day1.chekboxText.text = day1.chekboxText.text.Replace("*", 1.ToString());
        day2.chekboxText.text = day2.chekboxText.text.Replace("*", 2.ToString());  
        day3.chekboxText.text = day3.chekboxText.text.Replace("*", 3.ToString());
        day4.chekboxText.text = day4.chekboxText.text.Replace("*", 4.ToString());
        day5.chekboxText.text = day5.chekboxText.text.Replace("*", 5.ToString());

    }
    /// <summary>
    /// Calls SetAllDirty on the alpha object's Image each frame, forcing the graphic to rebuild
    /// while its transparency changes. The loop ends on the first frame that isPlaying is false.
    /// </summary>
    IEnumerator KostylUpdateTransparent(ActiveAnimation aa)
    {
        while (aa.isPlaying)
        {
            animationAlfa.gameObject.GetComponent<Image>().SetAllDirty();
            yield return null;
        }
    }
}
