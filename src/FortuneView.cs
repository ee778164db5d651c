/*
 * Runs the wheel-of-fortune window, where a spin is paid for with a free spin, a rewarded video or
 * coins. Free and coin spins call FakeSpin directly, and a video spin calls it from the ad
 * callback. FakeSpin swaps the pressed button for its stop twin and, five frames later, asks the
 * Fortune component on the same object to spin. Fortune reports back through OnSpinStarted and
 * OnSpinEnded; SpinEnd saves cooldown timestamps, plays the prize clip, then pays coins or fuel
 * and restores the buttons. Timestamps live in PlayerPrefs and are re-read every frame to set
 * button states, while spinType acts as a lock: new spins start only while it is Default.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using System.Globalization;
using SmartLocalization;

public class FortuneView : MonoBehaviour
{
                [Header("Top Labels")]
                public Text txtFuel;
                public Text txtCoins;
                /// <summary>
                /// Shown in place of the fuel number when the player has infinite fuel; OnEnable
                /// toggles it together with txtFuel.
                /// </summary>
                public GameObject inf;
                [Header("Buttons")]
                [Space(10)]
                public Button btnFree;
                /// <summary>
                /// Each spin button has a Stop twin at the same spot. FakeSpin hides the pressed
                /// button and shows its twin, and RefreshbtnsStop swaps all three back after the
                /// prize is paid.
                /// </summary>
                public Button btnFreeStop;
                public Button btnVideo;
                public Button btnVideoStop;
                public Button btnBuy;
                public Button btnBuyStop;
                [Space(10)]
                [Header("Texts")]
                public Text txtFreeText;
                public Text txtFreeTimer;
                [Space(5)]
                public Text txtVideoText;
                public Text txtVideoTimer;
                [Space(5)]
                public Text txtCoinsText;
                [Header("Items Colors")]
                [Space(10)]
                public Color btnFreeEnabled;
                public Color btnFreeDisabled;
                [Space(5)]
                public Color btnVideoEnabled;
                public Color btnVideoDisabled;
                public Color itmVideoEnabled;
                public Color itmVideoDisabled;
                [Space(5)]
                public Color btnCoinsEnabled;
                public Color btnCoinsDisabled;
                public Color itmCoinsEnabled;
                public Color itmCoinsDisabled;
                [Space(5)]
                public Color btnStopEnabled;
                public Color btnStopDisabled;
                [Space(5)]
                public Animator windowAnimator;
                /// <summary>
                /// Plays the "Prize" clip in SpinEnd, and the payout and button reset run only when
                /// that clip reports finished, so this Animator gates the end of every spin.
                /// </summary>
                public Animator winAnimator;
                public Animator winAnimatorFuel;
                public Animator winAnimatorCoins;
                [Space(10)]
                public List<Image> ItmFree;
                [Space(10)]
                public GameObject iPhoneAdTransparent;
                /// <summary>
                /// Clip names handed to ActiveAnimation.Play on windowAnimator by Show and Hide;
                /// they must match states in that Animator's controller.
                /// </summary>
                public string showAnimationName = string.Empty;
                public string hideAnimationName = string.Empty;
                /// <summary>
                /// Looked up in OnEnable from this same GameObject, and the spin methods read its
                /// flags without a null check, so the window needs a Fortune component beside it.
                /// </summary>
                private Fortune fortune;
                /// <summary>
                /// Which kind of spin is in progress; Default means none. SpinFree, SpinVideo and
                /// SpinCoins refuse to start while it holds any other value, and
                /// SaveAndResetSpinType reads it to decide which cooldown timestamp to write.
                /// </summary>
                private SpinType spinType;
                /// <summary>
                /// Starts as an empty action so OnDisable can invoke it even when the window was
                /// opened without Show(callback).
                /// </summary>
                private System.Action callbackClose = () => { };
                /// <summary>
                /// Base coin cost of a paid spin; code reads it only through ticketPrice, which can
                /// replace it with 0.
                /// </summary>
                private int pTicketPrice = 500;

                /// <summary>
                /// Yields 0 while the facebook fb_freeSpin flag is 1 and pTicketPrice otherwise.
                /// For example, with the flag at 1 a player with 0 coins still passes the currency
                /// check in SpinCoins and UpdateTimers.
                /// </summary>
                private int ticketPrice
                {
                                get
                                {
                                                if(ProgressBase<ProgressManager>.instance.facebook.fb_freeSpin == 1)
                                                {
                                                                return 0;
                                                }
                                                return pTicketPrice;
                                }
                }

                /// <summary>
                /// Hold only the most recent value parsed from PlayerPrefs; UpdateTimers overwrites
                /// them every frame, so PlayerPrefs stays the source of truth.
                /// </summary>
                private DateTime lastFreeSpin = DateTime.MinValue;
                private DateTime lastVideoSpin = DateTime.MinValue;
                /// <summary>
                /// Every write and every ParseExact in this class uses this one pattern with the
                /// invariant culture, so stored strings round-trip. The day comes before the month,
                /// so a stored value only parses with this exact pattern.
                /// </summary>
                private const string dateTimeFormat = "yyyy.dd.MM HH:mm:ss";

                /// <summary>
                /// Start runs once per component lifetime, so the button listeners are added once
                /// even if the window is enabled and disabled many times. It also shows the
                /// localized "FREE" label on the coin button while the price is waived.
                /// </summary>
                void Start()
                {
                                AttachEvents();
                                if(ProgressBase<ProgressManager>.instance.facebook.fb_freeSpin == 1)
                                {
                                                txtCoinsText.text = LanguageManager.Instance.GetTextValue("FREE");
                                }
                }

                /// <summary>
                /// The Animator is switched on only for the length of the show clip and off again
                /// in onFinished. DoNotDisable keeps the window active once the clip ends.
                /// </summary>
                public void Show()
                {
                                windowAnimator.enabled = true;
                                ActiveAnimation aa = ActiveAnimation.Play(windowAnimator, showAnimationName, AnimationOrTween.Direction.Forward, AnimationOrTween.EnableCondition.DoNothing, AnimationOrTween.DisableCondition.DoNotDisable);
                                aa.onFinished.Add(new EventDelegate(() => {
                                                windowAnimator.enabled = false;
                                }));
                }

                /// <summary>
                /// DisableAfterForward deactivates the animated object after the hide clip plays
                /// forward. The optional callback runs only after the clip has finished and the
                /// Animator has been switched off.
                /// </summary>
                public void Hide(System.Action callback)
                {
                                windowAnimator.enabled = true;
                                ActiveAnimation aa = ActiveAnimation.Play(windowAnimator, hideAnimationName, AnimationOrTween.Direction.Forward, AnimationOrTween.EnableCondition.DoNothing, AnimationOrTween.DisableCondition.DisableAfterForward);
                                aa.onFinished.Add(new EventDelegate(() => {
                                                windowAnimator.enabled = false;
                                                if(callback != null)
                                                {
                                                                callback();
                                                }
                                }));
                }

                /// <summary>
                /// A null button reference is skipped, so a layout without one of the three spin
                /// buttons still loads. The stop buttons get no listener here.
                /// </summary>
                private void AttachEvents()
                {
                                if(btnFree != null)
                                {
                                                btnFree.onClick.AddListener(SpinFree);
                                }

                                if(btnVideo != null)
                                {
                                                btnVideo.onClick.AddListener(SpinVideo);
                                }

                                if(btnBuy != null)
                                {
                                                btnBuy.onClick.AddListener(SpinCoins);
                                }
                }

                /// <summary>
                /// Only spinType is checked here; the Fortune flags are checked later inside
                /// FakeSpin.
                /// </summary>
                public void SpinFree()
                {
                                if(spinType != SpinType.Default)
                                {
                                                return;
                                }

                                spinType = SpinType.Free;
                                FakeSpin();
                }

                /// <summary>
                /// spinType stays Default until the ad callback reports a finished view. The
                /// callback is Daltavik_OnFyberClosed, which sets the Video type and starts the
                /// spin.
                /// </summary>
                public void SpinVideo()
                {
                                if(spinType != SpinType.Default)
                                {
                                                return;
                                }
                                GameManager.instance.ShowDaltavikVideo(false, Daltavik_OnFyberClosed);
                }

                /// <summary>
                /// Fallback path when no rewarded video can be shown. If the ad SDK has an
                /// interstitial cached for the "Wheel Of Fortune" placement, audio is paused while
                /// it shows, and closing it resumes audio and grants a video spin through
                /// Daltavik_OnFyberClosed. Otherwise the NoVideoAvailable popup opens.
                /// </summary>
                private void DaltavikVideoIsNotAvailable()
                {

                                string placementName = "Wheel Of Fortune";

                                if(AdsWrapper.ChartboostHasCachedInterstitial(placementName))
                                {
                                                AdsWrapper.ChartboostShowInterstitial(placementName, () => GameManager.PauseAudio(), () =>
                                                {
                                                                GameManager.ResumeAudio();
                                                                Daltavik_OnFyberClosed();
                                                });
                                }
                                else
                                {
                                                NoVideoAvailable.Show();
                                }
                }


                public void SpinCoins()
                {
                                // Repeats the guard FakeSpin applies, so coins are never deducted
                                // for a spin FakeSpin would then refuse.
                                if(fortune.isSpinning || fortune.isDraging || !fortune.canSpin)
                                {
                                                return;
                                }

                                if(spinType != SpinType.Default)
                                {
                                                return;
                                }

                                spinType = SpinType.Coins;

                                // Example: with 700 coins and a price of 500, the balance drops to
                                // 300 and the label shows it before the spin starts. With the
                                // price waived (0), nothing is deducted.
                                if(ProgressBase<ProgressManager>.instance.game.currency >= ticketPrice)
                                {
                                                ProgressBase<ProgressManager>.instance.game.currency -= ticketPrice;
                                                UpdateValues();
                                                if(txtCoins != null)
                                                {
                                                                txtCoins.text = ProgressBase<ProgressManager>.instance.game.currency.ToString();
                                                }
                                                FakeSpin();

                                                // The coin label is refreshed after this flag change
                                                // by reading ticketPrice again, so it shows whatever
                                                // price the property now yields instead of the
                                                // waived value.
                                                if(ProgressBase<ProgressManager>.instance.facebook.fb_freeSpin == 1)
                                                {
                                                                ProgressBase<ProgressManager>.instance.facebook.p_fb_freeSpin = -1;
                                                }
                                                txtCoinsText.text = ticketPrice.ToString();
                                }
                }

                /// <summary>
                /// Returns -1 as soon as either cooldown has passed. Otherwise it returns the
                /// smaller number of whole seconds left. Example: with cooldowns of 600 s and 300 s
                /// and spins 100 s and 50 s ago, freeLeft is 500, videoLeft is 250, and it returns
                /// 250.
                /// </summary>
                public static int minTimeToFreeOrVideoSpin()
                {
                                // When no spin was ever stored, the fallback is DateTime.MinValue
                                // written in the same format, so the elapsed time is huge and the
                                // method returns -1.
                                DateTime freeSpinn = DateTime.ParseExact(PlayerPrefs.GetString("fortuneLastFreeSpin", DateTime.MinValue.ToString(dateTimeFormat, CultureInfo.InvariantCulture)), dateTimeFormat, CultureInfo.InvariantCulture);
                                DateTime videoSpin = DateTime.ParseExact(PlayerPrefs.GetString("fortuneLastVideoSpin", DateTime.MinValue.ToString(dateTimeFormat, CultureInfo.InvariantCulture)), dateTimeFormat, CultureInfo.InvariantCulture);

                                TimeSpan freeSinceLast = DateTime.Now - freeSpinn;
                                TimeSpan videoSinceLast = DateTime.Now - videoSpin;
                                // The -1 check runs first, so freeLeft and videoLeft are only
                                // computed when both cooldowns are still running and both results
                                // are positive.
                                if(freeSinceLast.TotalSeconds > PriceConfig.instance.timers.freeFortune || videoSinceLast.TotalSeconds > PriceConfig.instance.timers.videoFortune)
                                {
                                                return -1;
                                }

                                int freeLeft = PriceConfig.instance.timers.freeFortune - (int)freeSinceLast.TotalSeconds;
                                int videoLeft = PriceConfig.instance.timers.videoFortune - (int)videoSinceLast.TotalSeconds;

                                return Mathf.Min(freeLeft, videoLeft);
                }
			
                // Обновляет таймера на кнопках и их состояние (Активна/Неактивна)
                public Text Freespins;
                /// <summary>
                /// Called every frame from Update. It re-parses both timestamps, sets interactable
                /// and child tints on the free, video and buy buttons, and fills the timer texts.
                /// The free and video sections run only when both of their text references are set,
                /// while the buy section always runs.
                /// </summary>
                private void UpdateTimers()
                {
                                if(txtFreeText != null && txtFreeTimer != null)
                                {
                                  int freeSpinCooldown = PriceConfig.instance.timers.freeFortune;

                                  lastFreeSpin = DateTime.ParseExact(PlayerPrefs.GetString("fortuneLastFreeSpin", DateTime.MinValue.ToString(dateTimeFormat, CultureInfo.InvariantCulture)), dateTimeFormat, CultureInfo.InvariantCulture);


                                  TimeSpan sinceLastFreeSpin = DateTime.Now - lastFreeSpin;

                                  if(sinceLastFreeSpin.TotalSeconds >= freeSpinCooldown)
                                  {
                                     
                                                btnFree.interactable = true;
                                                
                                                // GetComponentsInChildren also returns the Image on
                                                // the button's own GameObject, which the lambda
                                                // skips, so only child graphics are tinted.
                                                Image[] components = btnFree.GetComponentsInChildren<Image>();
                                                
                                                Array.ForEach(components, (im) =>
                                                              {
                                                                    if(im.gameObject != btnFree.gameObject)
                                                                    {
                                                                         im.color = btnFreeEnabled;
                                                                    }
                                                              });

                                                txtFreeText.gameObject.SetActive(true);
                                                txtFreeTimer.gameObject.SetActive(false);


                                                   // A free spin is available here because the cooldown
                                                   // has passed. With no stored free spins the label
                                                   // shows 1, counting the timed spin itself; otherwise
                                                   // it shows the stored count.
                                                   if (ProgressBase<ProgressManager>.instance.game.freespins == 0)
                                                   {
                                                       Freespins.text = (ProgressBase<ProgressManager>.instance.game.freespins + 1).ToString();
                                                   }
                                                   else
                                                   {
                                                       Freespins.text = ProgressBase<ProgressManager>.instance.game.freespins.ToString();
                                                   }
                                     }else{

                                                // During the cooldown, stored free spins keep the
                                                // button usable. Only with none left is it disabled
                                                // and the countdown shown.
                                                if(ProgressBase<ProgressManager>.instance.game.freespins <= 0)
                                                {
                                                                btnFree.interactable = false;
                                                                
                                                                Image[] components = btnFree.GetComponentsInChildren<Image>();
                                                                
                                                                Array.ForEach(components, (im) =>
                                                              {
                                                                                if(im.gameObject != btnFree.gameObject)
                                                                                {
                                                                                                im.color = btnFreeDisabled;
                                                                                }
                                                               });

                                                                txtFreeText.gameObject.SetActive(false);
                                                                txtFreeTimer.gameObject.SetActive(true);
                                                                // The remaining ticks are turned into a DateTime
                                                                // only to format them as HH:mm:ss. Example: a 3600 s
                                                                // cooldown with 600 s elapsed leaves 3000 s, shown
                                                                // as 00:50:00.
                                                                txtFreeTimer.text = new DateTime(((long)(freeSpinCooldown * TimeSpan.TicksPerSecond)) - sinceLastFreeSpin.Ticks).ToString("HH:mm:ss", CultureInfo.InvariantCulture);
                                                }
                                                else
                                                {
                                                                btnFree.interactable = true;
                                                                
                                                                Image[] components = btnFree.GetComponentsInChildren<Image>();
                                                                
                                                                Array.ForEach(components, (im) =>
                                                              {                                                           
                                                                                if(im.gameObject != btnFree.gameObject)
                                                                                {
                                                                                
                                                                                                im.color = btnFreeEnabled;
                                                                                }
                                                              });

                                                                txtFreeText.gameObject.SetActive(true);
                                                                txtFreeTimer.gameObject.SetActive(false);


                                                }
                                                // During the cooldown the raw stored count is shown,
                                                // so 0 appears as 0 here, unlike the ready branch
                                                // above.
                                                Freespins.text = ProgressBase<ProgressManager>.instance.game.freespins.ToString();
                                  }
                                }

                                // Unlike the free button, the video button has no stored-spin
                                // bypass, so it is enabled exactly when the video cooldown has
                                // passed.
                                if(txtVideoText != null && txtVideoTimer != null)
                                {
                                  int videoSpinCooldown = PriceConfig.instance.timers.videoFortune;

                                  lastVideoSpin = DateTime.ParseExact(PlayerPrefs.GetString("fortuneLastVideoSpin", DateTime.MinValue.ToString(dateTimeFormat, CultureInfo.InvariantCulture)), dateTimeFormat, CultureInfo.InvariantCulture);
            
                                  TimeSpan sinceLastVideoSpin = DateTime.Now - lastVideoSpin;

                                  if(sinceLastVideoSpin.TotalSeconds >= videoSpinCooldown)
                                  {
                                    btnVideo.interactable = true;
                                    
                                    Image[] components = btnVideo.GetComponentsInChildren<Image>();
                                                
                                                Array.ForEach(components, (im) =>
                                                              {                                                           
                                                                    if(im.gameObject != btnVideo.gameObject)
                                                                    {
                                                                    
                                                                                    im.color = btnVideoEnabled;
                                                                    }
                                                              });

                                                                // The ItmFree images are tinted together with the
                                                                // video button, using the itmVideo colours.
                                                                foreach(Image item in ItmFree)
                                                                {
                                                                    item.color = itmVideoEnabled;
                                                                } 

                                     txtVideoText.gameObject.SetActive(true);
                                     txtVideoTimer.gameObject.SetActive(false);
                                  }else{
                                                        btnVideo.interactable = false;
                                    
                                    Image[] components = btnVideo.GetComponentsInChildren<Image>();
                                                
                                                Array.ForEach(components, (im) =>
                                                              {                                                           
                                                                    if(im.gameObject != btnVideo.gameObject)
                                                                    {
                                                                                    im.color = btnVideoDisabled;
                                                                    }
                                                              });

                                                                foreach(Image item in ItmFree)
                                                                {
                                                                                item.color = itmVideoDisabled;
                                                                }

                                                                txtVideoText.gameObject.SetActive(false);
                                                                txtVideoTimer.gameObject.SetActive(true);


                                                                // Same formatting as the free timer. For example, a
                                                                // 300 s cooldown with 120 s elapsed shows 00:03:00.
                                                                txtVideoTimer.text = new DateTime(((long)(videoSpinCooldown * TimeSpan.TicksPerSecond)) - sinceLastVideoSpin.Ticks).ToString("HH:mm:ss", CultureInfo.InvariantCulture);
                                  }
                                }
                                // The buy button is enabled whenever the balance covers
                                // ticketPrice. With the price waived, any balance of 0 or more
                                // enables it. No null check guards btnBuy here, unlike in
                                // AttachEvents.
                                if(ProgressBase<ProgressManager>.instance.game.currency >= ticketPrice)
                                {                              
                                                Image[] components = btnBuy.GetComponentsInChildren<Image>();
                                                
                                                Array.ForEach(components, (im) =>
                                                              {                                                           
                                                                    if(im.gameObject != btnBuy.gameObject)
                                                                    {

                                                                                    im.color = btnCoinsEnabled;
                                                                    }
                                                              });
                                     btnBuy.interactable = true;
                               }else{                            
                                
                                                Image[] components = btnBuy.GetComponentsInChildren<Image>();
                                                
                                                Array.ForEach(components, (im) =>
                                                              {                                                           
                                                                    if(im.gameObject != btnBuy.gameObject)
                                                                    {                                                                   
                                                                                    im.color = btnCoinsDisabled;
                                                                    }
                                                              });

                                     btnBuy.interactable = false;
                                }
                }

                /// <summary>
                /// Timers are polled every frame instead of through a scheduled callback, so button
                /// states catch up as soon as a cooldown passes or the balance changes.
                /// </summary>
                private void Update()
                {
                                UpdateTimers();
                }

                /// <summary>
                /// Subscribes to the Fortune events every time the window is enabled, paired with
                /// the unsubscribe in OnDisable, so reopening the window does not stack handlers.
                /// It also refreshes the coin and fuel labels and hides all three stop buttons, so
                /// each opening starts with the normal spin buttons showing.
                /// </summary>
                void OnEnable()
                {
                                fortune = gameObject.GetComponent<Fortune>();
                                if(fortune != null)
                                {
                                                fortune.OnSpinStarted += SpinStart;
                                                fortune.OnSpinEnded += SpinEnd;
                                }

                                if(txtCoins != null)
                                {
                                                txtCoins.text = ProgressBase<ProgressManager>.instance.game.currency.ToString();
                                }

                                if(txtFuel != null)
                                {
                                                // With infinite fuel the number is blanked and the
                                                // inf object is shown in its place.
                                                if(!ProgressBase<ProgressManager>.instance.game.isInfinite)
                                                {
                                                                txtFuel.text = GameEnergyLogic.instance.Energy.ToString();
                                                                inf.SetActive(false);
                                                }
                                                else
                                                {
                                                                txtFuel.text = string.Format("{0}", string.Empty);
                                                                inf.SetActive(true);
                                                }
                                }

                                btnBuyStop.gameObject.SetActive(false);
                                btnFreeStop.gameObject.SetActive(false);
                                btnVideoStop.gameObject.SetActive(false);

                                UpdateValues();
                }

                /// <summary>
                /// Unsubscribes from Fortune and then runs the close callback stored by
                /// Show(callback). That callback fires on every disable, whether the window was
                /// hidden through Hide or deactivated directly.
                /// </summary>
                void OnDisable()
                {
                                if(fortune != null)
                                {
                                                fortune.OnSpinStarted -= SpinStart;
                                                fortune.OnSpinEnded -= SpinEnd;
                                }
                                callbackClose();
                }

                /// <summary>
                /// Audio handlers for the video ad: opening pauses sound and music, and closing
                /// resumes both. The video button's interactable flag set here is recomputed by
                /// UpdateTimers on the next frame.
                /// </summary>
                private void Daltavik_OnAdClosed()
                {
                                if(btnVideo != null)
                                {
                                                btnVideo.interactable = false;
                                }
                                Audio.Resume();
                                Audio.ResumeBackgroundMusic();
                }

                private void Daltavik_OnAdOpened()
                {
                                Audio.Pause();
                                Audio.PauseBackgroundMusic();
                }

                private void Daltavik_OnFyberDissmissed()
                {
                }

                /// <summary>
                /// The parameter defaults to true, so the parameterless calls from the interstitial
                /// close and from Daltavik_OnVideoReward both count as a watched video. Only an
                /// explicit false skips the spin.
                /// </summary>
                private void Daltavik_OnFyberClosed(bool watched = true)
                {
                                if(watched)
                                {
                                                spinType = SpinType.Video;
                                                FakeSpin();
                                                AnalyticsManager.LogEvent("video", "ads_watched", "spin", -1);
                                }
                }

                /// <summary>
                /// The reward arguments are ignored; any reward simply grants one video spin.
                /// </summary>
                private void Daltavik_OnVideoReward(string currencyName, string currencyId, int reward)
                {
                                Daltavik_OnFyberClosed();
                }

                private void IOSAdOpen()
                {
                }

                private void IOSAdClose()
                {
                }

                /// <summary>
                /// Stores the close callback before activating the object, so OnEnable and the
                /// later OnDisable both see the new value.
                /// </summary>
                public void Show(System.Action callbackClose)
                {
                                this.callbackClose = callbackClose;
                                gameObject.SetActive(true);
                }

                /// <summary>
                /// Refuses to start while Fortune is spinning or dragging, or while its canSpin is
                /// false. It then clears canSpin at once, so a second click in the same frames is
                /// rejected.
                /// </summary>
                public void FakeSpin()
                {
                                if(fortune.isSpinning || fortune.isDraging || !fortune.canSpin)
                                {
                                                return;
                                }

                                fortune.canSpin = false;

                                switch(spinType)
                                {
                                                case SpinType.Video:
                                                                btnVideo.gameObject.SetActive(false);
                                                                btnVideoStop.gameObject.SetActive(true);
                                                                btnVideoStop.transform.Find("Art").Find("backdrop").GetComponent<Image>().color = btnStopEnabled;
                                                                btnVideoStop.interactable = true;
                                                                break;

                                                case SpinType.Coins:
                                                                btnBuy.gameObject.SetActive(false);
                                                                btnBuyStop.gameObject.SetActive(true);
                                                                btnBuyStop.transform.Find("Art").Find("backdrop").GetComponent<Image>().color = btnStopEnabled;
                                                                btnBuyStop.interactable = true;
                                                                break;

                                                case SpinType.Free:
                                                                btnFree.gameObject.SetActive(false);
                                                                btnFreeStop.gameObject.SetActive(true);
                                                                btnFreeStop.transform.Find("Art").Find("backdrop").GetComponent<Image>().color = btnStopEnabled;
                                                                btnFreeStop.interactable = true;
                                                                // A free spin first uses up a stored free spin if
                                                                // there is one and sets forRealfree. That flag later
                                                                // stops SaveAndResetSpinType from restarting the
                                                                // free cooldown.
                                                                if (ProgressBase<ProgressManager>.instance.game.freespins > 0)
                                                                {
                                                                    ProgressBase<ProgressManager>.instance.game.freespins--;
                                                                    forRealfree = true;
                                                                }
                                                                break;
                                }

                                // All stop buttons are made non-interactable right after the
                                // switch enabled one of them, which overrides that setting. HotFix
                                // turns them back on after 0.5 s, so a stop cannot be pressed in
                                // the first half second.
                                btnBuyStop.interactable = false;
                                btnFreeStop.interactable = false;
                                btnVideoStop.interactable = false;
                                StartCoroutine(HotFix());
                                StartCoroutine(FakeSpinning());
                }

                /// <summary>
                /// Runs alongside FakeSpinning and re-enables all three stop buttons, including
                /// hidden ones, after half a second of scaled time.
                /// </summary>
                public IEnumerator HotFix()
                {
                                yield return new WaitForSeconds(0.5f);
                                btnBuyStop.interactable = true;
                                btnFreeStop.interactable = true;
                                btnVideoStop.interactable = true;
                }
                /// <summary>
                /// Clears Fortune's isFakeSpining flag and greys out the stop button for the
                /// current spin type. The normal buttons return only later, in SpinEnd's prize
                /// callback.
                /// </summary>
                public void StopFakeSpin()
                {
                                fortune.isFakeSpining = false;

                                switch(spinType)
                                {
                                                case SpinType.Video:
                                                                btnVideoStop.interactable = false;
                                                                btnVideoStop.transform.Find("Art").Find("backdrop").GetComponent<Image>().color = btnStopDisabled;
                                                                break;

                                                case SpinType.Coins:
                                                                btnBuyStop.interactable = false;
                                                                btnBuyStop.transform.Find("Art").Find("backdrop").GetComponent<Image>().color = btnStopDisabled;
                                                                break;

                                                case SpinType.Free:
                                                                btnFreeStop.interactable = false;
                                                                btnFreeStop.transform.Find("Art").Find("backdrop").GetComponent<Image>().color = btnStopDisabled;
                                                                break;
                                }
                }

                /// <summary>
                /// Waits five frames before restoring canSpin and calling DoFakeSpin. FakeSpin
                /// cleared canSpin so that no other spin could start during this delay.
                /// </summary>
                private IEnumerator FakeSpinning()
                {
                                var waitFrames = 5;
                                while(waitFrames-- > 0)
                                {
                                                yield return null;
                                }
                                fortune.canSpin = true;
                                fortune.DoFakeSpin();
                }

                /// <summary>
                /// Runs when Fortune raises OnSpinStarted. It keeps canSpin false for the whole
                /// spin and plays the spin sound.
                /// </summary>
                private void SpinStart()
                {
                                fortune.canSpin = false;
                                Audio.Play("fortune_spin");
                }

                /// <summary>
                /// Handles Fortune's OnSpinEnded with the index of the winning sector.
                /// </summary>
                private void SpinEnd(int sectorNum)
                {
                                fortune.canSpin = true;
                                // isDraging is set to true here and cleared only in the prize
                                // callback, so the guards in SpinCoins and FakeSpin reject new
                                // spins until the prize is paid.
                                fortune.isDraging = true;
                                UpdateValues();
                                // The cooldown timestamp is saved and spinType reset before the
                                // prize clip plays, so the timer starts counting from the moment
                                // the wheel stops.
                                SaveAndResetSpinType();

                                Audio.Play("fortune_win");
                                if(winAnimator != null)
                                {
                                                var aa = ActiveAnimation.Play(winAnimator, "Prize", AnimationOrTween.Direction.Forward, AnimationOrTween.EnableCondition.EnableThenPlay, AnimationOrTween.DisableCondition.DisableAfterForward);
                                                // The payout happens only when the "Prize" clip
                                                // finishes. The sector index captured by this lambda
                                                // selects the prize, and only Coins and Fuel sectors
                                                // pay anything.
                                                aa.onFinished.Add(new EventDelegate(() =>
                                                {
                                                                winAnimator.enabled = true;
                                                                switch(fortune.sectors[sectorNum].sectorType)
                                                                {
                                                                                case FortuneSector.SectorType.Coins:
                                                                                                AnimateCoins();

                                                                                                // The label animation gets the balance before and
                                                                                                // after the win, and the balance itself is raised
                                                                                                // right after. Example: 300 coins plus a 200 sector
                                                                                                // counts the label from 300 to 500.
                                                                                                AnimateTextFromTo(txtCoins, ProgressBase<ProgressManager>.instance.game.currency, ProgressBase<ProgressManager>.instance.game.currency + fortune.sectors[sectorNum].amount);
                                                                                                ProgressBase<ProgressManager>.instance.game.currency += fortune.sectors[sectorNum].amount;
                                                                                 break;
                                                                                case FortuneSector.SectorType.Fuel:
                                                                                                AnimateFuel();
                                                                                                if(!ProgressBase<ProgressManager>.instance.game.isInfinite)
                                                                                                {
                                                                                                                // The fuel label animates only when fuel is finite,
                                                                                                                // but AddFuel runs in both cases.
                                                                                                                AnimateTextFromTo(txtFuel, GameEnergyLogic.instance.Energy, GameEnergyLogic.instance.Energy + fortune.sectors[sectorNum].amount);
                                                                                                }
                                                                                                GameEnergyLogic.instance.AddFuel(fortune.sectors[sectorNum].amount);
                                                                                                break;
                                                                }
                                                                // Restores the normal buttons, then releases the
                                                                // isDraging lock and sets spinType back to Default,
                                                                // which allows the next spin.
                                                                RefreshbtnsStop();
                                                                fortune.isDraging = false;
                                                                spinType = SpinType.Default;
                                                }));
                                }
                                
                }

                /// <summary>
                /// Shows all three spin buttons and hides all three stop buttons, whichever spin
                /// type was used.
                /// </summary>
                private void RefreshbtnsStop()
                {
                                btnVideo.gameObject.SetActive(true);
                                btnVideoStop.gameObject.SetActive(false);
                                btnBuy.gameObject.SetActive(true);
                                btnBuyStop.gameObject.SetActive(false);
                                btnFree.gameObject.SetActive(true);
                                btnFreeStop.gameObject.SetActive(false);
                }

                public void UpdateValues()
                {
                }

                /// <summary>
                /// Free spins write the current time as the new free cooldown start, unless a
                /// stored free spin paid for this one, in which case only the flag is cleared.
                /// Video spins always write their timestamp, and coin spins write nothing. Every
                /// type ends back at Default.
                /// </summary>
                public void SaveAndResetSpinType()
                {
                                switch(spinType)
                                {
                                                case SpinType.Free:

                                                                if(forRealfree)
                                                                {
                                                                    forRealfree = false;
                                                                }
                                                                else
                                                                {
                                                                    PlayerPrefs.SetString("fortuneLastFreeSpin", DateTime.Now.ToString(dateTimeFormat, CultureInfo.InvariantCulture));
                                                                }
                                                                PlayerPrefs.Save();
                                                                break;
                                                
											case SpinType.Video:
                                                                PlayerPrefs.SetString("fortuneLastVideoSpin", DateTime.Now.ToString(dateTimeFormat, CultureInfo.InvariantCulture));
                                                                PlayerPrefs.Save();
                                                                break;
                                }
                                spinType = SpinType.Default;
                }

                /// <summary>
                /// Default is the idle state; each other value names how the current spin was paid
                /// for.
                /// </summary>
                private enum SpinType
                {
                                Default,
                                Free,
                                Video,
                                Coins
                }

                /// <summary>
                /// Enables the coin icon Animator only while its clip plays. AnimateFuel below does
                /// the same for the fuel icon, and both skip silently when their Animator is not
                /// assigned.
                /// </summary>
                public void AnimateCoins()
                {
                                if(winAnimatorCoins != null)
                                {
                                                winAnimatorCoins.GetComponent<Animator>().enabled = true;
                                                var aa = ActiveAnimation.Play(winAnimatorCoins, "coinIcoAnim", AnimationOrTween.Direction.Forward, AnimationOrTween.EnableCondition.EnableThenPlay, AnimationOrTween.DisableCondition.DoNotDisable);
                                                aa.onFinished.Add(new EventDelegate(() =>
                                                {
                                                                winAnimatorCoins.GetComponent<Animator>().enabled = false;
                                                }));
                                }
                }

                public void AnimateFuel()
                {
                                if(winAnimatorFuel != null)
                                {
                                                winAnimatorFuel.GetComponent<Animator>().enabled = true;
                                                var aa = ActiveAnimation.Play(winAnimatorFuel, "FuelIcoAnim", AnimationOrTween.Direction.Forward, AnimationOrTween.EnableCondition.EnableThenPlay, AnimationOrTween.DisableCondition.DoNotDisable);
                                                aa.onFinished.Add(new EventDelegate(() =>
                                                {
                                                                winAnimatorFuel.GetComponent<Animator>().enabled = false;
                                                }));
                                }
                }

                /// <summary>
                /// Runs as a coroutine, so the label counts up over about 40 frames while the new
                /// value is already stored.
                /// </summary>
                public void AnimateTextFromTo(Text txt, int from, int to)
                {
                                StartCoroutine(IAnimateTextFromTo(txt, from, to));
                }

                private IEnumerator IAnimateTextFromTo(Text txt, int from, int to)
                {
                                int steps = 10;
                                // Integer division truncates the step. Example: from 100 to 125
                                // gives a step of 2, showing 100, 102, up to 118 (four frames
                                // each), then the final line writes the exact 125.
                                var step = (to - from) / steps;
                                for(int i = 0; i < steps; i++)
                                {
                                                txt.text = (from + i * step).ToString();
                                                yield return null;
                                                yield return null;
                                                yield return null;
                                                yield return null;
                                }
                                txt.text = to.ToString();
                }

                /// <summary>
                /// Set by FakeSpin when a stored free spin is consumed, and cleared by
                /// SaveAndResetSpinType.
                /// </summary>
                private bool forRealfree;

}
