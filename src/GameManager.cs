/*
 * Keeps one persistent game manager that tracks the current and previous screen state, switches
 * music and pause on each state change, saves progress, and handles app focus, cloud save, ad,
 * billing and Facebook callbacks. The instance property builds the object on first use and keeps
 * it across scene loads, and Start adds an EscQuitGame component to the same object. Each frame
 * the Escape key goes down, EscQuitGame reads GameManager.instance.currentState and either closes
 * the topmost open overlay or loads the scene that leads back.
 */
using System.Collections;
using UnityEngine;

public class GameManager : GameManagerBase {
	
	static GameManager _game = null;
	/// <summary>
	/// Lazy singleton: the first read creates a GameObject with this component and marks it
	/// DontDestroyOnLoad, so later scenes reuse the same manager instead of building a new one.
	/// </summary>
	public static GameManager instance {
		get {
			if(_game == null) {
				GameObject go = new GameObject("_gameManager");
				_game = go.AddComponent<GameManager>();
				DontDestroyOnLoad(go);
			}
			return _game;
		}
		private set { _game = value; }
	}

	public gameState currentState;
	/// <summary>
	/// Set only by OnStateChange to the state being left, so previousState reads the outgoing
	/// screen both during and after the switch.
	/// </summary>
	[SerializeField] GameManager.gameState p_previousState;
	public gameState previousState {
		get { return p_previousState; }
	}

	public enum gameState {
		None,
		MainPreloader,
		Menu,
		Levels,
		CarSelect,
		Shop,
		ToDoList,
		Pause,
		Race,
		StartCounting,
		Finish,
		PrevState
	};
	/// <summary>
	/// Stores the outgoing state before overwriting it. PrevState re-enters the state that was
	/// previous before the call, coming from the outgoing one, so SaveAll runs twice.
	/// </summary>
	public void OnStateChange(gameState gs) {
		// Captured before the fields shift because the PrevState case needs the state that was
		// previous before this call.
		gameState earlier = p_previousState;
		p_previousState = currentState;
		currentState = gs;
		switch (gs) {
			// Menu, Levels and Shop start the interface track only when nothing is already
			// playing, so moving between these screens does not restart it.
			case gameState.Menu:
				
				if(!Audio.isBackgroundMusicPlaying)
					Audio.PlayBackgroundMusic("music_interface");
				break;
			case gameState.Levels:
				if(!Audio.isBackgroundMusicPlaying)
					Audio.PlayBackgroundMusic("music_interface");
				break;
			case gameState.Shop:
				if(!Audio.isBackgroundMusicPlaying)
					Audio.PlayBackgroundMusic("music_interface");
				break;
			case gameState.ToDoList:
				Audio.StopBackgroundMusic();
				break;
				
			case gameState.Pause:
				Audio.PauseBackgroundMusic();
				Audio.Pause();
				TogglePause(true);
				break;

			// Coming out of Pause resumes the paused music and effects. Entering Race from any
			// other state starts the gameplay track instead.
			case gameState.Race:
				TogglePause(false);
				if(p_previousState != gameState.Pause)
					Audio.PlayBackgroundMusic("music_gameplay");
				else {
					if(!Audio.isBackgroundMusicPlaying) Audio.ResumeBackgroundMusic();
					Audio.Resume();
				}
				break;

			case gameState.StartCounting:
				TogglePause(false);
				break;

			case gameState.Finish:
				Audio.StopBackgroundMusic();
				Audio.Stop();
				Audio.Play("game_finish_intro");
				break;

			case gameState.PrevState: 
				// Goes back to the state before the one just left, which is current again while it is
				// entered. The guard stops endless recursion when that state is itself PrevState.
				if(earlier != gs) { currentState = p_previousState; OnStateChange(earlier); }
				break;

			case gameState.CarSelect:
				break;
			default:
				Debug.Log("wtf??!");
				break;
		}
		ProgressManager.SaveAll();

		// Uses the value just stored, so leaving the Shop or Finish screen also writes the cloud
		// save. For example, Shop to Levels sets previousState to Shop and triggers SaveGameSave.
		if(previousState == gameState.Shop || previousState == gameState.Finish) {
			GameCenterWrapper.SaveGameSave();
		}
	}

	/// <summary>
	/// The pause is deferred one real-time second on the singleton, so it lands even when
	/// Time.timeScale is 0. Reading instance here may create the manager.
	/// </summary>
	public static void PauseAudio() {
		instance.StartCoroutine(instance.waitAndCall(1f, delegate {
			Audio.PauseBackgroundMusic();
			Audio.Pause();
		} ));
	}

