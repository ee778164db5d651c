/*
 * Runs the revive offer window: StartWindow shows it and starts a countdown of TimeToDie seconds
 * that drains a fill bar and updates a timer text. Closing, timing out and choosing the video all
 * set RaceManager.TakeRevive. Closing and timing out end in OnDie, while the video runs
 * RaceManager's show coroutine on success and OnDie on failure.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ReviveControllerForUI : MonoBehaviour
{

    public GameObject Window;
    public Button _close;
    public Button _video;
    public Text Text_timer;
    public float TimeToDie = 5f;

    public Image Fill;

    Coroutine TimerCorut;

    /// <summary>
    /// Listeners are added on enable and all removed on disable, so re-enabling does not stack
    /// duplicate handlers.
    /// </summary>
    void OnEnable()
    {
        _close.onClick.AddListener(Close);
        _video.onClick.AddListener(Click);
    }


    void OnDisable()
    {
        _close.onClick.RemoveAllListeners();
        _video.onClick.RemoveAllListeners();
    }

    void Close()
    {
        StopCoroutine(TimerCorut);
        RaceManager.instance.TakeRevive = true;
        RaceManager.instance.OnDie();
        Window.SetActive(false);
    }

    void Click()
    {
        StopCoroutine(TimerCorut);

        RaceManager.instance.TakeRevive = true;
        GameManager.instance.ShowDaltavikVideo(true, (bool sucsess) =>
        {
            if (sucsess)
            {
                StartCoroutine(RaceManager.instance.show());
            }
            else
                RaceManager.instance.OnDie();

        });

        Window.SetActive(false);


    }

    public void StartWindow()
    {
        Window.SetActive(true);
        TimerCorut = StartCoroutine(timer());
    }

    IEnumerator timer()
    {
        float time = TimeToDie;
        while (time > 0)
        {
            time -= Time.deltaTime;
            Fill.fillAmount = time / TimeToDie;
            string hundredthsText = string.Empty;
            // Takes the fraction of a second as hundredths padded to two digits. The format items
            // are strings, so the text reads like 00:03:47 when about 3.47 s are left.
            float hundredths = (time - (int)time) * 100;
            if (hundredths < 10)
            {
                if (hundredths <= 0)
                    hundredths = 0;
                hundredthsText = "0" + ((int)hundredths).ToString();

            }
            else
                hundredthsText = ((int)hundredths).ToString();


            Text_timer.text = string.Format("{0:D2}:{1:D2}:{2:D2}", "00",
                                     "0" + ((int)time).ToString(),
                                     hundredthsText);

            yield return 0;
        }


        RaceManager.instance.TakeRevive = true;

        Window.SetActive(false);
        RaceManager.instance.OnDie();
    }
}
