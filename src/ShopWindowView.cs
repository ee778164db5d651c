/*
 * Drives the shop window, which has a coins tab and a fuel tab, and passes user actions to an
 * IShopWindowController. Init must run first: it stores the controller and wires every button, so
 * listeners resolve against it. Showing or hiding goes through SetMainPanel, which fills the
 * chosen tab and runs the panel animation. Update runs each frame while the component is active.
 * It refreshes the fuel text, the refill timer and jerrycan fill, and the cooldowns of the two
 * rewarded-video buttons. Rewards are granted in the video-closed callback, keyed by videoState.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;


public partial class ShopWindowView : MonoBehaviour, IShopWindowView
{
    /// <summary>
    /// Records which rewarded video was requested last, so the shared close callback knows whether
    /// to grant coins, fuel or nothing.
    /// </summary>
    private enum VideoState
    {
        Default,
        Coins,
        Fuel
    }

    #region Serialized Fields
    [SerializeField]
    private List<Text> _currencyPacksAmount = new List<Text>();
    [SerializeField]
    private List<Text> _currencyPacksBenefits = new List<Text>();
    [SerializeField]
    private List<Button> _buyCoinsBtns = new List<Button>();
    [SerializeField]
    private List<Button> _buyFuelBtns = new List<Button>();
    [SerializeField]
    private List<Text> _fuelValues = new List<Text>();
    [SerializeField]
	private GameObject _mainPanel = null;
    [SerializeField]
    private GameObject _getCoinsContent = null;
    [SerializeField]
    private GameObject _getFuelContent = null;
    [SerializeField]
    private Button _showGetCoinsBtn = null;
    [SerializeField]
    private Button _showGetFuelBtn = null;
    [SerializeField]
    private Button _showCoinsFuelNewButton = null;
    [SerializeField]
    private Button _closeBtn = null;
    [SerializeField]
    private Button _fuelTimerBtn = null;
    [SerializeField]
    private Button _closeVideoWindowBtn = null;    
    [SerializeField]
    private Text _fuelText = null;
    [SerializeField]
	private Text _coinsText = null;
    [SerializeField]
    private Text _fuelTimer = null;
    [SerializeField]
    private Image _jerrycanFill = null;
    [SerializeField]
    private TweenScale[] _tweenIcons = new TweenScale[2] ;
    [SerializeField]
    private Image _CoinIcon = null;
    [SerializeField]
    private GameObject _videoWindow = null;
    public GameObject CoinsVideoTextObj;
    public GameObject CoinsVideoTimerObj;

    [Space(5)]
    public GameObject FuelVideoTextObj;
    public GameObject FuelVideoTimerObj;
    #endregion

    /// <summary>
    /// True while fuel is below maximum and refilling; it gates the timer and jerrycan work in
    /// Update and decides whether fuel button 0 or the timer button is shown.
    /// </summary>
    private bool _restoreFuel = false;
    public Color Pressed = Color.green;
    public Color Original = Color.blue;
    public Color FuelActiveBtnColor;
    public Color FuelInActiveBtnColor;

    /// <summary>
    /// X positions for the tab buttons: the selected tab gets _coinsBtnPosX or _fuelBtnPosX, and
    /// the other tab gets the matching _press value.
    /// </summary>
    public int _coinsBtnPosX = 554;
    public int _fuelBtnPosX = 554;
    public int _pressFuelBtnPosX = 460;
    public int _pressCoinsBtnPosX = 460;

    IShopWindowController controller = null;

    private bool isCoins = true;

    private GameObject goFuel = null;
    private GameObject goCoins = null;

    private VideoState videoState = VideoState.Default;

    private const string dateFormat = "yyyy.dd.MM HH:mm:ss";

    #region Public properties

    public GameObject MainPanel
    {
        get
        {
            return _mainPanel;
        }
    }
    #endregion

    #region Interface methods
    /// <summary>
    /// The panel starts hidden. The controller is stored before AttachButtonEvents because several
    /// listeners are bound as method groups on it.
    /// </summary>
    public void Init(IShopWindowController controller)
    {
        _mainPanel.SetActive(false);
        this.controller = controller;

        AttachButtonEvents();
    }

    /// <summary>
    /// Also clears _restoreFuel, so Update stops the fuel timer and jerrycan fill while the coins
    /// tab is open.
    /// </summary>
    public void ShowCoins() 
    {
        isCoins = true;
        _restoreFuel = false;
        _mainPanel.SetActive(true);
        _getCoinsContent.SetActive(true);
        _getFuelContent.SetActive(false);        
        SwitchMainPanelBtns(true);
        RefreshCoinsPrices();
    }
    public void ShowFuel(bool isFull)
    {
        isCoins = false;
        _mainPanel.SetActive(true);
        _getFuelContent.SetActive(true);
        _getCoinsContent.SetActive(false);
        SwitchMainPanelBtns(false);
        // Sets _restoreFuel from isFull and refreshes fuel buttons 0, 2 and 3; button 4 is
        // labelled just below.
        SetFirstFuelItem(isFull);

        // Uses the store's localized price when GetPrice returns one, and falls back to the
        // configured default string when it returns null.
        _buyFuelBtns[4].GetComponentInChildren<Text>().text = InAppManager.instance.GetPrice(InAppSettings.Purchases.UnlimitedFuel) ?? PriceConfig.instance.energy.fuelPack5DefaultPrice;
    }

    public void ShowMainPanel(bool isEnergyFull, int currency, bool isCoinsPanel = false)
    {
        Audio.PlayAsync("screen_on");
        // SetMainPanel chooses and fills the tab before the open animation starts; the coin count
        // is set after that.
        SetMainPanel(true, isEnergyFull, isCoinsPanel);
        RefreshCoinsText(currency);
    }

    public void HideMainPanel()
    {
        Audio.Play("screen_off");
        // Clearing _restoreFuel here stops Update from driving the fuel timer while the panel
        // animates closed.
        _restoreFuel = false;
        SetMainPanel(false, false);
    }

    public void SetFirstFuelItem(bool isFull)
    {
        if(isFull)
        {
            _restoreFuel = false;
            // A full tank shows a full jerrycan at once, since SetJerrycanFillAmount only runs
            // while _restoreFuel is true.
            _jerrycanFill.fillAmount = 1;
        }
        else
        {
            _restoreFuel = true;            
        }

        RefreshFuelItems();
    }

    public void SetVideoWindow(bool turn)
    {
        _videoWindow.SetActive(turn);
    }

    public void RefreshFuelItems()
    {
        // Stops one short of the last button and skips index 1, so with five buttons only indexes
        // 0, 2 and 3 are refreshed; the video and unlimited buttons are handled elsewhere.
        for(int i = 0; i < _buyFuelBtns.Count - 1; ++i)
        {
            if (i == 1)
            {
                continue;
            }

            // Toggled inside the loop, so it repeats on each pass: while restoring, fuel button 0
            // is hidden and the refill-timer button takes its place.
            if(_restoreFuel)
            {
                _buyFuelBtns[0].gameObject.SetActive(false);
                _fuelTimerBtn.gameObject.SetActive(true);
            }            
            else
            {
                _fuelTimerBtn.gameObject.SetActive(false);
                _buyFuelBtns[0].gameObject.SetActive(true);
            }
            // Button 0's price label is written only when it is visible; indexes above 1 always
            // get a price from GameEnergyLogic.Prices at the same index.
            if(!_restoreFuel || i > 1)
            {
                _buyFuelBtns[i].GetComponentInChildren<Text>().text = GameEnergyLogic.instance.Prices[i].ToString();
            }
            _fuelValues[i].text = string.Format("{0}", GameEnergyLogic.instance.Values[i]);
        }

        // In infinite mode the buttons are refreshed first and then greyed out and made
        // non-interactable.
        if (ProgressManager.instance.game.isInfinite)
        {
            SetFuelsButtonActive(false);
        }
    }

    public void RefreshFuelText(string count)
    {
        _fuelText.text = count;
    }

    public void SetFuelsButtonActive(bool active)
    {
        // Covers every fuel button except index 1; the video button's state belongs to
        // UpdateTextVideoFuel.
        for (int i = 0; i < _buyFuelBtns.Count; ++i)
        {
            if (i == 1)
            {
                continue;
            }

            var btn = _buyFuelBtns[i];
            btn.interactable = active;
            var images = btn.GetComponentsInChildren<Image>();
            Array.ForEach(images, (image) =>
            {
                Color color;
                if (!active)
                    color = FuelInActiveBtnColor;
                else
                {
                    // When active, only the image named "backdrop" gets the active colour and
                    // every other image turns white; when inactive, all images get the inactive
                    // colour.
                    if (image.gameObject.name == "backdrop")
                        color = FuelActiveBtnColor;
                    else
                        color = Color.white;
                }

                // Each image keeps its own alpha, so only the RGB channels change.
                color.a = image.color.a;
                image.color = color;
            });
        }
    }

    public void RefreshCoinsText(int count)
    {
        _coinsText.text = count.ToString();
    }
    #endregion

    private void Update()
    {
        // Runs only while fuel is refilling; UpdateFuelTimer clears the flag and refreshes the
        // buttons once energy reaches its maximum.
        if(_restoreFuel)
        {
            UpdateFuelTimer();
            SetJerrycanFillAmount();
        }

        if (ProgressManager.instance.game.isInfinite)
        {
            RefreshFuelText("∞");
        }
        else
        {
        RefreshFuelText(GameEnergyLogic.instance.Energy.ToString());
        }

        // Looked up by child path once and cached; the Art/coins and Art/fuel children must exist
        // under the toggle button, or Find returns null and gameObject throws.
        if ( goCoins == null )
        {
            goCoins = _showCoinsFuelNewButton.transform.Find("Art").Find("coins").gameObject;
        }

        if ( goFuel == null )
        {
            goFuel = _showCoinsFuelNewButton.transform.Find("Art").Find("fuel").gameObject;
        }

        // The toggle shows the fuel art while coins are open and the coins art otherwise, pointing
        // to the other tab.
        goFuel.SetActive( _getCoinsContent.activeSelf );
        goCoins.SetActive( !_getCoinsContent.activeSelf );

        // Both video cooldowns are checked every frame, whichever tab is visible.
        UpdateTextVideoCoins();
        UpdateTextVideoFuel();
    }

    /// <summary>
    /// direction true opens the panel and false closes it. isEnergyFull only matters when opening
    /// the fuel tab.
    /// </summary>
    private void SetMainPanel(bool direction , bool isEnergyFull, bool isCoinsPanel = false)
    {
        isCoins = isCoinsPanel;
        // Only deactivates the panel on close. It is handed to Utilities.RunActor as the
        // completion callback, so on close the panel stays active until that callback runs.
        EventDelegate.Callback onComplete = delegate ()
        {
			if (direction == false) 
			{
				_mainPanel.SetActive(false);
			}
		};

        if (direction)
        {
            // The tab is filled only when opening; closing leaves the current content in place.
            if (isCoinsPanel)
                ShowCoins();
            else
                ShowFuel(isEnergyFull);
        }

        var actor = _mainPanel.GetComponentInChildren<Animation>();
		Utilities.RunActor(actor, direction, onComplete);
    }

    private void SwitchMainPanelBtns(bool isCoins = true)
    {
        // Overwrites the field with the parameter of the same name; the "this." prefix is what
        // separates them.
        this.isCoins = isCoins;

        // Only X changes; each button keeps its current local Y.
        var yC = _showGetCoinsBtn.transform.localPosition.y;
        var yF = _showGetFuelBtn.transform.localPosition.y;
        if (isCoins)
            {
            _showGetCoinsBtn.transform.localPosition = new Vector3(_coinsBtnPosX, yC);
            _showGetCoinsBtn.targetGraphic.color = Pressed;

            _showGetFuelBtn.transform.localPosition = new Vector3(_pressFuelBtnPosX, yF);
            _showGetFuelBtn.targetGraphic.color = Original;

            // Coins case plays tween 1 here, and PlayTweenIcon below plays it again and disables
            // tween 0.
            _tweenIcons[1].Play();
        }
        else
        {
            _showGetCoinsBtn.transform.localPosition = new Vector3(_pressCoinsBtnPosX, yC);
            _showGetCoinsBtn.targetGraphic.color = Original;

            _showGetFuelBtn.transform.localPosition = new Vector3(_fuelBtnPosX, yF);
            _showGetFuelBtn.targetGraphic.color = Pressed;
        }
        PlayTweenIcon(isCoins);
    }
    private void PlayTweenIcon(bool isCoins)
    {
        // Exactly one icon tween runs: tween 1 for coins and tween 0 for fuel.
        if ( isCoins )
        {
            _tweenIcons[0].enabled = false;
            _tweenIcons[1].Play();
        }
        else
        {
            _tweenIcons[0].Play();
            _tweenIcons[1].enabled = false;
        }
    }
    private void RefreshCoinsPrices()
    {
        // Chooses a multiplier from the highest-priority open level pack. The order is checked as
        // written: pack 4 gives 5, pack 3 gives 4, pack 5 gives 3, pack 2 gives 2, pack 1 gives 1,
        // and none gives 0. The same mapping is repeated in the video-closed callback, so both
        // must change together.
        var normalizeKey = 0;
        if (ProgressManager.instance.levels.Pack(4).isOpen == true)
        {
            normalizeKey = 5;
        }
        else if (ProgressManager.instance.levels.Pack(3).isOpen == true)
        {
            normalizeKey = 4;
        }
        else if (ProgressManager.instance.levels.Pack(5).isOpen == true)
        {
            normalizeKey = 3;
        }
        else if (ProgressManager.instance.levels.Pack(2).isOpen == true)
        {
            normalizeKey = 2;
        }
        else if (ProgressManager.instance.levels.Pack(1).isOpen == true)
        {
            normalizeKey = 1;
        }

        // Packs 1 and 2 get no benefit label; only indexes 2 to 4 are written.
        _currencyPacksBenefits[2].text = PriceConfig.instance.currency.coinsPack3Benefit;
        _currencyPacksBenefits[3].text = PriceConfig.instance.currency.coinsPack4Benefit;
        _currencyPacksBenefits[4].text = PriceConfig.instance.currency.coinsPack5Benefit;

        // C + C*(k-1) equals C*k, the multiplier times CollCoinZaREclamu. With C = 10 and k = 3
        // this shows 30; with no open pack (k = 0) it shows 0. The amount granted on video close
        // uses the same formula.
        _currencyPacksAmount[0].text = ((ConfigFormap.instance.currency.CollCoinZaREclamu + ConfigFormap.instance.currency.CollCoinZaREclamu * (normalizeKey - 1)).ToString());
        _currencyPacksAmount[1].text = PriceConfig.instance.currency.coinsPack2.ToString();
        _currencyPacksAmount[2].text = PriceConfig.instance.currency.coinsPack3.ToString();
        _currencyPacksAmount[3].text = PriceConfig.instance.currency.coinsPack4.ToString();
        _currencyPacksAmount[4].text = PriceConfig.instance.currency.coinsPack5.ToString();
        // Each store price falls back to its configured default string when GetPrice returns null.
        _buyCoinsBtns[1].GetComponentInChildren<Text>().text = InAppManager.instance.GetPrice(InAppSettings.Purchases.Moneytier1) ?? PriceConfig.instance.currency.coinsPack2DefaultPrice;
        _buyCoinsBtns[2].GetComponentInChildren<Text>().text = InAppManager.instance.GetPrice(InAppSettings.Purchases.Moneytier2) ?? PriceConfig.instance.currency.coinsPack3DefaultPrice;
        _buyCoinsBtns[3].GetComponentInChildren<Text>().text = InAppManager.instance.GetPrice(InAppSettings.Purchases.Moneytier3) ?? PriceConfig.instance.currency.coinsPack4DefaultPrice;
        _buyCoinsBtns[4].GetComponentInChildren<Text>().text = InAppManager.instance.GetPrice(InAppSettings.Purchases.Moneytier4) ?? PriceConfig.instance.currency.coinsPack5DefaultPrice;
    }

    private void SetJerrycanFillAmount()
    {
        float elapsed = (float)GameEnergyLogic.instance.GetTotalTime();
        float restoreTime = GameEnergyLogic.instance.GetRestoreTime();
        // Fill is the elapsed refill time over the full restore time. For example, 30 of 120
        // seconds gives 0.25. Image.fillAmount clamps the value to the 0 to 1 range.
        var value = 1f * elapsed / restoreTime;
        _jerrycanFill.fillAmount = value;
    }

    private void AttachButtonEvents()
    {
        // Bound as method groups, so controller must be non-null at this point; Init guarantees
        // it.
        _showGetCoinsBtn.onClick.AddListener(controller.OnCoinsButtonClick);
        _showGetFuelBtn.onClick.AddListener(controller.OnFuelButtonClick);
        _showCoinsFuelNewButton.onClick.AddListener(ChangeContentButton);
        _closeBtn.onClick.AddListener(controller.OnCloseButtonClick);

        // The lambdas read each button's name when clicked, so the GameObject names serve as
        // product keys for the controller.
        _buyCoinsBtns[0].onClick.AddListener( () =>
        {
            ShowVideoForCoins();
        });
        _buyCoinsBtns[1].onClick.AddListener( () =>
        {
            controller.OnBuyCoinsClick(_buyCoinsBtns[1].name);
        } );
        _buyCoinsBtns[2].onClick.AddListener( () =>
        {
            controller.OnBuyCoinsClick(_buyCoinsBtns[2].name);
        } );
        _buyCoinsBtns[3].onClick.AddListener( () =>
        {
            controller.OnBuyCoinsClick(_buyCoinsBtns[3].name);
        } );
        _buyCoinsBtns[4].onClick.AddListener( () =>
        {
            controller.OnBuyCoinsClick(_buyCoinsBtns[4].name);
        } );
        _buyFuelBtns[0].onClick.AddListener( () =>
        {
            controller.OnBuyFuelClick(_buyFuelBtns[0].name);
        } );
        _buyFuelBtns[1].onClick.AddListener( () =>
        {
            ShowVideoForFuel();
        } );
        _buyFuelBtns[2].onClick.AddListener( () =>
        {
            controller.OnBuyFuelClick(_buyFuelBtns[2].name);
        } );
        _buyFuelBtns[3].onClick.AddListener( () =>
        {
            controller.OnBuyFuelClick(_buyFuelBtns[3].name);
        } );
        _buyFuelBtns[4].onClick.AddListener( () =>
        {
            controller.OnBuyInfinityFuelClick();
        } );
        _closeVideoWindowBtn.onClick.AddListener(controller.OnCloseVideoWindowButtonClick);
    }

    /// <summary>
    /// Routes through the controller instead of switching content directly, so the same handling
    /// runs as for the tab buttons.
    /// </summary>
    public void ChangeContentButton()
    {
        if (_getCoinsContent.activeSelf)
        {
            controller.OnFuelButtonClick();
        }
        else
        {
            controller.OnCoinsButtonClick();
        }
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
    }

    /// <summary>
    /// Restores sound and music paused by the ad-opened handler.
    /// </summary>
    void Daltavik_OnAdClosed()
    {
        Audio.Resume();
        Audio.ResumeBackgroundMusic();
    }

    void Daltavik_OnAdOpened()
    {
        Audio.Pause();
        Audio.PauseBackgroundMusic();
    }

    void Daltavik_OnFyberDissmissed()
    {
        // NOP
    }

	/// <summary>
	/// The shared video-closed handler. isRewardedVideoCompleted defaults to true, so callers that
	/// pass nothing are treated as a completed view. On false, nothing is granted and videoState is
	/// left as it was.
	/// </summary>
	void Daltavik_OnFyberClosed(bool isRewardedVideoCompleted = true)
    {
        // Same pack-to-multiplier mapping as RefreshCoinsPrices, so the granted coins match the
        // amount shown on the video pack.
        int normalizeKey = 0;
        if (ProgressManager.instance.levels.Pack(4).isOpen == true)
        {
            normalizeKey = 5;
        }
        else if (ProgressManager.instance.levels.Pack(3).isOpen == true)
        {
            normalizeKey = 4;
        }
        else if (ProgressManager.instance.levels.Pack(5).isOpen == true)
        {
            normalizeKey = 3;
        }
        else if (ProgressManager.instance.levels.Pack(2).isOpen == true)
        {
            normalizeKey = 2;
        }
        else if (ProgressManager.instance.levels.Pack(1).isOpen == true)
        {
            normalizeKey = 1;
        }

        if (isRewardedVideoCompleted)
        {
           
            switch (videoState)
            {
                case VideoState.Coins:
                    // Adds CollCoinZaREclamu times the multiplier, increments the view count that
                    // UpdateTextVideoCoins compares with its threshold, and stamps the time that
                    // starts its cooldown.
                    ProgressManager.instance.game.currency += ConfigFormap.instance.currency.CollCoinZaREclamu + ConfigFormap.instance.currency.CollCoinZaREclamu * (normalizeKey - 1);
                    ProgressManager.instance.settings.CollReclamForRuby += 1;

                    ProgressManager.instance.settings.timerForRuby = DateTime.Now.ToString(Utilities.savedDateFormat);

                    // Progress is saved before the controller is told, so the reward is persisted
                    // first.
                    ProgressManager.SaveAll();
                    controller.AddCoinsForVideo();
                    AnalyticsManager.LogEvent("video", "ads_watched", "coins", -1);
                    break;
                case VideoState.Fuel:
                    // Fuel rewards a fixed CollFuelZaREclamu, with no pack multiplier, and sets up
                    // the fuel cooldown the same way.
                    GameEnergyLogic.instance.AddFuel(ConfigFormap.instance.currency.CollFuelZaREclamu);
                    ProgressManager.instance.settings.CollReclamForFuel += 1;
                    ProgressManager.instance.settings.timerForFuel = DateTime.Now.ToString(Utilities.savedDateFormat);
                    ProgressManager.SaveAll();
                    controller.AddFuelForVideo();
                    AnalyticsManager.LogEvent("video", "ads_watched", "fuel", -1);
                    break;
                default:
                    break;
            }

            // Resetting to Default makes a repeat call grant nothing, because the switch then
            // takes the default branch.
            videoState = VideoState.Default;
        }
    }
     
    /// <summary>
    /// Ignores the reported currency and amount and grants the reward set by videoState.
    /// </summary>
    void Daltavik_OnVideoReward( string currencyName, string currencyId, int reward )
    {
        Daltavik_OnFyberClosed();
    }

    private void ShowVideoForCoins()
    {
        // The state is set before the video is requested so the close callback knows which reward
        // to give.
        videoState = VideoState.Coins;
        GameManager.instance.ShowDaltavikVideo(false, Daltavik_OnFyberClosed);
    }

    private void ShowVideoForFuel()
    {
        videoState = VideoState.Fuel;
        GameManager.instance.ShowDaltavikVideo(false, Daltavik_OnFyberClosed);
    }

    private void DaltavikVideoIsNotAvailable()
    {
        string location = "Shop";
        // Tries a cached interstitial for the "Shop" location: audio pauses when it starts, and on
        // close audio resumes and the close handler runs with its default of a completed view.
        // Otherwise a no-video notice is shown.
        if (AdsWrapper.ChartboostHasCachedInterstitial(location))
        {
            AdsWrapper.ChartboostShowInterstitial(location, () =>
            {
                GameManager.PauseAudio();
            },
            () =>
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

    void UpdateTextVideoCoins()
    {
        int timeToReclaim = PriceConfig.instance.timers.videoCoins;
        var oldState = _buyCoinsBtns[0].interactable;
        // A null timestamp is replaced with DateTime.MinValue, so the next frame takes the timed
        // branch with no cooldown left.
        if (ProgressManager.instance.settings.timerForRuby != null)
        {
            // The cooldown applies only when the watch count exactly equals CollReclamToTimerCoin;
            // below it, the button's interactable state is left unchanged.
            if (ProgressManager.instance.settings.CollReclamForRuby == ConfigFormap.instance.currency.CollReclamToTimerCoin)
            {
                // An empty timestamp is treated like a very old one, so the cooldown counts as
                // already over.
                if (ProgressManager.instance.settings.timerForRuby == string.Empty)
                {
                    ProgressManager.instance.settings.timerForRuby = DateTime.MinValue.ToString(Utilities.savedDateFormat);
                }

                var pastTime = DateTime.Now - Utilities.ParseSavedDate( ProgressManager.instance.settings.timerForRuby );
                double secondsLeft = ConfigFormap.instance.currency.TimeCoinInSeconds - pastTime.TotalSeconds; 


                // Hours are dropped, so the display is minutes and seconds within the hour. For
                // example, secondsLeft 125.7 gives (int)125.7 / 60 = 2 and (int)5.7 = 5, shown as
                // "02:05".
                int minutes = (int)(secondsLeft % 3600) / 60;
                int seconds = (int)(secondsLeft % 60);

                string currentTimerString = string.Format("{0}:{1}", minutes < 10? "0"+minutes.ToString(): minutes.ToString(), seconds < 10 ? "0"+seconds.ToString() : seconds.ToString());

                // Once the cooldown has passed, the watch count resets to 0 and the button comes
                // back with its label; until then it shows the countdown and stays disabled.
                if (pastTime.TotalSeconds > ConfigFormap.instance.currency.TimeCoinInSeconds)
                {
                    ProgressManager.instance.settings.CollReclamForRuby = 0;
                    _buyCoinsBtns[0].interactable = true;

                    CoinsVideoTextObj.SetActive(true);
                    CoinsVideoTimerObj.SetActive(false);
                }
                else
                {
                    _buyCoinsBtns[0].interactable = false;

                    CoinsVideoTextObj.SetActive(false);
                    CoinsVideoTimerObj.SetActive(true);
                    CoinsVideoTimerObj.GetComponent<Text>().text = currentTimerString; ;

                }
            }
        }
        else
        {
            ProgressManager.instance.settings.timerForRuby = DateTime.MinValue.ToString(Utilities.savedDateFormat);
        }

        // Colours are repainted only when interactability changed this frame, not every frame;
        // they use the same scheme as SetFuelsButtonActive.
        if (oldState != _buyCoinsBtns[0].interactable)
        {
            var images = _buyCoinsBtns[0].GetComponentsInChildren<Image>();
            Array.ForEach(images, (image) =>
            {
                Color color;
                if (!_buyCoinsBtns[0].interactable)
                    color = FuelInActiveBtnColor;
                else
                {
                    if (image.gameObject.name == "backdrop")
                        color = FuelActiveBtnColor;
                    else
                        color = Color.white;
                }

                color.a = image.color.a;
                image.color = color;
            });
        }
    }

    void UpdateTextVideoFuel()
    {
        int timeToReclaim = PriceConfig.instance.timers.videoFuel;
        var oldState = _buyFuelBtns[1].interactable;
        // Mirrors UpdateTextVideoCoins for fuel button 1, using the fuel count, threshold,
        // timestamp and TimeFuelInSeconds.
        if (ProgressManager.instance.settings.timerForFuel != null)
        {
            if (ProgressManager.instance.settings.CollReclamForFuel == ConfigFormap.instance.currency.CollReclamToTimerFuel)
            {
                if (ProgressManager.instance.settings.timerForFuel == string.Empty)
                {
                    ProgressManager.instance.settings.timerForFuel = DateTime.MinValue.ToString(Utilities.savedDateFormat);
                }

                var pastTime = DateTime.Now - Utilities.ParseSavedDate(ProgressManager.instance.settings.timerForFuel);
                double secondsLeft = ConfigFormap.instance.currency.TimeFuelInSeconds - pastTime.TotalSeconds;


                // Same format as the coin timer: hours are dropped and each part is zero-padded to
                // two digits.
                int minutes = (int)(secondsLeft % 3600) / 60 ;
                int seconds = (int)(secondsLeft % 60);

                string currentTimerString = string.Format("{0}:{1}", minutes < 10 ? "0" + minutes.ToString() : minutes.ToString(), seconds < 10 ? "0" + seconds.ToString() : seconds.ToString());

                if (pastTime.TotalSeconds > ConfigFormap.instance.currency.TimeFuelInSeconds)
                {
                    ProgressManager.instance.settings.CollReclamForFuel = 0;
                    _buyFuelBtns[1].interactable = true;

                    FuelVideoTextObj.SetActive(true);
                    FuelVideoTimerObj.SetActive(false);
                }
                else
                {
                    _buyFuelBtns[1].interactable = false;


                    FuelVideoTextObj.SetActive(false);
                    FuelVideoTimerObj.SetActive(true);

                    FuelVideoTimerObj.GetComponent<Text>().text = currentTimerString;
                }
            }
        }
        else
        {
            ProgressManager.instance.settings.timerForFuel = DateTime.MinValue.ToString(Utilities.savedDateFormat);
        }
        // Repaints only on a change of state, keeping each image's alpha.
        if (oldState != _buyFuelBtns[1].interactable)
        {
            var images = _buyFuelBtns[1].GetComponentsInChildren<Image>();
            Array.ForEach(images, (image) =>
            {
                Color color;
                if (!_buyFuelBtns[1].interactable)
                    color = FuelInActiveBtnColor;
                else
                {
                    if (image.gameObject.name == "backdrop")
                        color = FuelActiveBtnColor;
                    else
                        color = Color.white;
                }

                color.a = image.color.a;
                image.color = color;
            });
        }
    }
    private void UpdateFuelTimer()
    {
        // The label shows GameEnergyLogic's FuelTimer string as is, and is updated only when the
        // button has a Text child.
        var label = _fuelTimerBtn.GetComponentInChildren<Text>();
        if (label != null)
        {
            label.text = GameEnergyLogic.instance.FuelTimer;
        }
        // When energy reaches the maximum, refilling stops: clearing _restoreFuel halts this
        // per-frame path, and RefreshFuelItems swaps the timer button back for fuel button 0.
        if (GameEnergyLogic.instance.Energy >= GameEnergyLogic.instance.GetMaximum())
        {
            _restoreFuel = false;
            RefreshFuelItems();
        }

    }
}