	/// <summary>
	/// Runs immediately and does not cancel a pending PauseAudio, so a pause scheduled less than a
	/// second earlier still runs after it.
	/// </summary>
	public static void ResumeAudio() {
		Audio.ResumeBackgroundMusic();
		Audio.Resume();
	}

	/// <summary>
	/// Counts down in unscaled time, so it keeps running while the game is paused. It yields before
	/// each subtraction, so for a positive t it waits at least one frame. For t &lt;= 0 the call
	/// runs at once, inside StartCoroutine.
	/// </summary>
	public IEnumerator waitAndCall(float t, System.Action call) {
		while(t > 0) {
			yield return null;
			t -= Time.unscaledDeltaTime;
		}
		call();
	}

	public void MoreGames() {

	}

	public int RandomMusic() {
		// The integer overload excludes the upper bound, so the result is 1 to 5.
		return Random.Range(1, 6);
	}

    public override void LoadLevel(string nextScene, bool showPrealoader = true)
    {
        base.LoadLevel(nextScene, showPrealoader);
    }

    void Start() {
		// Assigned before any LoadLevel call can rely on the preloader scene name.
		preloaderSceneName = "Preloader";
        this.gameObject.AddComponent<EscQuitGame>();
		// Keeps the screen from dimming during play.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		FBManager.OnLogged += OnFBLogginIn;

		GameCenterWrapper.Init();
        StartCoroutine(WaitAnConnetToGamecenter());

        InAppManager.OnPurchaseSkuOrderDate += OnPurchaseSkuOrderDate;
        InAppManager.OnRestoreSkuOrderDate += OnRestoreSkuOrderDate;
        InAppManager.OnPurchaseError += OnPurchaseError;
    }

    /// <summary>
    /// Waits one frame, then subscribes to cloud-save discovery only when local progress reports
    /// foundProgress.
    /// </summary>
    IEnumerator WaitAnConnetToGamecenter() {
        yield return null;
        if(ProgressBase<ProgressManager>.instance.game.foundProgress) {
            GameCenterWrapper.OnAvailableSaveFound += OnAvailableSaveFound;
        }
        yield return new WaitForSeconds(1);
    }

    /// <summary>
    /// True for a few frames after the app regains focus, while OnGUI draws a button that covers
    /// the whole screen (offset by -100 and 1.2 times the screen size).
    /// </summary>
    bool isResumed;
	void OnGUI() {
		if(isResumed) {
            GUI.Button(new Rect(-100, -100, Screen.width*1.2f, Screen.height*1.2f), string.Empty);
		}
	}

	void OnApplicationPause(bool pauseStatus) {
		// pauseStatus false means the app is resuming, and then every scheduled local notification
		// is cancelled.
		if(!pauseStatus) NotificationsWrapper.ClearAll();
	}

	void OnApplicationFocus(bool focusStatus) {
		if(focusStatus) {
			StartCoroutine(IResumeApp());
		}
	}

	/// <summary>
	/// Holds isResumed for five frames. Overlapping focus events each start their own coroutine,
	/// and the first to finish clears the flag.
	/// </summary>
	IEnumerator IResumeApp() {
		isResumed = true;
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		isResumed = false;
	}

	void OnAvailableSaveFound() {
		StartCoroutine(ILoadCloudSave());
	}

	IEnumerator ILoadCloudSave() {
		while(instance.currentState != gameState.Levels) yield return null;

		GameCenterWrapper.ShowCloudProgress();

        yield break;
	}

    //Ads and Fyber SDK

    //AdEvents

    void Daltavik_OnFyberDissmissed() {
        // Every ad callback below stops a running no-video countdown, so its fallback window and
        // action do not fire after the ad has answered.
        if(iCheckVideo != null) {
            StopCoroutine(iCheckVideo);
            iCheckVideo = null;
        }
    }

    void Daltavik_OnFyberClosed() {
        if(iCheckVideo != null) {
            StopCoroutine(iCheckVideo);
            iCheckVideo = null;
        }
    }

    void Daltavik_OnNoVideo() {
        if(iCheckVideo != null) {
            StopCoroutine(iCheckVideo);
            iCheckVideo = null;
        }
        // pShowNoVideoWindow and pOnNoVideoAction are set nowhere in this class, so unless other
        // code assigns them, the window stays hidden and no action runs.
        if(pShowNoVideoWindow) {
            NoVideoAvailable.Show();
        }

        if(pOnNoVideoAction != null) {
            pOnNoVideoAction.Invoke();
        }
    }

    void Daltavik_OnVideoReward(string currencyName, string currencyId, int reward) {
        // The reward arguments are ignored, and the reward is handled as a plain close.
        Daltavik_OnFyberClosed();
    }

