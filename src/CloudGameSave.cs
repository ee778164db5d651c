/*
 * Shows a cloud-progress prompt that offers to replace the local save with the cloud copy.
 * ShowWithText spawns a persistent window prefab and records the level and coin values on the
 * scene instance. A coroutine then waits until the game state is Levels, fills in the window's own
 * CloudGameSave component and starts its setup. The setup marks the cloud save as checked, wires
 * the yes and no buttons and reveals the panel.
 */
using UnityEngine;
using System.Collections;
using SmartLocalization;
using System.Collections.Generic;

public class CloudGameSave : MonoBehaviour {

    public GameObject goPanel1;
    public UnityEngine.UI.Text txtLevel;
    public UnityEngine.UI.Text txtCoins;
    public UnityEngine.UI.Button yes;
    public UnityEngine.UI.Button no;

    GameObject window;
    int windowLevel, windowCoins;

    protected string levelNum = string.Empty;

    public static CloudGameSave instance {
        get {
            if (_game == null) {
                _game = GameObject.FindObjectOfType<CloudGameSave>();
            }
            return _game;
        }

        private set {
            _game = value;
        }
    }

    static CloudGameSave _game = null;

    public static void ShowWithText(int level, int coins) {
        GameObject window = Instantiate(Resources.Load("CanvasCloudProgress")) as GameObject;
        DontDestroyOnLoad(window);
        instance.window = window;
        instance.windowLevel = level;
        instance.windowCoins = coins;
        instance.StartCoroutine(instance.ILoadCloudSave());
    }

    /// <summary>
    /// The wait is polled once per frame. The values are then written to the component on the
    /// spawned window, not to this instance, so the window's own fields and buttons are the ones
    /// used.
    /// </summary>
    IEnumerator ILoadCloudSave() {
        while (GameManager.instance.currentState != GameManager.gameState.Levels) {
            yield return null;
        }

        CloudGameSave cs = window.GetComponent<CloudGameSave>();
        cs.levelNum = windowLevel.ToString();
        cs.txtLevel.text = windowLevel.ToString();
        cs.txtCoins.text = windowCoins.ToString();
        cs.StartCoroutine(cs.Starts());
    }

    private IEnumerator Starts() {
        ProgressBase<ProgressManager>.instance.game.gameCenterCheckedCloudSave = true;
        yes.onClick.AddListener(OnConfirmYesClick);
        no.onClick.AddListener(OnConfirmNoClick);

        yield return null;
        goPanel1.SetActive(true);
    }

    public void OnNoClick() {
        ProgressBase<ProgressManager>.instance.game.gameCenterCheckedCloudSave = true;
        CloseWindow();
    }

    public void CloseWindow() {
        Destroy(gameObject);
    }

    /// <summary>
    /// The cloud save replaces the local one before the checked flag is set and the window is
    /// destroyed.
    /// </summary>
    private void OnConfirmYesClick() {
        GameCenterWrapper.ReplaceLocalSaveFromCloud();
        ProgressBase<ProgressManager>.instance.game.gameCenterCheckedCloudSave = true;
        CloseWindow();
    }

    private void OnConfirmNoClick() {
        CloseWindow();
    }
}
