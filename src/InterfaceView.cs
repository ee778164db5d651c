/*
 * Holds the in-race HUD references and takes them through a race: the start countdown, the mission
 * icon and label, the coin and time readouts, the control layout chosen from saved settings, the
 * pause and result windows, and queued bonus messages. Button handlers forward to the
 * InterfaceModel obtained lazily through the model property. Pause, to-do and result windows are
 * handed to the CanvasWindows singleton. StartCounting must run as a coroutine; when it finishes,
 * it has released the car's brake and switched the game to the Race state.
 */
using System.Collections;
using System.Collections.Generic;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class InterfaceView : MonoBehaviour
{
    private InterfaceModel _model;

    public interfacesLocalizator localize;

    public ReviveControllerForUI ReviveForUi;

    //Mission Progress

    public RaceMissionImages MissionProgressIcon;


    public Text MissionProgressLabel;


    public GameObject InterfacePanel;

    public Text Coin;
    public Text positionLable;
    public Text timeLabel;

    public GameObject StartCountPanel;
    public GameObject[] CountSprite;
    public Text GoSprite;

    public GameObject LeftHandControlls;
    public GameObject RightHandControlls;
    public GameObject ExtraControlls;
    public GameObject TiltControlls;


    public Transform massagesParent;
    public AnimStyle animStyle;

    public enum AnimStyle
    {
        BonusMessageAnim,
        BonusMessageAnim2,
    }

    public GameObject FORNUMBER;

    /// <summary>
    /// Caches InterfaceModel.instance on first read; if that instance is still null, the next read
    /// tries again.
    /// </summary>
    public InterfaceModel model
    {
        get
        {
            if (_model == null)
            {
                _model = InterfaceModel.instance;
            }

            return _model;
        }
    }

    private void Start()
    {
        // Uses the Go123 key, so the Go text shows the localized word, or becomes empty when the
        // key is missing.
        GoSprite.text = localize.GetWord(localize.Go123);
    }

    [System.Serializable]
    public class RaceMissionImages
    {
        public GameObject Coins;
        public GameObject Flips;
        public GameObject Kills;
        public GameObject Place;
        public GameObject Time;
        public GameObject Ram;
        public GameObject Obstacles;
        public GameObject WinRaces;
    }


    /// <summary>
    /// All icons except WinRaces are hidden first so that at most one stays visible. KillBoss
    /// shares the Kills icon, and a mission with no case here leaves every listed icon hidden.
    /// </summary>
    public void SetMissionIcon(SerializableClasses.LevelData.Mission mission)
    {
        MissionProgressIcon.Coins.SetActive(false);
        MissionProgressIcon.Flips.SetActive(false);
        MissionProgressIcon.Obstacles.SetActive(false);
        MissionProgressIcon.Kills.SetActive(false);
        MissionProgressIcon.Place.SetActive(false);
        MissionProgressIcon.Ram.SetActive(false);
        MissionProgressIcon.Time.SetActive(false);

        switch (mission)
        {

            case SerializableClasses.LevelData.Mission.Coins:
                MissionProgressIcon.Coins.SetActive(true);

                break;

            case SerializableClasses.LevelData.Mission.Flips:
                MissionProgressIcon.Flips.SetActive(true);
                break;

            case SerializableClasses.LevelData.Mission.Kills:
            case SerializableClasses.LevelData.Mission.KillBoss:
                MissionProgressIcon.Kills.SetActive(true);
                break;

            case SerializableClasses.LevelData.Mission.Place:
                MissionProgressIcon.Place.SetActive(true);
                break;

            case SerializableClasses.LevelData.Mission.Time:
                MissionProgressIcon.Time.SetActive(true);
                break;

            case SerializableClasses.LevelData.Mission.Ram:
                MissionProgressIcon.Ram.SetActive(true);
                break;

            case SerializableClasses.LevelData.Mission.Obstacles:
                MissionProgressIcon.Obstacles.SetActive(true);
                break;

        }
    }


    public void SetMissionLabelText(string text)
    {
        MissionProgressLabel.text = text;
    }


    public void ShowInterfaceBtns()
    {
        InterfacePanel.SetActive(true);
    }

    public void HideRaceInterface()
    {
        InterfacePanel.SetActive(false);
    }


    public void InitToDoList(bool isCup, bool isStar, string mission, int target)
    {
        CanvasWindows.instance.ShowToDo(isCup, isStar, mission, target);
    }

    public void HideToDoList()
    {
        CanvasWindows.instance.HideWindows();
    }

    public void CheckControlls()
    {
        var tilt = ProgressManager.instance.settings.isTilt;
        var left = ProgressManager.instance.settings.isLeftHanded;
        var extra = ProgressManager.instance.settings.isExtraControlls;

        SetControlls(tilt, left, extra);
    }


    /// <summary>
    /// Exactly one layout is shown, picked in the priority order tilt, left-handed, extra, then
    /// right-handed as the fallback; for example, tilt and left both set shows only the tilt
    /// controls.
    /// </summary>
    private void SetControlls(bool _tilt, bool _left, bool _extra)
    {
        LeftHandControlls.SetActive(false);
        RightHandControlls.SetActive(false);
        TiltControlls.SetActive(false);
        ExtraControlls.SetActive(false);

        if (_tilt)
            TiltControlls.SetActive(true);
        else if (_left)
            LeftHandControlls.SetActive(true);
        else if (_extra)
            ExtraControlls.SetActive(true);
        else
            RightHandControlls.SetActive(true);
    }


    public void Pause()
    {
        InterfacePanel.SetActive(false);
        CanvasWindows.instance.ShowPause();
    }

    public void Resume()
    {
        InterfacePanel.SetActive(true);
        CanvasWindows.instance.HideWindows();
    }

    public void ShowResultView(bool _first, bool _missionWin, int _firstPlaceCoins, int _missionCoins, int _collCoins, int _enemiesCoins, bool death)
    {
        HideRaceInterface();
        CanvasWindows.instance.ShowResutl(_first, _missionWin, _firstPlaceCoins, _missionCoins, _collCoins, _enemiesCoins, death);
    }

    public void AddCoinsForVideo(int countToAdd)
    {
        CanvasWindows.instance.AddCoinsForVideo(countToAdd);

    }

    public void SetCoin(int cost)
    {
        // During a challenge the coin readout is left unchanged.
        if (!ProgressManager.instance.settings.chalengesStart)
            Coin.text = cost + "";
    }

    public void Levels()
    {
        model.OnButtonLevelsClick();
    }

    public void Restart()
    {
        model.OnButtonRestartClick();
    }

    /// <summary>
    /// Counts 3, 2, 1 by showing CountSprite[0], [1] and [2] in turn, so the array needs at least
    /// three entries; each step lasts 0.85 s with its animation and sound. The brake is released as
    /// Go appears, about 2.55 s after the call, and the Race state is set 1.2 s after that.
    /// </summary>
    public IEnumerator StartCounting()
    {
        StartCountPanel.SetActive(true);

        int count = 3;
        while (count > 0)
        {
            for (int i = 0; i < CountSprite.Length; i++)
                CountSprite[i].SetActive(false);

            CountSprite[3 - count].SetActive(true);

            StartCountPanel.GetComponent<Animation>().Play();
            Audio.Play("game_start");

            yield return new WaitForSeconds(0.8f);
            count--;
            yield return new WaitForSeconds(0.05f);
        }

        GoSprite.gameObject.SetActive(true);

        for (int i = 0; i < CountSprite.Length; i++)
            CountSprite[i].SetActive(false);

        Audio.Play("game_start2");

        model.raceManager.carController.EngineModule.Break(false);


        yield return new WaitForSeconds(1.2f);

        GoSprite.gameObject.SetActive(false);

        StartCountPanel.SetActive(false);

        // The camera's speed zoom is set only after the state change, and Camera.main must carry a
        // CarFollow component for this step to succeed.
        GameManager.instance.OnStateChange(GameManager.gameState.Race);

        CarFollow cf = Camera.main.gameObject.GetComponent<CarFollow>();

        cf.zoom.ZoomOnSpeed = 14;
    }

    public void OnBtnLeftClick()
    {
        model.OnClickButtonCommonLeft();
    }

    public void OnBtnRightClick()
    {
        model.OnClickButtonCommonRight();
    }

    /// <summary>
    /// When the pool returns no label, the message is dropped. Otherwise the label is reparented
    /// under massagesParent at its local origin before the delayed show.
    /// </summary>
    public void SetBonusMessage(string bonusText, AnimStyle style)
    {
        LabelPool.LabelObject labelObject = LabelPool.GetLabelObject();

        if (labelObject == null)
            return;

        labelObject.label.text = bonusText;
        labelObject.label.gameObject.transform.SetParent(massagesParent);
        labelObject.label.gameObject.transform.localPosition = Vector3.zero;
        StartCoroutine(waitAndShowLabel(labelObject));

    }


    IEnumerator waitAndShowLabel(LabelPool.LabelObject labelObject)
    {

        // GetComponentInChildren also checks massagesParent itself, and the loop then counts the
        // active direct children of the transform it returns.
        RectTransform rectTransform = massagesParent.GetComponentInChildren<RectTransform>();
        int activeLabels = 0;
        foreach (RectTransform rect in rectTransform)
        {
            {
                if (rect.gameObject.activeSelf)
                    activeLabels++;
            }
        }

        // A visible message delays this one by 1 s so that labels do not appear at the same
        // moment. The count is taken only once, so two messages queued together both wait the same
        // second.
        if (activeLabels > 0)
            yield return new WaitForSeconds(1f);

        labelObject.transform.gameObject.SetActive(true);
        Audio.PlayAsync("game_shutter");
        labelObject.animation.Play();
        // The label is hidden after 1.1 s, counted with Time.deltaTime, so the countdown stalls
        // while the time scale is zero.
        StartCoroutine(WaitLabel(1.1f, labelObject.label.gameObject));
    }

    IEnumerator WaitLabel(float time, GameObject go)
    {
        while (time > 0)
        {
            time -= Time.deltaTime;
            yield return null;
        }
        go.SetActive(false);

    }

    List<Transform> find_child(Transform parent)
    {
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < parent.childCount; i++)
        {

            list.Add(parent.GetChild(i));
        }
        return list;

    }

    /// <summary>
    /// Searches only the direct children of this object and returns the first whose name matches
    /// exactly (a case-sensitive ordinal comparison), or null; every compared name is logged.
    /// </summary>
    public Transform GetChildFromInrerface(string name)
    {
        List<Transform> list = find_child(this.transform);
        foreach (Transform child in list)
        {
            Debug.Log("******* " + child.name + "__" + name);
            if (string.Equals(child.name, name))
            {
                return child;
            }
        }
        return null;
    }

    void Update()
    {
        // On each frame of a Time mission, shows the remaining seconds truncated toward zero; a
        // total of 60 and an elapsed 12.7 give 47.3, shown as 47.
        if (RaceManager.instance.levelData.mission == SerializableClasses.LevelData.Mission.Time)
        {
            timeLabel.text = ((int)(RaceManager.instance.totalTime-RaceManager.instance.timeElapsed)).ToString();
        }
    }
}