    void Daltavik_OnAdOpened() {
        if(iCheckVideo != null) {
            StopCoroutine(iCheckVideo);
            iCheckVideo = null;
        }
    }

    bool pShowNoVideoWindow;
    System.Action pOnNoVideoAction;

    System.Collections.IEnumerator iCheckVideo;

    public void ShowDaltavikVideo(bool showNoVideo, System.Action<bool> onVideoSucses = null) {
        // Uses the "Default" placement. The failure delegate restores Time.timeScale to 1, shows
        // NoVideoAvailable whatever showNoVideo is, and reports false to onVideoSucses.
        AdvertWrapper.instance.ShowDaltavikVideo(showNoVideo, "Default", onVideoSucses, delegate {
            Time.timeScale = 1;
            NoVideoAvailable.Show();
            if(onVideoSucses != null) onVideoSucses(false);
        } );
    }

    /// <summary>
    /// Waits two real-time seconds, subtracting before each yield, then runs the same fallback as
    /// Daltavik_OnNoVideo. It clears the fields and its own handle, so the fallback runs once per
    /// countdown.
    /// </summary>
    System.Collections.IEnumerator checkNoVideo() {
        float dt = 2.0f;
        while(dt > 0) {
            dt -= Time.unscaledDeltaTime;
            yield return null;
        }
        if(pShowNoVideoWindow) {
            NoVideoAvailable.Show();
        }
        if(pOnNoVideoAction != null) {
            pOnNoVideoAction.Invoke();
        }
        pShowNoVideoWindow = false;
        pOnNoVideoAction = null;
        iCheckVideo = null;
    }

    void DaltavikVideoIsNotAvailable() {
    }

    //BillingEvents
    void OnPurchaseSkuOrderDate(string sku, string order, string date) {
    }

    void OnRestoreSkuOrderDate(string sku, string order, string date) {
        // A restored SKU is added to the purchase list and saved at once.
        ProgressBase<ProgressManager>.instance.purchases.Add(sku);
        ProgressManager.SaveAll();
    }

    void OnPurchaseError(string error, string sku) {
    }

    //facebook events
    void OnFBLogginIn(bool isLogged) {
        // Rewards only the first login: fb_id must still be null or empty. It stores the user id,
        // grants one free spin, resets energy and adds the configured first-login currency.
        if(isLogged && string.IsNullOrEmpty(ProgressBase<ProgressManager>.instance.facebook.fb_id)) {
            ProgressBase<ProgressManager>.instance.facebook.p_fb_id = FBManager.UserId;
            ProgressBase<ProgressManager>.instance.facebook.p_fb_freeSpin = 1;

            GameEnergyLogic.Reset();
            ProgressBase<ProgressManager>.instance.game.currency += PriceConfig.instance.facebook.FirstLoginReward;
        }
    }
}
/// <summary>
/// Handles the back key (Escape, which the Android back button also sends). Each Check method
/// closes one open overlay and returns true; when none is open, the caller loads the parent scene.
/// </summary>
public class EscQuitGame : MonoBehaviour {
    bool isEscape;
    void Update() {
        if(Input.GetKeyDown(KeyCode.Escape)) {
            switch(GameManager.instance.currentState) {
                case GameManager.gameState.MainPreloader:
                    CheckMainPreloader();
                    break;
                case GameManager.gameState.Menu:
                    Escape();
                    break;
                case GameManager.gameState.Levels:
                    if(!CheckLevels()) {
                        GameManager.instance.LoadLevel("Locations");
                    }
                    break;
                case GameManager.gameState.Shop:
                    if(!CheckShop()) {
                        // Pack 5 returns to Levels, and every other pack returns to CarSelect.
                        if(ProgressBase<ProgressManager>.instance.levels.active_pack == 5)
                            GameManager.instance.LoadLevel("Levels");
                        else
                            GameManager.instance.LoadLevel("CarSelect");
                    }
                    break;
                case GameManager.gameState.Finish:
                    if(!CheckShopWindow()) {
                        GameManager.instance.LoadLevel("Levels");
                    }
                    break;
                case GameManager.gameState.CarSelect:
                    if(!CheckCarSelect()) {
                        GameManager.instance.LoadLevel("Levels");
                    }
                    break;
                case GameManager.gameState.Race:
                case GameManager.gameState.StartCounting:
                    InterfaceModel.instance.OnButtonPauseClick();
                    break;
                // Escape is ignored while paused.
                case GameManager.gameState.Pause:
                    break;
                case GameManager.gameState.ToDoList:
                    InterfaceModel.instance.OnButtonStartClick();
                    break;
            }
        }
    }

