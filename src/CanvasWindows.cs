/*
 * Drives the race canvas: the pre-race mission screen, the pause screen, the end-of-race result
 * screen and a rewarded-video offer for a rocket booster, all reached through a lazily created
 * singleton. Init wires the buttons to InterfaceModel actions and stores the location and mission
 * type that the icon helpers read later. Every screen reads
 * ProgressBase<ProgressManager>.instance, and settings.chalengesStart switches each one between
 * the regular level layout and the challenge layout. ShowResutl records a win or loss with
 * LevelBooster and starts ResultsAnimation, which counts coin totals up with LerpText and enables
 * Next only when it finishes. Video rewards come back through AddBoosterInSeconds and
 * AddCoinsForVideo; the latter saves a timestamp in PlayerPrefs that ShowResutl reads to apply a
 * cooldown to the result video button.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using System.Globalization;

public class CanvasWindows : MonoBehaviour {
	/// <summary>
	/// Backing field for the singleton; filled on first access of instance.
	/// </summary>
	private static CanvasWindows _instance = null;

	/// <summary>
	/// Instantiates the "CanvasWindow" prefab from a Resources folder on first access and caches
	/// its CanvasWindows component. Unity's overloaded == also reports a destroyed object as null,
	/// so after the canvas is destroyed the next access builds a new copy. The prefab must exist
	/// under that name and carry this component.
	/// </summary>
	public static CanvasWindows instance {
		get {
			if(_instance == null)
			{
				_instance = (Instantiate(Resources.Load("CanvasWindow")) as GameObject).GetComponent<CanvasWindows>();
			}
			return _instance;
		}
	}

	[Serializable]
	public class RaceMissionImages {
		public GameObject Coins;
		public GameObject Flips;
		public GameObject Kills;
		public GameObject Place;
		public GameObject Time;
		public GameObject[] Boss;
		public GameObject Ram;
		public GameObject Obstacles;
	}

    [SerializeField]
                public RaceMissionImages MissionImages = new RaceMissionImages();
    public RaceMissionImages MissionImagesNEW = new RaceMissionImages();

    /// <summary>
    /// One backdrop per location. SetLocationImage shows entry CurrentLocation - 1, and
    /// ShowResultBack shows only the last entry.
    /// </summary>
    public List<GameObject> LocationsImages = new List <GameObject>();

	/// <summary>
	/// Set by Init and read by SetMissionImage to choose which icon to show.
	/// </summary>
	SerializableClasses.LevelData.Mission CurrentRaceTipe;
    /// <summary>
    /// Location number as used by the icon helpers: 1 selects the first image, and 0 selects none.
    /// </summary>
    int CurrentLocation;

	/// <summary>
	/// Used both to write and to parse the "resultLastVideoAd" PlayerPrefs value, always with the
	/// invariant culture. The writer and the reader must keep the same format, or
	/// DateTime.ParseExact in ShowResutl throws.
	/// </summary>
	private string dateTimeFormat = "yyyy.dd.MM HH:mm:ss";

	[Header("Default")]
	[Space(10)]
	public Animator WindowsAnimator;
	/// <summary>
	/// Source of the localized strings for captions, labels and mission texts, looked up with
	/// GetWord and its own key fields.
	/// </summary>
	public interfacesLocalizator Localizator;
    public Text Caption;
	public GameObject DefaultWindow;


    [Header("ToDo")]
	[Space(10)]
	public GameObject ToDoWindow;

	public CanvasGroup Cup;
	public Animator CupAnim;
	public Text CupText;
	public Animator CupTextAnim;

	public CanvasGroup Star;
	public Animator StarAnim;
	public Text StarText;
	public Animator StarTextAnim;

	public Button ToDoLevels;
	public Button ToDoResume;

	[Header("Pause")]
	[Space(10)]
	public GameObject PauseWindow;
    public Text LocationText;
	public Text CUPText;
	public Text STARText;
	public Button PauseRestert;
	public Button PauseRestertADS;
	public Button PauseLevels;
	public Button Pauseresume;
	/// <summary>
	/// Challenge panel on the pause screen; ShowPause shows it in place of the restart button while
	/// a challenge runs.
	/// </summary>
	public GameObject ChalengsPause;

	/// <summary>
	/// Receives the live "done/target" challenge progress written by CHEACK() when the game is
	/// paused.
	/// </summary>
	public Text chalngesssTEXTpause;

	[Space(10)]
	[Header("Result")]
	public GameObject ResultWindow;

	/// <summary>
	/// Cup and star badges that ResultsAnimation reveals, outside challenges, according to the
	/// first-place and mission results.
	/// </summary>
	public GameObject StarObj;
	public GameObject CupObj;


	/// <summary>
	/// Challenge progress panel on the result screen; CHEACK(Text) turns it on and writes its text.
	/// </summary>
	public GameObject Chalendg;
	public Text TextCHALENDG;

	/// <summary>
	/// Reward icons for a finished challenge. The period check methods show one of them and turn on
	/// their shared parent through coin's parent, so all three are expected to sit under that same
	/// parent.
	/// </summary>
	public GameObject coin, spin, fuel;

	/// <summary>
	/// Label and count pairs on the result screen. ShowResutl localizes the labels, and
	/// ResultsAnimation animates the counts.
	/// </summary>
	public Text Collected;
	public Text CollectedCount;
	public Text Killed;
	public Text KilledCound;
	public Text Total;
	public Text totalCount;

	/// <summary>
	/// The ADS restart variants are used for pack 5 and call the same restart handler; only which
	/// button is visible differs.
	/// </summary>
	public Button ResultRestart;
	public Button ResultRestartADS;
	public Button ResultResume;
	/// <summary>
	/// Next button for challenge mode; ShowResutl shows it instead of ResultResume and
	/// ResultRestart.
	/// </summary>
	public Button ResultResumeChallengs;
	/// <summary>
	/// Coin bonus video button. ShowResutl only ever hides it: on the first level, after a loss, in
	/// pack 5, in challenges and during the cooldown.
	/// </summary>
	public Button ResultVideoAd;
	/// <summary>
	/// Every label here gets the same "+N%" bonus text when the cooldown has passed.
	/// </summary>
	public Text[] ResultVideoTextReward;

	[Space(10)]
	public Animator watchAdBoosterAnimator;

	/// <summary>
	/// Level data last passed to ShowToDoForPause.
	/// </summary>
	SerializableClasses.LevelData leveData;
	
	// Buttons
	public void Init(int currentLoc, SerializableClasses.LevelData.Mission rt) {
		// Stored here and read later, when ShowToDoAfter picks the location backdrop and mission
		// icon.
		CurrentLocation = currentLoc;
		CurrentRaceTipe = rt;

        ToDoLevels.onClick.AddListener(() =>
                                       {
                                           InterfaceModel.instance.OnClickButtonCommonLeft();
                                       });

        ToDoResume.onClick.AddListener(() =>
                                       {
                                           // Plays the closing sound, then continues through the
                                           // common right-button action, which is the same one the
                                           // pause Resume button uses.
                                           Audio.PlayAsync("screen_off");
                                           InterfaceModel.instance.OnClickButtonCommonRight();
                                       });

        Pauseresume.onClick.AddListener(() =>
                                        {
                                            Audio.PlayAsync("screen_off");
                                            InterfaceModel.instance.OnClickButtonCommonRight();
                                        });

        PauseRestert.onClick.AddListener(() =>
                                         {
                                             InterfaceModel.instance.OnButtonRestartClick();
                                         }
                                        );
		
		// Pack-5 variant of the pause restart button, with the same handler as PauseRestert.
		PauseRestertADS.onClick.AddListener(() =>
										 {
											 InterfaceModel.instance.OnButtonRestartClick();
										 }
										);

        PauseLevels.onClick.AddListener(() =>
                                        {
                                           InterfaceModel.instance.OnClickButtonCommonLeft();
                                        });

        ResultRestart.onClick.AddListener(() =>
                                          {
                                              InterfaceModel.instance.OnButtonRestartClick();
                                          });
		
		ResultRestartADS.onClick.AddListener(() =>
		                                     {
		                                         InterfaceModel.instance.OnButtonRestartClick();
		                                     });

        // Interstitial rule for players with no purchase who did not watch the booster video this
        // session. With ShowIterstitial false, the press shows no ad and only sets the flag to
        // true. With the flag true, an ad is shown unless RateUs.previousSuccessLevelAndFirstWin
        // is set. This handler never sets the flag back to false. Navigation runs in every case.
        ResultResume.onClick.AddListener(() =>
                                         {
                                             if (!ProgressBase<ProgressManager>.instance.review.atLeastOnePurchase && !ProgressBase<ProgressManager>.instance.game.useBoosterVideo)
                                             {
                                                 if (ProgressBase<ProgressManager>.instance.game.ShowIterstitial)
                                                 {
                                                     if (!RateUs.previousSuccessLevelAndFirstWin)
                                                     {
                                                         AdvertWrapper.instance.ShowInterstitial();
                                                     }
                                                 }
                                                 else
                                                 {
                                                     ProgressBase<ProgressManager>.instance.game.ShowIterstitial = !ProgressBase<ProgressManager>.instance.game.ShowIterstitial;
                                                 }
                                             }
                                             InterfaceModel.instance.OnClickButtonCommonRight();
                                         });

        // Challenge-mode Next button; it applies the same interstitial rule as ResultResume.
        ResultResumeChallengs.onClick.AddListener(() =>
                                                  {
                                                      if (!ProgressBase<ProgressManager>.instance.review.atLeastOnePurchase && !ProgressBase<ProgressManager>.instance.game.useBoosterVideo)
                                                      {
                                                          if (ProgressBase<ProgressManager>.instance.game.ShowIterstitial)
                                                          {
                                                              if (!RateUs.previousSuccessLevelAndFirstWin)
                                                              {
                                                                  AdvertWrapper.instance.ShowInterstitial();
                                                              }
                                                          }
                                                          else
                                                          {
                                                              ProgressBase<ProgressManager>.instance.game.ShowIterstitial = !ProgressBase<ProgressManager>.instance.game.ShowIterstitial;
                                                          }
                                                      }
                                                      InterfaceModel.instance.OnClickButtonCommonRight();
                                                  });
	}


    #region private
    /// <summary>
    /// Clamps CurrentLocation to 0..LocationsImages.Count and writes it back into the field, then
    /// shows only entry CurrentLocation - 1. For example, with 5 images a location of 7 becomes 5,
    /// so entry 4 is shown; a location of 0 hides every image. The write-back also changes what
    /// SetMissionImage sees, which ShowToDoAfter calls afterwards.
    /// </summary>
    private void SetLocationImage()
    {
        CurrentLocation = Mathf.Clamp(CurrentLocation, 0, LocationsImages.Count);
        
        for (int i = 0; i < LocationsImages.Count; i++)
        {
            if (i == (CurrentLocation - 1))
            {
                LocationsImages[i].SetActive(true);
            }
            else
            {
                LocationsImages[i].SetActive(false);
            }
        }
    }
    

	/// <summary>
	/// First hides every icon in both sets, boss icons included, so exactly one icon or none is
	/// visible afterwards. A mission value with no case leaves everything hidden.
	/// </summary>
	void SetMissionImage()
	{
		MissionImages.Coins.SetActive(false);
		MissionImages.Flips.SetActive(false);
		MissionImages.Kills.SetActive(false);
		MissionImages.Place.SetActive(false);
		MissionImages.Time.SetActive(false);
		MissionImages.Ram.SetActive(false);
		MissionImages.Obstacles.SetActive(false);
        
        MissionImagesNEW.Coins.SetActive(false);
        MissionImagesNEW.Flips.SetActive(false);
        MissionImagesNEW.Kills.SetActive(false);
        MissionImagesNEW.Place.SetActive(false);
        MissionImagesNEW.Time.SetActive(false);
        MissionImagesNEW.Ram.SetActive(false);
        MissionImagesNEW.Obstacles.SetActive(false);    

		for(int i = 0; i < MissionImages.Boss.Length; ++i)
		{
			MissionImages.Boss[i].SetActive(false);
		}
        
        for(int i = 0; i < MissionImagesNEW.Boss.Length; ++i)
        {
            MissionImagesNEW.Boss[i].SetActive(false);
        }

		// Location 5 uses the separate MissionImagesNEW set; every other location uses the regular
		// set.
		if(CurrentLocation != 5)
		{	
			switch(CurrentRaceTipe)
			{
				case SerializableClasses.LevelData.Mission.Coins:
				MissionImages.Coins.SetActive(true);
				break;
				case SerializableClasses.LevelData.Mission.Flips:
				MissionImages.Flips.SetActive(true);
				break;
				case SerializableClasses.LevelData.Mission.Kills:
				MissionImages.Kills.SetActive(true);
				break;
				case SerializableClasses.LevelData.Mission.Place:
				MissionImages.Place.SetActive(true);
				break;
				case SerializableClasses.LevelData.Mission.Time:
				MissionImages.Time.SetActive(true);
				break;
				case SerializableClasses.LevelData.Mission.KillBoss:
                    // Shows only Boss[CurrentLocation - 1]; location 3 shows Boss[2]. If the
                    // location is outside the array, no boss icon is shown and nothing throws.
                    for(int i = 0; i < MissionImages.Boss.Length; ++i)
                    {
                        if(i == CurrentLocation - 1)
                        {
                            MissionImages.Boss[i].SetActive(true);
                        }
                    }
				break;
				case SerializableClasses.LevelData.Mission.Ram:
				MissionImages.Ram.SetActive(true);
				break;
				case SerializableClasses.LevelData.Mission.Obstacles:
				MissionImages.Obstacles.SetActive(true);
				break;
			}
		}
		else
		{
			switch(CurrentRaceTipe)
			{
				case SerializableClasses.LevelData.Mission.Coins:
					MissionImagesNEW.Coins.SetActive(true);
					break;
				case SerializableClasses.LevelData.Mission.Flips:
					MissionImagesNEW.Flips.SetActive(true);
					break;
				case SerializableClasses.LevelData.Mission.Kills:
					MissionImagesNEW.Kills.SetActive(true);
					break;
				case SerializableClasses.LevelData.Mission.Place:
					MissionImagesNEW.Place.SetActive(true);
					break;
				case SerializableClasses.LevelData.Mission.Time:
					MissionImagesNEW.Time.SetActive(true);
					break;
				case SerializableClasses.LevelData.Mission.Ram:
					MissionImagesNEW.Ram.SetActive(true);
					break;
				case SerializableClasses.LevelData.Mission.Obstacles:
					MissionImagesNEW.Obstacles.SetActive(true);
					break;
                case SerializableClasses.LevelData.Mission.KillBoss:
                    // The location-5 set has a single boss icon at index 0. An empty Boss array
                    // here throws IndexOutOfRangeException.
                    MissionImagesNEW.Boss[0].SetActive(true);
                    break;
			}
		}
	}

    /// <summary>
    /// Prepares the result backdrop. It hides every mission icon in both sets, then shows only the
    /// last location image for regular races and no location image at all during a challenge.
    /// ShowResutl calls it just before the result window is shown.
    /// </summary>
    public void ShowResultBack()
    {
        MissionImages.Coins.SetActive(false);
        MissionImages.Flips.SetActive(false);
        MissionImages.Kills.SetActive(false);
        MissionImages.Place.SetActive(false);
        MissionImages.Time.SetActive(false);
        MissionImages.Ram.SetActive(false);
        MissionImages.Obstacles.SetActive(false);
        
        for(int i = 0; i < MissionImages.Boss.Length; ++i)
        {
            MissionImages.Boss[i].SetActive(false);
        }
        
        MissionImagesNEW.Coins.SetActive(false);
        MissionImagesNEW.Flips.SetActive(false);
        MissionImagesNEW.Kills.SetActive(false);
        MissionImagesNEW.Place.SetActive(false);
        MissionImagesNEW.Time.SetActive(false);
        MissionImagesNEW.Ram.SetActive(false);
        MissionImagesNEW.Obstacles.SetActive(false);
        
        for(int i = 0; i < MissionImagesNEW.Boss.Length; ++i)
        {
            MissionImagesNEW.Boss[i].SetActive(false);
        }
        
        // Bounds the stored location the same way SetLocationImage does; the loop below does not
        // use it.
        CurrentLocation = Mathf.Clamp(CurrentLocation, 0, LocationsImages.Count);
        
        for (int i = 0; i < LocationsImages.Count; i++)
        {
            if (!ProgressBase<ProgressManager>.instance.settings.chalengesStart)
            {
                if (i == LocationsImages.Count - 1)
                {
                    LocationsImages[i].SetActive(true);
                }
                else
                {
                    LocationsImages[i].SetActive(false);
                }
            }
            else
            {
                LocationsImages[i].SetActive(false);
            }
        }
    }
    #endregion

    /// <summary>
    /// Hides the location label and every panel, then closes the booster offer if it is open. When
    /// that close animation ends, HideBoosterVideoAd starts the race, so calling this while the
    /// offer is visible also starts the race.
    /// </summary>
    public void HideWindows()
    {
        LocationText.gameObject.SetActive(false);
        DefaultWindow.SetActive(false);
        ToDoWindow.SetActive(false);

        PauseWindow.SetActive(false);
        ResultWindow.SetActive(false);

        HideBoosterVideoAd();
    }

    /// <summary>
    /// Hides the same panels after 1.5 seconds. WaitForSeconds counts scaled time, so with
    /// Time.timeScale at 0 this never completes. The location label and the booster window are left
    /// alone.
    /// </summary>
    public IEnumerator HideWindowsEnum()
    {
        yield return new WaitForSeconds(1.5f);

        DefaultWindow.SetActive(false);
        ToDoWindow.SetActive(false);

        PauseWindow.SetActive(false);
        ResultWindow.SetActive(false);
    }

	/// <summary>
	/// Asks GameManager to load the "Levels" scene.
	/// </summary>
	public void OnLevels() {
		GameManager.instance.LoadLevel("Levels", true);
	}

	/// <summary>
	/// Does nothing unless the booster window is active. It switches the Animator to Normal update
	/// mode, which follows scaled time, then plays "BoosterWindowAnim" in reverse.
	/// </summary>
	public void HideBoosterVideoAd() {
		if (watchAdBoosterAnimator.gameObject.activeSelf == true) {
			watchAdBoosterAnimator.updateMode = AnimatorUpdateMode.Normal;
			ActiveAnimation aa = ActiveAnimation.Play(watchAdBoosterAnimator, "BoosterWindowAnim", AnimationOrTween.Direction.Reverse, AnimationOrTween.EnableCondition.EnableThenPlay, AnimationOrTween.DisableCondition.DoNotDisable);
			// Runs only when the reverse animation completes: it starts the race, then deactivates
			// the window so the activeSelf check above skips later calls.
			aa.onFinished.Add(new EventDelegate(() => {
				InterfaceModel.instance.OnButtonStartClick();
				watchAdBoosterAnimator.gameObject.SetActive(false);
			}));
		}
	}

	/// <summary>
	/// Marks the pending video as Booster before the video is requested. AddBoosterInSeconds grants
	/// the rocket only while that mark is still set. AddBoosterInSeconds is passed as the
	/// completion callback.
	/// </summary>
	public void ShowBoosterVideo()
    {
		InterfaceModel.instance.pVideoAd = InterfaceModel.VideoAdType.Booster;
        GameManager.instance.ShowDaltavikVideo(false, AddBoosterInSeconds);
	}
	
	/// <summary>
	/// Fallback for the booster reward. If a Chartboost interstitial for "Race Booster" is cached,
	/// it is shown and the booster is granted when it closes. Otherwise a "no video" notice is
	/// shown, but only for a pending booster request; closing the notice closes the booster window.
	/// The pending type is then reset to Default.
	/// </summary>
	void DaltavikVideoIsNotAvailable() {
		string placement = "Race Booster";
		if (AdsWrapper.ChartboostHasCachedInterstitial(placement)) {
			// Saved before the show callback sets timeScale to 0, so closing the ad restores the
			// earlier speed, for example 1, rather than leaving the game paused.
			float ts = Time.timeScale;
			AdsWrapper.ChartboostShowInterstitial(placement, () => {
				GameManager.PauseAudio();
				Time.timeScale = 0;
			}, () => {
				GameManager.ResumeAudio();
				Time.timeScale = ts;
				// Called with the default watched = true, so the booster window closes and the
				// rocket is added if the pending type is still Booster.
				AddBoosterInSeconds();
			});
		}
		else {
		  if (InterfaceModel.instance.pVideoAd == InterfaceModel.VideoAdType.Booster) {
				NoVideoAvailable.Show(HideBoosterVideoAd);
			}

            InterfaceModel.instance.pVideoAd = InterfaceModel.VideoAdType.Default;
		}
	}
	
    /// <summary>
    /// Video completion callback; watched = false does nothing. Otherwise it closes the booster
    /// window, which starts the race when the close animation ends, and adds a Rocket boost of 3.0
    /// if the pending type was Booster. It logs the analytics event, resets the pending type and
    /// sets useBoosterVideo. That flag makes the result Next handlers skip interstitials.
    /// </summary>
    public void AddBoosterInSeconds(bool watched = true)
    {
		if (watched) {
            HideBoosterVideoAd();
			// This check must come before pVideoAd is reset to Default below, or the rocket would
			// never be added.
			if (InterfaceModel.instance.pVideoAd == InterfaceModel.VideoAdType.Booster) {
				RaceManager.instance.AddBoost(Boosts.enBoost.Rocket, 3.0f);
			}

			AnalyticsManager.LogEvent("video", "ads_watched", "booster_rocket");

            InterfaceModel.instance.pVideoAd = InterfaceModel.VideoAdType.Default;
            ProgressBase<ProgressManager>.instance.game.useBoosterVideo = true;
		}
    }


	/// <summary>
	/// Starts ShowToDoAfter on this component, so the work happens a few frames later and not
	/// during this call.
	/// </summary>
	public void ShowToDo(bool isCup, bool isStar, string mission, int target) {
		
        StartCoroutine(ShowToDoAfter(isCup, isStar, mission, target));
	}

    /// <summary>
    /// Waits four frames (yield return null four times), then hides every panel and sets the
    /// location backdrop and mission icon. It then either starts the race at once or opens the
    /// booster offer. In the offer case the race starts later, from HideBoosterVideoAd's finish
    /// callback.
    /// </summary>
    public IEnumerator ShowToDoAfter(bool isCup, bool isStar, string mission, int target)
    {
        yield return null;
        yield return null;
        yield return null;
		yield return null;

        HideWindows();

        SetLocationImage();

        // Challenge races show a regular-set icon chosen by flag priority: coins, then cups (Place
        // icon), then flips, then kills. Boss icons are not reset in this branch.
        if(ProgressBase<ProgressManager>.instance.settings.chalengesStart)
        {
            MissionImages.Coins.SetActive(false);
            MissionImages.Flips.SetActive(false);
            MissionImages.Kills.SetActive(false);
            MissionImages.Place.SetActive(false);
            MissionImages.Time.SetActive(false);
            MissionImages.Ram.SetActive(false);
            MissionImages.Obstacles.SetActive(false);
            
            MissionImagesNEW.Coins.SetActive(false);
            MissionImagesNEW.Flips.SetActive(false);
            MissionImagesNEW.Kills.SetActive(false);
            MissionImagesNEW.Place.SetActive(false);
            MissionImagesNEW.Time.SetActive(false);
            MissionImagesNEW.Ram.SetActive(false);
            MissionImagesNEW.Obstacles.SetActive(false);
            
            if (ProgressBase<ProgressManager>.instance.settings.StartMissionsCoin)
            {
                MissionImages.Coins.SetActive(true);
            }
            else if (ProgressBase<ProgressManager>.instance.settings.StartMissionsCups)
            {
                MissionImages.Place.SetActive(true);
            }
            else if (ProgressBase<ProgressManager>.instance.settings.StartMissionsFlips)
            {
                MissionImages.Flips.SetActive(true);
            }
            else if (ProgressBase<ProgressManager>.instance.settings.StartMissionsKils)
            {
                MissionImages.Kills.SetActive(true);
            }
        }
        else
        {
            SetMissionImage();
        }

		// The very first level, pack 1 level 1, starts without a booster offer.
		if ((ProgressBase<ProgressManager>.instance.levels.active_pack == 1) && (ProgressBase<ProgressManager>.instance.levels.active_level == 1)) {
		    InterfaceModel.instance.OnButtonStartClick();
		    yield break;
		}
		
		// For other levels the offer opens only when LevelBooster reports that the previous
		// attempt at this level was lost; ShowResutl records that result. Otherwise the race
		// starts at once.
		if (LevelBooster.IsPreviousLost(ProgressBase<ProgressManager>.instance.levels.active_pack, ProgressBase<ProgressManager>.instance.levels.active_level) == false) {
		    InterfaceModel.instance.OnButtonStartClick();
		    yield break;
		}
		else {			
			// Nothing here starts the race. Closing the window through HideBoosterVideoAd, or
			// getting the booster reward, does that.
			ActiveAnimation.Play(watchAdBoosterAnimator, "BoosterWindowAnim", AnimationOrTween.Direction.Forward, AnimationOrTween.EnableCondition.EnableThenPlay, AnimationOrTween.DisableCondition.DoNotDisable);
            yield break;
		}
    }


    /// <summary>
    /// Builds the pause screen: the "Pause" caption, live challenge progress, the level label, the
    /// mission text and the restart buttons that suit the mode.
    /// </summary>
    public void ShowPause()
	{		
		HideWindows();
		DefaultWindow.SetActive(true);
        
        Caption.text = Localizator.GetWord(Localizator.Pause);
        
		PauseWindow.SetActive(true);
        // Writes challenge progress including this run's live counts from RaceManager. It runs
        // outside challenges too, and then reads whichever settings flags are set.
        CHEACK();
        Audio.PlayAsync("screen_on");
		string numLevel = string.Empty;

		// Levels 1-9 get a number. Pack 5 adds 45, pack 6 adds 36, and other packs add (pack - 1)
		// * 9. For example, pack 3 level 4 gives "22", pack 5 level 2 gives "47" and pack 6 level
		// 9 gives "45".
		if(ProgressBase<ProgressManager>.instance.levels.active_level < 10)
		{
			if(ProgressBase<ProgressManager>.instance.levels.active_pack == 5)
			{
				numLevel = (ProgressBase<ProgressManager>.instance.levels.active_level + 45).ToString();
			}
			else if(ProgressBase<ProgressManager>.instance.levels.active_pack == 6)
			{
				numLevel = (ProgressBase<ProgressManager>.instance.levels.active_level + 36).ToString();
			}
            else
            {
                numLevel = (ProgressBase<ProgressManager>.instance.levels.active_level + (ProgressBase<ProgressManager>.instance.levels.active_pack - 1) * 9).ToString();
            }
		}
		else
			switch(ProgressBase<ProgressManager>.instance.levels.active_level)
		{
			case 10:
				{
                    if (ProgressBase<ProgressManager>.instance.levels.active_pack == 1)
                    {
                        numLevel = "A1";
                    }
                    if (ProgressBase<ProgressManager>.instance.levels.active_pack == 2)
                    {
                        numLevel = "B1";
                    }                
                    if (ProgressBase<ProgressManager>.instance.levels.active_pack == 3)
                    {
                        numLevel = "C1";
                    }                
                    if (ProgressBase<ProgressManager>.instance.levels.active_pack == 4)
                    {
                        numLevel = "D1";
                    }                
                    if (ProgressBase<ProgressManager>.instance.levels.active_pack == 5)
                    {
                        numLevel = "F1";
                    }
                    if (ProgressBase<ProgressManager>.instance.levels.active_pack == 6)
                    {
                        numLevel = "E1";
                    }
                }
				break;
			case 11:
				{
                    if (ProgressBase<ProgressManager>.instance.levels.active_pack == 1)
                    {
                        numLevel = "A2";
                    }
                    if (ProgressBase<ProgressManager>.instance.levels.active_pack == 2)
                    {
                        numLevel = "B2";
                    }                    
                    if (ProgressBase<ProgressManager>.instance.levels.active_pack == 3)
                    {
                        numLevel = "C2";
                    }
                    if (ProgressBase<ProgressManager>.instance.levels.active_pack == 4)
                    {
                        numLevel = "D2";
                    }
                    if (ProgressBase<ProgressManager>.instance.levels.active_pack == 5)
                    {
                        numLevel = "F2";
                    }
                    if (ProgressBase<ProgressManager>.instance.levels.active_pack == 6)
                    {
                        numLevel = "E2";
                    }
                }
				break;
			case 12:
				{
                    if (ProgressBase<ProgressManager>.instance.levels.active_pack == 1)
                    {
                        numLevel = "A3";
                    }
                    if (ProgressBase<ProgressManager>.instance.levels.active_pack == 2)
                    {
                        numLevel = "B3";
                    }                    
                    if (ProgressBase<ProgressManager>.instance.levels.active_pack == 3)
                    {
                        numLevel = "C3";
                    }
                    if (ProgressBase<ProgressManager>.instance.levels.active_pack == 4)
                    {
                        numLevel = "D3";
                    }
                    if (ProgressBase<ProgressManager>.instance.levels.active_pack == 5)
                    {
                        numLevel = "F3";
                    }
                    if (ProgressBase<ProgressManager>.instance.levels.active_pack == 6)
                    {
                        numLevel = "E3";
                    }
                }
				break;
		}
		
		string ZoneLoc = string.Empty;
		
		// Pack and level are 1-based here, so the config arrays are indexed with value minus one.
		// A value of 0 or beyond the config throws.
		SerializableClasses.LevelData lDatas = Config.Load<SerializableClasses.GameData>("LevelData").packs[ProgressBase<ProgressManager>.instance.levels.active_pack-1].levels[ProgressBase<ProgressManager>.instance.levels.active_level - 1];
			
		ShowToDoForPause(lDatas);

		// Pack 6 reads its name directly through LanguageManager with the "NECROPOLIS" key. Pack 5
		// and every other pack not listed fall to the default name.
		switch(ProgressBase<ProgressManager>.instance.levels.active_pack)
		{
			case 1:
				{
					ZoneLoc = Localizator.GetWord(Localizator.EGYPT);
				}
				break;
			case 2:
				{
					ZoneLoc = Localizator.GetWord(Localizator.POMPEI);
				}
				break;
			case 3:
				{
					ZoneLoc = Localizator.GetWord(Localizator.ANTARCTICA);
				}
				break;
			case 4:
				{
					ZoneLoc = Localizator.GetWord(Localizator.TRANSYLVANIA);
				}
				break;
			case 6:
				{
					ZoneLoc = LanguageManager.Instance.GetTextValue("NECROPOLIS");
				}
				break;
			default:
				{
					ZoneLoc = Localizator.GetWord(Localizator.NEMEZIDA);
				}
				break;
		}
		
		CUPText.text = Localizator.GetWord(Localizator.WinTheRace);
		
		// "**" must be replaced before "*", since replacing "*" first would also eat both stars of
		// "**". For example, a template "** - *" with number "22" and zone X gives "22 - X".
		string lvl = Localizator.GetWord(Localizator.LevelNum);
		lvl = lvl.Replace("**", numLevel);
		
		lvl = lvl.Replace("*", ZoneLoc);

        LocationText.gameObject.SetActive(true);

        // The challenge label takes priority monthly, then weekly, then daily. If none of the
        // three flags is set, LocationText keeps whatever text it had.
        if (ProgressBase<ProgressManager>.instance.settings.chalengesStart)
        {
            if (ProgressBase<ProgressManager>.instance.settings.StartMonth)
            {
                LocationText.text = LanguageManager.Instance.GetTextValue("MONTHLY CHALLENGE");
            }
            else if (ProgressBase<ProgressManager>.instance.settings.StartWeek)
            {
                LocationText.text = LanguageManager.Instance.GetTextValue("WEEKLY CHALLENGE");
            }
            else if (ProgressBase<ProgressManager>.instance.settings.StartDailt)
            {
                LocationText.text = LanguageManager.Instance.GetTextValue("DAILY CHALLENGE");
            }
        }
        else
        {
            LocationText.text = lvl;
        }
		
		// Includes inactive children, since PauseRestert may currently be hidden from an earlier
		// layout.
		PauseRestert.GetComponentInChildren<Text>(true).text = Localizator.GetWord(Localizator.Restart);
		PauseLevels.GetComponentInChildren<Text>().text = Localizator.GetWord(Localizator.Levels);
		Pauseresume.GetComponentInChildren<Text>().text = Localizator.GetWord(Localizator.Resume);

        // Three layouts: a challenge hides restart and the cup/star rows; pack 5 swaps in the ADS
        // restart button; all other packs use the plain restart button.
        if (ProgressBase<ProgressManager>.instance.settings.chalengesStart)
        {
            PauseRestert.gameObject.SetActive(false);
            ChalengsPause.SetActive(true);
            
            CUPText.transform.parent.gameObject.SetActive(false);
            STARText.transform.parent.gameObject.SetActive(false);
        }
		else if (ProgressBase<ProgressManager>.instance.levels.active_pack == 5)
        {
            PauseRestert.gameObject.SetActive(false);
            PauseRestertADS.gameObject.SetActive(true);
            ChalengsPause.SetActive(false);
            CUPText.transform.parent.gameObject.SetActive(true);
            STARText.transform.parent.gameObject.SetActive(true);
        }
        else
        {
            PauseRestert.gameObject.SetActive(true);
            PauseRestertADS.gameObject.SetActive(false);
            ChalengsPause.SetActive(false);
            CUPText.transform.parent.gameObject.SetActive(true);
            STARText.transform.parent.gameObject.SetActive(true);
        }
	}

	/// <summary>
	/// Keeps the level data and fills the star row with the mission text; the cup and star flags
	/// passed along are read from the current level's progress.
	/// </summary>
	public void ShowToDoForPause(SerializableClasses.LevelData lData)
	{
		leveData = lData;
		
		SetToDoTexts(ProgressBase<ProgressManager>.instance.levels.Pack().Level().isFirstPlace, ProgressBase<ProgressManager>.instance.levels.Pack().Level().isMissionWin, leveData.mission, (int)leveData.target);
	}

	/// <summary>
	/// Picks the localized template for the mission, then replaces every "*" with the target. For
	/// example, a template "Collect *" with target 50 gives "Collect 50". A mission with no case
	/// keeps the previous text but still gets the substitution.
	/// </summary>
	void SetToDoTexts(bool isCup, bool isStar, SerializableClasses.LevelData.Mission mission, int target) {
		switch(mission)
		{
			case SerializableClasses.LevelData.Mission.Coins:
				STARText.text = Localizator.GetWord(Localizator.CoinsMission);
			break;
			case SerializableClasses.LevelData.Mission.Flips:
				STARText.text = Localizator.GetWord(Localizator.FlipsMission);
			break;
			case SerializableClasses.LevelData.Mission.Kills:
				STARText.text = Localizator.GetWord(Localizator.KillsMission);
			break;
			case SerializableClasses.LevelData.Mission.Place:
				STARText.text = Localizator.GetWord(Localizator.PlaceMission);
			break;
			case SerializableClasses.LevelData.Mission.Time:
				STARText.text = Localizator.GetWord(Localizator.TimeMission);
			break;
			case SerializableClasses.LevelData.Mission.KillBoss:
				STARText.text = Localizator.GetWord(Localizator.KillBossMission);
			break;
			case SerializableClasses.LevelData.Mission.Ram:
				STARText.text = Localizator.GetWord(Localizator.RamMission);
			break;
			case SerializableClasses.LevelData.Mission.Obstacles:
				STARText.text = Localizator.GetWord(Localizator.ObstaclesMission);
			break;
		}
		
		STARText.text = STARText.text.Replace("*", target.ToString ());
	}

	/// <summary>
	/// Next stays disabled until ResultsAnimation reaches its end. Then the button set is chosen by
	/// mode: challenge, pack 5 or regular.
	/// </summary>
	public void ShowResutl(bool _first, bool _missionWin, int _firstPlaceCoins, int _missionCoins, int _collCoins, int _enemiesCoins, bool death) {
        ResultResume.interactable = false;

        if (ProgressBase<ProgressManager>.instance.settings.chalengesStart)
        {
            ResultResumeChallengs.gameObject.SetActive(true);
            ResultResume.gameObject.SetActive(false);
            ResultRestart.gameObject.SetActive(false);
        }
		else if (ProgressBase<ProgressManager>.instance.levels.active_pack == 5)
        {
            ResultResumeChallengs.gameObject.SetActive(false);
            ResultResume.gameObject.SetActive(true);
            ResultRestart.gameObject.SetActive(false);
            ResultRestartADS.gameObject.SetActive(true);
        }
        else
        {
            ResultResumeChallengs.gameObject.SetActive(false);
            ResultResume.gameObject.SetActive(true);
            ResultRestart.gameObject.SetActive(true);
            ResultRestartADS.gameObject.SetActive(false);
        }

		// A race counts as lost on death, or when neither first place nor the mission was
		// achieved. LevelLose feeds LevelBooster.IsPreviousLost, which decides whether the next
		// start offers the booster.
		if ((death) || ((_first == false) && (_missionWin == false)))
        {
			LevelBooster.LevelLose(ProgressBase<ProgressManager>.instance.levels.active_pack, ProgressBase<ProgressManager>.instance.levels.active_level);
		}
		else {
			LevelBooster.LevelWin(ProgressBase<ProgressManager>.instance.levels.active_pack, ProgressBase<ProgressManager>.instance.levels.active_level);
		}

		HideWindows();
		DefaultWindow.SetActive(true);
        
        // The Victory caption needs a cup or a star and no death. The same expression decides
        // which button pulses below.
        SetCaption((_first || _missionWin) && (!death));
        ShowResultBack();
        ResultWindow.SetActive(true);
        Audio.PlayAsync("screen_on");
        
		// Starts the count-up; it runs on its own while the labels below are filled in.
		StartCoroutine(ResultsAnimation(_first, _missionWin, _firstPlaceCoins, _missionCoins, _collCoins, _enemiesCoins));
		
		Collected.text = Localizator.GetWord(Localizator.Collected);
		Killed.text = Localizator.GetWord(Localizator.Kills);
		Total.text = Localizator.GetWord(Localizator.Total);
		
		// Only one of the two button animators runs: Next after a win, Restart after a loss.
		ResultResume.GetComponent<Animator>().enabled = ((_first || _missionWin) && (!death));
		ResultRestart.GetComponent<Animator>().enabled = !((_first || _missionWin) && (!death));
		
		ResultRestart.GetComponentInChildren<Text>(true).text = Localizator.GetWord(Localizator.Restart);
		ResultResumeChallengs.GetComponentInChildren<Text>(true).text = Localizator.GetWord(Localizator.Next);
		ResultResume.GetComponentInChildren<Text>(true).text = Localizator.GetWord(Localizator.Next);

		// This block only hides the video button and never shows it. Its visibility otherwise
		// stays as the scene or an earlier call left it.
		if ((ProgressBase<ProgressManager>.instance.levels.active_pack == 1) && (ProgressBase<ProgressManager>.instance.levels.active_level == 1)) {
		    ResultVideoAd.gameObject.SetActive(false);
		}
		else {
            if ((death) || ((_first == false) && (_missionWin == false)))
            {
                ResultVideoAd.gameObject.SetActive(false);
            }
			
			if (ProgressBase<ProgressManager>.instance.levels.active_pack == 5)
			{
				ResultVideoAd.gameObject.SetActive(false);
			}
			
			if (ProgressBase<ProgressManager>.instance.settings.chalengesStart)
			{
				ResultVideoAd.gameObject.SetActive(false);
			}

		    string resultLastVideoAd = "resultLastVideoAd";

            // If no timestamp is saved, DateTime.MinValue serves as the default, so the first
            // check always finds the cooldown over. A stored string in any other format makes
            // ParseExact throw FormatException.
            DateTime lastVideoAd  = DateTime.ParseExact(PlayerPrefs.GetString(resultLastVideoAd, DateTime.MinValue.ToString(dateTimeFormat, CultureInfo.InvariantCulture)), dateTimeFormat, CultureInfo.InvariantCulture);
			
		    // Elapsed seconds are compared with the configured cooldown. For example, a 3600 s
		    // cooldown and a last video 600 s ago hides the button.
		    if ((DateTime.Now - lastVideoAd).TotalSeconds < PriceConfig.instance.timers.resultBonusSeconds) {
		        ResultVideoAd.gameObject.SetActive(false);
		    }
		    else {
                // Fills every reward label with the configured bonus, for example "+25%" for 25.
                Array.ForEach(ResultVideoTextReward, t => t.text = string.Format("+{0}%", PriceConfig.instance.timers.resultBonusPercents));
		    }
		}
	}

	/// <summary>
	/// Counts the result up in order, each step taking 0.5 s through LerpText. For example, with
	/// collected 30, enemies 20, first place 50, mission 40 and both cup and star: Collected goes
	/// 0→30, Killed 0→20, Total 0→50, then 50→100 and 100→140. With only one of cup or star, Total
	/// jumps once, 50→140. A zero amount skips its step, and its label keeps its previous text.
	/// </summary>
	public IEnumerator ResultsAnimation(bool isCup, bool isStar, int _firstPlaceCoins, int _missionCoins, int _collCoins, int _enemiesCoins) {
		
        // In a challenge, fills the result progress panel and its reward icon from the saved
        // challenge totals first.
        if(ProgressBase<ProgressManager>.instance.settings.chalengesStart)
        {
            CHEACK(TextCHALENDG);
        }
        
		int total = 0;

		if(_collCoins > 0)
		{
			total = _collCoins;
			Audio.PlayAsync("game_finish_scoring");
			yield return StartCoroutine(LerpText(CollectedCount, 0.5f, _collCoins));
		}
					
		if(_enemiesCoins > 0)
		{
			total += _enemiesCoins;
			Audio.PlayAsync("game_finish_scoring");
			yield return StartCoroutine(LerpText(KilledCound, 0.5f, _enemiesCoins));
		}
		
		if(total > 0)
		{
			Audio.PlayAsync("game_finish_scoring");
			yield return StartCoroutine(LerpText(totalCount, 0.5f, total));
		}
		
		// With both a cup and a star, the two bonuses are shown as separate steps, each with its
		// own pause and sounds. Otherwise one combined step follows.
		if(isCup == true && isStar == true)
		{
            if (!ProgressBase<ProgressManager>.instance.settings.chalengesStart)
            {
                CupObj.SetActive(isCup);
            }
			
			yield return Utilities.WaitForRealSeconds(0.5f);

            Audio.PlayAsync("game_finish_stars");
            Audio.PlayAsync("game_finish_scoring");
            yield return StartCoroutine(LerpText(totalCount, 0.5f, total + _firstPlaceCoins, total));
            
            // total is advanced after each step so that the next LerpText starts from the value
            // already shown.
            total += _firstPlaceCoins;
            
            if (!ProgressBase<ProgressManager>.instance.settings.chalengesStart)
            {
                StarObj.SetActive(isStar);
            }
            
            yield return Utilities.WaitForRealSeconds(0.5f);

            Audio.PlayAsync("game_finish_stars");
            Audio.PlayAsync("game_finish_scoring");
            yield return StartCoroutine(LerpText(totalCount, 0.5f, total + _missionCoins, total));
            
            total += _missionCoins;
		}
		else {
            if (!ProgressBase<ProgressManager>.instance.settings.chalengesStart)
            {
                CupObj.SetActive(isCup);
            }
			
			yield return null;

            if (!ProgressBase<ProgressManager>.instance.settings.chalengesStart)
            {
                StarObj.SetActive(isStar);
            }
			
			yield return Utilities.WaitForRealSeconds(0.5f);

		    // The combined step runs only when there is a bonus to add.
		    if (_firstPlaceCoins + _missionCoins > 0) {
                Audio.PlayAsync("game_finish_scoring");
                yield return StartCoroutine(LerpText(totalCount, 0.5f, total + _firstPlaceCoins + _missionCoins, total));
            }
		}
		
        // Reached only if the coroutine runs to the end. If it stops early, for example because
        // the object was disabled, Next stays disabled.
        ResultResume.interactable = true;
	}

	/// <summary>
	/// Result-screen challenge progress. It shows the panel, then takes the target (kilkist) and
	/// the saved progress from the daily entry at forDailyStart, the weekly challenge or the
	/// monthly challenge. The period is chosen daily, then weekly, with monthly as the fallback
	/// when neither flag is set. The mission is chosen in the order coins, cups, flips, kills. It
	/// writes "done/target" and calls the matching period check, which shows the reward icon. If no
	/// mission flag is set, the panel shows with its old text.
	/// </summary>
	public void CHEACK(Text TextCHALENDGs)
	{
        Chalendg.SetActive(true);
        int loc = 0;
        
        if (ProgressBase<ProgressManager>.instance.levels.active_pack == 1)
        {
            loc = 1;
        }
        else if (ProgressBase<ProgressManager>.instance.levels.active_pack == 2)
        {
            loc = 2;
        }
        else if (ProgressBase<ProgressManager>.instance.levels.active_pack == 3)
        {
            loc = 4;
        }
        else if (ProgressBase<ProgressManager>.instance.levels.active_pack == 4)
        {
            loc = 5;
        }
        else if (ProgressBase<ProgressManager>.instance.levels.active_pack == 5)
        {
            loc = 3;
        }

        var lCoeff = ChallengesConfig.instance.Coefficient.LocationCoeff * (loc - 1);
        float tCoeff = 0;

        if (ProgressBase<ProgressManager>.instance.settings.StartDailt)
        {
            tCoeff = 0;
        }
        else if (ProgressBase<ProgressManager>.instance.settings.StartWeek)
        {
            tCoeff = ChallengesConfig.instance.Coefficient.WeeklyCoeff;
        }
        else
        {
            tCoeff = ChallengesConfig.instance.Coefficient.MonthCoeff;
        }
        
        if (ProgressBase<ProgressManager>.instance.settings.StartMissionsCoin)
        {
            int count = 0;
            if (ProgressBase<ProgressManager>.instance.settings.StartDailt)
            {
                count = ProgressBase<ProgressManager>.instance.settings.dailyChal[ProgressBase<ProgressManager>.instance.settings.forDailyStart].kilkist;
            }
            else if (ProgressBase<ProgressManager>.instance.settings.StartWeek)
            {
                count = ProgressBase<ProgressManager>.instance.settings.weekChal.kilkist;
            }
            else
            {
                count = ProgressBase<ProgressManager>.instance.settings.monthChal.kilkist;
            }
            
            int chalen = 0;
            if (ProgressBase<ProgressManager>.instance.settings.StartDailt)
            {
                chalen = ProgressBase<ProgressManager>.instance.settings.dailyChal[ProgressBase<ProgressManager>.instance.settings.forDailyStart].collectedCoins;
            }
            else if (ProgressBase<ProgressManager>.instance.settings.StartWeek)
            {
                chalen = ProgressBase<ProgressManager>.instance.settings.weekChal.collectedCoins;
            }
            else
            {
                chalen = ProgressBase<ProgressManager>.instance.settings.monthChal.collectedCoins;
            }
            
            // For example, 7 collected of a target of 10 gives "7/10".
            TextCHALENDGs.text = chalen + "/" + count;
            
            if (ProgressBase<ProgressManager>.instance.settings.StartDailt)
            {
                DailyChek(chalen, count);
            }
            else if (ProgressBase<ProgressManager>.instance.settings.StartWeek)
            {
                weekChek(chalen, count);
            }
            else
            {
                monthChek(chalen, count);
            }
        }
        else if (ProgressBase<ProgressManager>.instance.settings.StartMissionsCups)
        {
            int count = 0;
            if (ProgressBase<ProgressManager>.instance.settings.StartDailt)
            {
                count = ProgressBase<ProgressManager>.instance.settings.dailyChal[ProgressBase<ProgressManager>.instance.settings.forDailyStart].kilkist;
            }
            else if (ProgressBase<ProgressManager>.instance.settings.StartWeek)
            {
                count = ProgressBase<ProgressManager>.instance.settings.weekChal.kilkist;
            }
            else
            {
                count = ProgressBase<ProgressManager>.instance.settings.monthChal.kilkist;
            }
            
            int chalen = 0;
            if (ProgressBase<ProgressManager>.instance.settings.StartDailt)
            {
                chalen = ProgressBase<ProgressManager>.instance.settings.dailyChal[ProgressBase<ProgressManager>.instance.settings.forDailyStart].collectedCup;
            }
            else if (ProgressBase<ProgressManager>.instance.settings.StartWeek)
            {
                chalen = ProgressBase<ProgressManager>.instance.settings.weekChal.collectedCup;
            }
            else
            {
                chalen = ProgressBase<ProgressManager>.instance.settings.monthChal.collectedCup;
            }

            TextCHALENDGs.text = chalen + "/" + count;
        
            if (ProgressBase<ProgressManager>.instance.settings.StartDailt)
            {
                DailyChek(chalen, count);
            }
            else if (ProgressBase<ProgressManager>.instance.settings.StartWeek)
            {
                weekChek(chalen, count);
            }
            else
            {
                monthChek(chalen, count);
            }
        }
        else if (ProgressBase<ProgressManager>.instance.settings.StartMissionsFlips)
        {
            int count = 0;
            if (ProgressBase<ProgressManager>.instance.settings.StartDailt)
            {
                count = ProgressBase<ProgressManager>.instance.settings.dailyChal[ProgressBase<ProgressManager>.instance.settings.forDailyStart].kilkist;
            }
            else if (ProgressBase<ProgressManager>.instance.settings.StartWeek)
            {
                count = ProgressBase<ProgressManager>.instance.settings.weekChal.kilkist;
            }
            else
            {
                count = ProgressBase<ProgressManager>.instance.settings.monthChal.kilkist;
            }
            
            int chalen = 0;
            if (ProgressBase<ProgressManager>.instance.settings.StartDailt)
            {
                chalen = ProgressBase<ProgressManager>.instance.settings.dailyChal[ProgressBase<ProgressManager>.instance.settings.forDailyStart].makeFlip;
            }
            else if (ProgressBase<ProgressManager>.instance.settings.StartWeek)
            {
                chalen = ProgressBase<ProgressManager>.instance.settings.weekChal.makeFlip;
            }
            else
            {
                chalen = ProgressBase<ProgressManager>.instance.settings.monthChal.makeFlip;
            }
            
            TextCHALENDGs.text = chalen + "/" + count;
            
            if (ProgressBase<ProgressManager>.instance.settings.StartDailt)
            {
                DailyChek(chalen, count);
            }
            else if (ProgressBase<ProgressManager>.instance.settings.StartWeek)
            {
                weekChek(chalen, count);
            }
            else
            {
                monthChek(chalen, count);
            }
        }
        else if (ProgressBase<ProgressManager>.instance.settings.StartMissionsKils)
        {
            int count = 0;
            if (ProgressBase<ProgressManager>.instance.settings.StartDailt)
            {
                count = ProgressBase<ProgressManager>.instance.settings.dailyChal[ProgressBase<ProgressManager>.instance.settings.forDailyStart].kilkist;
            }
            else if (ProgressBase<ProgressManager>.instance.settings.StartWeek)
            {
                count = ProgressBase<ProgressManager>.instance.settings.weekChal.kilkist;
            }
            else
            {
                count = ProgressBase<ProgressManager>.instance.settings.monthChal.kilkist;
            }
            
            int chalen = 0;
            if (ProgressBase<ProgressManager>.instance.settings.StartDailt)
            {
                chalen = ProgressBase<ProgressManager>.instance.settings.dailyChal[ProgressBase<ProgressManager>.instance.settings.forDailyStart].killEnemy;
            }
            else if (ProgressBase<ProgressManager>.instance.settings.StartWeek)
            {
                chalen = ProgressBase<ProgressManager>.instance.settings.weekChal.killEnemy;
            }
            else
            {
                chalen = ProgressBase<ProgressManager>.instance.settings.monthChal.killEnemy;
            }
            
            TextCHALENDGs.text = chalen + "/" + count;
            
            if (ProgressBase<ProgressManager>.instance.settings.StartDailt)
            {
                DailyChek(chalen, count);
            }
            else if (ProgressBase<ProgressManager>.instance.settings.StartWeek)
            {
                weekChek(chalen, count);
            }
            else
            {
                monthChek(chalen, count);
            }
        }
	}

    /// <summary>
    /// Pause-screen version of the progress text. It adds this run's live RaceManager counts to the
    /// saved coins, flips and kills totals; cups get no live count. It never shows reward icons.
    /// For example, 40 saved coins plus 15 this run against a target of 100 gives "55/100".
    /// </summary>
    public void CHEACK()
    {
        int loc = 0;
        
        if (ProgressBase<ProgressManager>.instance.levels.active_pack == 1)
        {
            loc = 1;
        }
        else if (ProgressBase<ProgressManager>.instance.levels.active_pack == 2)
        {
            loc = 2;
        }
        else if (ProgressBase<ProgressManager>.instance.levels.active_pack == 3)
        {
            loc = 4;
        }
        else if (ProgressBase<ProgressManager>.instance.levels.active_pack == 4)
        {
            loc = 5;
        }
        else if (ProgressBase<ProgressManager>.instance.levels.active_pack == 5)
        {
            loc = 3;
        }

        var lCoeff = ChallengesConfig.instance.Coefficient.LocationCoeff * (loc - 1);
        float tCoeff = 0;

        if (ProgressBase<ProgressManager>.instance.settings.StartDailt)
        {
            tCoeff = 0;
        }
        else if (ProgressBase<ProgressManager>.instance.settings.StartWeek)
        {
            tCoeff = ChallengesConfig.instance.Coefficient.WeeklyCoeff;
        }
        else
        {
            tCoeff = ChallengesConfig.instance.Coefficient.MonthCoeff;
        }
        
        if (ProgressBase<ProgressManager>.instance.settings.StartMissionsCoin)
        {
            int count = 0;
            if (ProgressBase<ProgressManager>.instance.settings.StartDailt)
            {
                count = ProgressBase<ProgressManager>.instance.settings.dailyChal[ProgressBase<ProgressManager>.instance.settings.forDailyStart].kilkist;
            }
            else if (ProgressBase<ProgressManager>.instance.settings.StartWeek)
            {
                count = ProgressBase<ProgressManager>.instance.settings.weekChal.kilkist;
            }
            else
            {
                count = ProgressBase<ProgressManager>.instance.settings.monthChal.kilkist;
            }
            
            int chalen = 0;
            if (ProgressBase<ProgressManager>.instance.settings.StartDailt)
            {
                chalen = ProgressBase<ProgressManager>.instance.settings.dailyChal[ProgressBase<ProgressManager>.instance.settings.forDailyStart].collectedCoins + RaceManager.instance.coins;
            }
            else if (ProgressBase<ProgressManager>.instance.settings.StartWeek)
            {
                chalen = ProgressBase<ProgressManager>.instance.settings.weekChal.collectedCoins + RaceManager.instance.coins;
            }
            else
            {
                chalen = ProgressBase<ProgressManager>.instance.settings.monthChal.collectedCoins + RaceManager.instance.coins;
            }
            
            chalngesssTEXTpause.text = chalen + "/" + count;
            
        }
        else if (ProgressBase<ProgressManager>.instance.settings.StartMissionsCups)
        {
            int count = 0;
            if (ProgressBase<ProgressManager>.instance.settings.StartDailt)
            {
                count = ProgressBase<ProgressManager>.instance.settings.dailyChal[ProgressBase<ProgressManager>.instance.settings.forDailyStart].kilkist;
            }
            else if (ProgressBase<ProgressManager>.instance.settings.StartWeek)
            {
                count = ProgressBase<ProgressManager>.instance.settings.weekChal.kilkist;
            }
            else
            {
                count = ProgressBase<ProgressManager>.instance.settings.monthChal.kilkist;
            }
            
            int chalen = 0;
            if (ProgressBase<ProgressManager>.instance.settings.StartDailt)
            {
                // Cups are not added from RaceManager, so only saved cup progress appears while
                // paused.
                chalen = ProgressBase<ProgressManager>.instance.settings.dailyChal[ProgressBase<ProgressManager>.instance.settings.forDailyStart].collectedCup;
            }
            else if (ProgressBase<ProgressManager>.instance.settings.StartWeek)
            {
                chalen = ProgressBase<ProgressManager>.instance.settings.weekChal.collectedCup;
            }
            else
            {
                chalen = ProgressBase<ProgressManager>.instance.settings.monthChal.collectedCup;
            }

            chalngesssTEXTpause.text = chalen + "/" + count;
            
        }
        else if (ProgressBase<ProgressManager>.instance.settings.StartMissionsFlips)
        {
            int count = 0;
            if (ProgressBase<ProgressManager>.instance.settings.StartDailt)
            {
                count = ProgressBase<ProgressManager>.instance.settings.dailyChal[ProgressBase<ProgressManager>.instance.settings.forDailyStart].kilkist;
            }
            else if (ProgressBase<ProgressManager>.instance.settings.StartWeek)
            {
                count = ProgressBase<ProgressManager>.instance.settings.weekChal.kilkist;
            }
            else
            {
                count = ProgressBase<ProgressManager>.instance.settings.monthChal.kilkist;
            }
            
            int chalen = 0;
            if (ProgressBase<ProgressManager>.instance.settings.StartDailt)
            {
                chalen = ProgressBase<ProgressManager>.instance.settings.dailyChal[ProgressBase<ProgressManager>.instance.settings.forDailyStart].makeFlip + RaceManager.instance.flipsCount;
            }
            else if (ProgressBase<ProgressManager>.instance.settings.StartWeek)
            {
                chalen = ProgressBase<ProgressManager>.instance.settings.weekChal.makeFlip + RaceManager.instance.flipsCount;
            }
            else
            {
                chalen = ProgressBase<ProgressManager>.instance.settings.monthChal.makeFlip + RaceManager.instance.flipsCount;
            }
            
            chalngesssTEXTpause.text = chalen + "/" + count;
            
        }
        else if (ProgressBase<ProgressManager>.instance.settings.StartMissionsKils)
        {
            int count = 0;
            if (ProgressBase<ProgressManager>.instance.settings.StartDailt)
            {
                count = ProgressBase<ProgressManager>.instance.settings.dailyChal[ProgressBase<ProgressManager>.instance.settings.forDailyStart].kilkist;
            }
            else if (ProgressBase<ProgressManager>.instance.settings.StartWeek)
            {
                count = ProgressBase<ProgressManager>.instance.settings.weekChal.kilkist;
            }
            else
            {
                count = ProgressBase<ProgressManager>.instance.settings.monthChal.kilkist;
            }
            
            int chalen = 0;
            if (ProgressBase<ProgressManager>.instance.settings.StartDailt)
            {
                chalen = ProgressBase<ProgressManager>.instance.settings.dailyChal[ProgressBase<ProgressManager>.instance.settings.forDailyStart].killEnemy + RaceManager.instance.enemiesKilled;
            }
            else if (ProgressBase<ProgressManager>.instance.settings.StartWeek)
            {
                chalen = ProgressBase<ProgressManager>.instance.settings.weekChal.killEnemy + RaceManager.instance.enemiesKilled;
            }
            else
            {
                chalen = ProgressBase<ProgressManager>.instance.settings.monthChal.killEnemy + RaceManager.instance.enemiesKilled;
            }
            
            chalngesssTEXTpause.text = chalen + "/" + count;
		}
    }

	/// <summary>
	/// When progress reaches the target, shows the icon for the daily challenge's reward type and
	/// turns on the icons' shared parent. A target of 0 always counts as reached. Below the target
	/// nothing changes, and the icons keep their earlier state.
	/// </summary>
	private void DailyChek(int sobrano, int kilckist)
	{
		if(sobrano >= kilckist)
		{
			if(ProgressBase<ProgressManager>.instance.settings.dailyChal[ProgressBase<ProgressManager>.instance.settings.forDailyStart].RT == ChallengesItem.RewardType.Coin)
			{
				coin.SetActive(true);
				fuel.SetActive(false);
				spin.SetActive(false);
			}
			else if(ProgressBase<ProgressManager>.instance.settings.dailyChal[ProgressBase<ProgressManager>.instance.settings.forDailyStart].RT == ChallengesItem.RewardType.Fuel)
			{
				coin.SetActive(false);
				fuel.SetActive(true);
				spin.SetActive(false);
			}
			else if(ProgressBase<ProgressManager>.instance.settings.dailyChal[ProgressBase<ProgressManager>.instance.settings.forDailyStart].RT == ChallengesItem.RewardType.Spin)
			{
				coin.SetActive(false);
				fuel.SetActive(false);
				spin.SetActive(true);
			}
			
			coin.gameObject.transform.parent.gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Weekly counterpart of DailyChek; the reward type is read from weekChal.
	/// </summary>
	private void weekChek(int sobrano, int kilckist)
	{
		if(sobrano >= kilckist)
		{
			if(ProgressBase<ProgressManager>.instance.settings.weekChal.RT == ChallengesItem.RewardType.Coin)
			{
				coin.SetActive(true);
				fuel.SetActive(false);
				spin.SetActive(false);
			}
			else if(ProgressBase<ProgressManager>.instance.settings.weekChal.RT == ChallengesItem.RewardType.Fuel)
			{
				coin.SetActive(false);
				fuel.SetActive(true);
				spin.SetActive(false);
			}
			else if(ProgressBase<ProgressManager>.instance.settings.weekChal.RT == ChallengesItem.RewardType.Spin)
			{
				coin.SetActive(false);
				fuel.SetActive(false);
				spin.SetActive(true);
			}
			
			coin.gameObject.transform.parent.gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Monthly counterpart of DailyChek; the reward type is read from monthChal.
	/// </summary>
	private void monthChek(int sobrano, int kilckist)
	{
		if(sobrano >= kilckist)
		{
			if(ProgressBase<ProgressManager>.instance.settings.monthChal.RT == ChallengesItem.RewardType.Coin)
			{
				coin.SetActive(true);
				fuel.SetActive(false);
				spin.SetActive(false);
			}
			else if(ProgressBase<ProgressManager>.instance.settings.monthChal.RT == ChallengesItem.RewardType.Fuel)
			{
				coin.SetActive(false);
				fuel.SetActive(true);
				spin.SetActive(false);
			}
			else if(ProgressBase<ProgressManager>.instance.settings.monthChal.RT == ChallengesItem.RewardType.Spin)
			{
				coin.SetActive(false);
				fuel.SetActive(false);
				spin.SetActive(true);
			}
			
			coin.gameObject.transform.parent.gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Passes the request to InterfaceModel. The canvas side of the reward is applied by
	/// AddCoinsForVideo.
	/// </summary>
	public void VideoAdClicked() {
		InterfaceModel.instance.ShowVideoForCoins();
	}
	
	/// <summary>
	/// The timestamp is saved first, so the cooldown starts even if no Animator is found. The
	/// Animator is looked up two parents above the video button. Without one, no animation plays
	/// and the total is not counted up.
	/// </summary>
	public void AddCoinsForVideo(int countToAdd)
	{
		PlayerPrefs.SetString("resultLastVideoAd", DateTime.Now.ToString(dateTimeFormat, CultureInfo.InvariantCulture));
		Animator videoAdAnimator = ResultVideoAd.transform.parent.parent.GetComponent<Animator>();
			
		if (videoAdAnimator != null) {
		    videoAdAnimator.enabled = true;
		    ActiveAnimation aa = ActiveAnimation.Play(videoAdAnimator, "VideoAd", AnimationOrTween.Direction.Forward, AnimationOrTween.EnableCondition.DoNothing, AnimationOrTween.DisableCondition.DoNotDisable);
            Audio.Play("fortune_win");
			// The count-up starts only after the "VideoAd" animation finishes.
			aa.onFinished.Add(new EventDelegate(() => {
				StartCoroutine(ICoinsAddVideo(countToAdd));
			}));		
		}
	}
	
	/// <summary>
	/// Waits one frame, then continues from the number currently shown in totalCount. For example,
	/// 140 plus a reward of 70 counts 140→210. int.Parse throws if the label does not hold a plain
	/// integer, for example if it is empty.
	/// </summary>
	IEnumerator ICoinsAddVideo(int countToAdd)
	{
		yield return null;
	    int startVal = int.Parse(totalCount.text);
        Audio.PlayAsync("game_finish_scoring");
        yield return StartCoroutine(LerpText(totalCount, 0.5f, startVal + countToAdd, startVal));
	}
    
    /// <summary>
    /// Advances t by unscaled frame time divided by time, so the count still runs while
    /// Time.timeScale is 0 and takes about time seconds. Each frame writes the lerped value cut
    /// down to an int. On the last frame t is at least 1, and Mathf.Lerp clamps it, so the final
    /// text is exactly finCount. At 60 fps with time 0.5 this takes about 30 frames.
    /// </summary>
    public IEnumerator LerpText(Text label, float time, int finCount = 0, int startCount = 0)
    {
        float t = 0f;
        
        while (t < 1)
        {
            t += Time.unscaledDeltaTime/time;
            label.text = ((int)Mathf.Lerp (startCount,finCount,t)).ToString();
            yield return null;
        }
    }
    
    /// <summary>
    /// A win shows Victory in a color with red and green and no blue; a loss shows Defeat with all
    /// three channels equal.
    /// </summary>
    public void SetCaption(bool win) {
        if ((win == true)) {
			Caption.color = new Color(2, 2, 0);
            Caption.text = Localizator.GetWord(Localizator.Victory);
		}
		else {
			Caption.color = new Color(2, 2, 2);
            Caption.text = Localizator.GetWord(Localizator.Defeat);
        }
    }
}
