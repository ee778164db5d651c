/*
 * Plays the results sequence as one coroutine. First-place and mission stars are revealed in turn,
 * and after each one the total label counts up to the running sum. Collected coins, bounty and the
 * rest of the total then count up at the same time. SetCoins counts each label up in about 50
 * steps and plays a scoring sound while it counts. Its waits use real time, so a zero time scale
 * does not stall them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class ResultView : MonoBehaviour {
  public UILabel collectedCoins;

  public UILabel headBounty;

  public UILabel total;

  public GameObject[] stars = new GameObject[3];

  public GameObject[] particles = new GameObject[3];

  public UILabel[] starsCoins = new UILabel[3];

  private int countSteps = 50;

  public IEnumerator ShowResultView(bool first, bool missionWin, int firstPlaceCoins, int missionCoins, int collCoins, int enemiesCoins) {
    yield return new WaitForEndOfFrame();
    gameObject.SetActive(true);

    // The total counts up in stages. For example, with 100 for first place and 50 for the mission,
    // it goes 0→100, then 100→150, and the final count starts at 150.
    if (firstPlaceCoins > 0) {
      yield return StartCoroutine( SetStars(0, firstPlaceCoins) );
      yield return StartCoroutine( SetCoins(0, firstPlaceCoins, total, Color.white) );
    } else {
      stars[0].SetActive(first);
      starsCoins[0].gameObject.SetActive(false);
    }

    if (missionCoins > 0) {
      yield return StartCoroutine( SetStars(1, missionCoins) );
      yield return StartCoroutine( SetCoins(firstPlaceCoins, firstPlaceCoins + missionCoins, total, Color.white) );
    } else {
      stars[1].SetActive(missionWin);
      starsCoins[1].gameObject.SetActive(false);
    }

    // These three are started without yield, so they run together and this coroutine ends before
    // they finish.
    StartCoroutine( SetCoins(0, collCoins, collectedCoins, Color.white) );
    StartCoroutine( SetCoins(0, enemiesCoins, headBounty, Color.white) );
    StartCoroutine( SetCoins(firstPlaceCoins + missionCoins, collCoins + enemiesCoins + firstPlaceCoins + missionCoins, total, Color.white) );
  }

  public IEnumerator SetStars(int star, int coins) {
    Audio.PlayAsync("game_finish_stars");
    // When the slot is empty, the sound still plays but there is no wait.
    if (stars[star] != null) {
      stars[star].SetActive(true);
      particles[star].SetActive(true);
      RunActor(stars[star].GetComponent<Animation>(), true);
      // The star's coin label counts up without being awaited, so it overlaps the one-second
      // pause.
      StartCoroutine( SetCoins(0, coins, starsCoins[star], Color.yellow) );
      yield return WaitForRealSeconds(1f);
    }
  }

  public IEnumerator SetCoins(int prev, int total, UILabel coinLabel, Color labelColor) {
    // The step is total/50, with a floor of 1. For example, 120 gives 2, and 30 gives 1.
    int step = total / countSteps;
    if (step < 1) {
      step = 1;
    }
    string sndId = Audio.Play("game_finish_scoring", 1f, false, false);
    // The loop goes one step past total, so the last pass clamps to the exact total. If prev
    // already reaches total+step, the label is never updated.
    while (prev < total + step) {
      if (prev >= total) {
        prev = total;
        coinLabel.text = prev.ToString();
        coinLabel.color = labelColor;
        Audio.Stop(sndId);
        yield break;
      } else {
        coinLabel.text = prev.ToString();
        coinLabel.color = labelColor;
      }

      yield return WaitForRealSeconds(0.01f);
      prev += step;
    }
    Audio.Stop(sndId);
  }

  void RunActor(Animation animation, bool isForward, EventDelegate.Callback callBack = null) {
    var animations = new List<Animation>();
    animations.Add(animation);
    RunActor(animations, isForward, callBack);
  }

  void RunActor(List<Animation> animations, bool isForward, EventDelegate.Callback callBack=null) {
    AnimationOrTween.Direction value = (isForward ? AnimationOrTween.Direction.Forward : AnimationOrTween.Direction.Reverse);
    foreach (Animation animation in animations) {
      if (animation != null) {
        var anim = ActiveAnimation.Play(animation, value);
        if (callBack != null) {
          // The callback is added one-shot, once for each animation played.
          EventDelegate.Add(anim.onFinished, callBack, true);
        }
      }
    }
  }

  public Coroutine WaitForRealSeconds(float time) {
    return StartCoroutine(WaitForRealSecondsImpl(time));
  }

  private IEnumerator WaitForRealSecondsImpl(float time) {
    float startTime = Time.realtimeSinceStartup;
    // This polls every frame against unscaled real time.
    while (Time.realtimeSinceStartup - startTime < time) {
      yield return 1;
    }
  }
}