    bool CheckMainPreloader() {
        var pLoader = GameObject.FindObjectOfType<MainPreloaderScript>();
        if(pLoader != null) {
        }
        return false;
    }

    /// <summary>
    /// Order matters: one press closes only the first open item, checking the settings view, then
    /// the fortune wheel, then the gallery's shop window and panels in the listed order, with the
    /// to-do list last.
    /// </summary>
    bool CheckLevels() {
        var settings = GameObject.FindObjectOfType<SettingsInspector>();
        if(settings != null && settings.SettingsView.activeSelf) {
            settings.OnBackBtnClick();
            return true;
        }

        if(CheckForture()) {
            return true;
        }

        var galeryView = GameObject.FindObjectOfType<GalleryCanvasViewWindows>();
        if(galeryView != null) {
            if(CheckShopWindow()) {
                return true;
            }
            if(galeryView.fb_beatFriend.activeSelf) {
                galeryView.fb_beatFriend.SetActive(false);
                return true;
            }
            if(galeryView.fb_ConnectionFailed.activeSelf) {
                galeryView.fb_ConnectionFailed.SetActive(false);
                return true;
            }
            if(galeryView.fb_ConnectionSuccess.activeSelf) {
                galeryView.fb_ConnectionSuccess.SetActive(false);
                return true;
            }
            if(galeryView.NoCupsPanel.activeSelf) {
                galeryView.NoCupsPanel.SetActive(false);
                return true;
            }
            if(galeryView.BuyPackPanel.activeSelf) {
                galeryView.BuyPackPanel.SetActive(false);
                return true;
            }
            if(galeryView.TurnireOpenedWindow.activeSelf) {
                galeryView.TurnireOpenedWindow.SetActive(false);
                return true;
            }
            if(galeryView.CongratsPanel.activeSelf) {
                galeryView.CongratsPanel.SetActive(false);
                return true;
            }
            if(galeryView.fbNewObj.activeSelf) {
                galeryView.fbNewObj.SetActive(false);
                return true;
            }
            if(galeryView.fbNewObjConnected.activeSelf) {
                galeryView.fbNewObjConnected.SetActive(false);
                return true;
            }

            if(galeryView.ToDoAnimator.gameObject.activeSelf) {
                galeryView.CloseToDoList();
                return true;
            }
        }
        return false;
    }

    bool CheckCarSelect() {
        if(CheckForture()) {
            return true;
        }

        if(CheckShopWindow()) {
            return true;
        }

        var carSelect = GameObject.FindObjectOfType<CarSelectView>();
        if(carSelect != null && carSelect.LockedWindow.Window.activeSelf) {
            carSelect.LockedWindow.Window.SetActive(false);
            return true;
        }
        return false;
    }

    bool CheckShop() {
        if(CheckForture()) {
            return true;
        }

        if(CheckShopWindow()) {
            return true;
        }

        var shop = GameObject.FindObjectOfType<UIShopView>();
        if(shop != null && shop.TutorialGO.activeSelf) {
            // Dismissing the shop tutorial with Escape records p_tutorShop as 1 and saves before
            // hiding it.
            ProgressBase<ProgressManager>.instance.tutorial.p_tutorShop = 1;
            ProgressManager.SaveAll();
            shop.TutorialGO.SetActive(false);
            return true;
        }
        return false;
    }

    bool CheckShopWindow() {
        var shopWindow = GameObject.FindObjectOfType<ShopWindowView>();
        if(shopWindow != null && shopWindow.MainPanel.activeSelf) {
            shopWindow.HideMainPanel();
            return true;
        }
        return false;
    }

    bool CheckForture() {
        var fortune = GameObject.FindObjectOfType<Fortune>();
        if(fortune != null && fortune.gameObject.activeSelf) {
            // Invokes the close button's onClick, so the same listeners run as for a tap.
            fortune.btnClose.onClick.Invoke();
            return true;
        }
        return false;
    }

    void Escape() {
        // A second press while the flag is set quits. The first press only arms the flag and shows
        // the toast.
        if(isEscape) {
            Application.Quit();
        } else {
            StartCoroutine(escapeTrueForSeconds(1.2f));
        }
    }

    System.Collections.IEnumerator escapeTrueForSeconds(float delay) {
        isEscape = true;
        RateUs.ShowToastNotification("Are you sure you want to quit the game?");
        // The time of the current frame counts, so with 1.2 s at 60 fps the window lasts about 72
        // frames, in unscaled time so it still works while paused.
        delay -= Time.unscaledDeltaTime;
        while(delay > 0) {
            yield return null;
            delay -= Time.unscaledDeltaTime;
        }
        isEscape = false;
    }
}
