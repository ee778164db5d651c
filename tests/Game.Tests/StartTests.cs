/*
 * Drives start-up and shell code through TestHost and EngineHost: each fact resets the world with
 * Fresh, builds the scene or component it checks, advances frames or seconds, and reads back scene
 * loads, state, audio and progress. The list Fresh returns holds the names of scenes loaded since,
 * in order, and most facts compare against it. Restart begins a new run whose ProgressManager is a
 * new instance built from the last save. Most facts end by asserting EngineHost.Exceptions is
 * empty, so an engine error fails the fact even when every other assert passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestHost;

// Boot, title, comic, scene changes, game states, back key, progress, menu, audio,
// localization, configs, notifications and the cloud-save popup.
public class StartTests
{
    /// <summary>
    /// True when any live AudioSource is playing a clip of that name; sources without a clip are
    /// skipped before the name is read.
    /// </summary>
    static bool Playing(string clip) =>
        UnityEngine.Object.FindObjectsOfType<AudioSource>().Any(s => s.isPlaying && s.clip != null && s.clip.name == clip);

    /// <summary>
    /// Holds the key down for one frame and then releases it for one frame, so each call is seen as
    /// one separate press by scripts that read the key every frame.
    /// </summary>
    static void Press(KeyCode key)
    {
        Input.SetKey(key, true);
        EngineHost.Frame();
        Input.SetKey(key, false);
        EngineHost.Frame();
    }

    // The title of the "MainPreloader" scene and the "Preloader" scene's script, as the start builds them.
    static MainPreloaderScript BuildTitle() => Program.BuildScene("MainPreloader").GetComponentInChildren<MainPreloaderScript>();

    static Preloader BuildPreloader() => Program.BuildScene("Preloader").GetComponentInChildren<Preloader>();

    [Fact]
    public void TitleSetsAudioPlaysMusicAndTapLoadsComixOrLocations()
    {
        var scenes = Fresh();
        // Sound is switched off in the settings before the title is built, so its first frame must
        // copy that to Audio.soundEnabled while music stays on.
        ProgressManager.instance.settings.isSound = false;
        var title = BuildTitle();
        EngineHost.Frame();
        Assert.Equal(GameManager.gameState.MainPreloader, GameManager.instance.currentState);
        Assert.False(Audio.soundEnabled);
        Assert.True(Audio.musicEnabled);
        Assert.True(Playing("preloader_tap_to_continue"));

        // LoginFB must not change scene; five frames with an empty list show it.
        title.LoginFB();
        EngineHost.Frames(5);
        Assert.Empty(scenes);

        // With the tutorial untouched the tap leads to the comic. Ten frames in, the animator is
        // off and the image alpha is between 0.05 and 0.2, a fade under way, and the load comes
        // later, so RunUntil waits for it.
        title.LoadLocations();
        EngineHost.Frames(10);
        Assert.False(title.image.transform.parent.GetComponent<Animator>().enabled);
        Assert.InRange(title.image.color.a, 0.05f, 0.2f);
        RunUntil(() => scenes.Count > 0);
        Assert.Equal(new[] { "Comix" }, scenes);

        // Once the tutorial race is done the tap goes to the location map through the preloader.
        ProgressManager.instance.tutorial.p_tutorRace = 1;
        // Sound is back on, so the car_gas effect started on the way to Locations can be checked,
        // and the title music must be stopped by then.
        ProgressManager.instance.settings.isSound = true;
        scenes.Clear();
        title = BuildTitle();
        EngineHost.Frame();
        title.LoadLocations();
        RunUntil(() => scenes.Contains("Locations"));
        Assert.Equal(new[] { "Preloader", "Locations" }, scenes);
        Assert.False(Audio.isBackgroundMusicPlaying);
        Assert.True(Audio.IsSoundPlaying("car_gas"));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void BootPadsPacksMigratesTheSaveAndStartsTheServices()
    {
        // Fresh save.
        Fresh();
        // Logged returns what was logged while the boot ran; the notification scheduled first must
        // be gone afterwards, so the boot clears pending ones.
        string log = Logged(() =>
        {
            NotificationsWrapper.ScheduleLocalNotification(5, "t", "m", 60);
            Build<PostProcessLoader>("PostProcessLoader");
            EngineHost.RunSeconds(2f);
        });
        var p = ProgressManager.instance;
        // A fresh save already has seven packs, with pack 6's first level closed.
        Assert.Equal(7, p.levels._pack.Length);
        Assert.False(p.levels.Pack(6).Level(1).isOpen);
        Assert.Empty(LocalNotification.scheduled);
        Assert.Equal(60, Application.targetFrameRate);
        // Fresh energy starts at fuelMax, and a single retention day for today is logged as
        // retention 1.
        Assert.Equal(PriceConfig.instance.energy.fuelMax, p.game.energy);
        Assert.True(p.levels.retention.Single().isToday);
        Assert.Contains("Analytics: session start", log);
        Assert.Contains("Analytics: retention 1", log);
        Assert.False(p.game.LoginToGP);
        Assert.NotNull(GameManager.instance.GetComponent<EscQuitGame>());
        // The init flag is read by name to show GameManager finished its setup.
        Assert.True(Get<bool>(GameManager.instance, "isInited"));
        Assert.Empty(EngineHost.Exceptions);

        // An older save: six packs, level 9 of pack 5 complete, first played yesterday, some fuel spent.
        var old = new ProgressManager.PackInfo[6];
        old[5] = new ProgressManager.PackInfo();
        old[5]._level[9] = new ProgressManager.LevelInfo { isComplete = true };
        p.levels._pack = old;
        // Moving the only retention day back one day makes this boot a second day: two entries,
        // logged as retention 2.
        p.levels.retention[0].day = DateTime.Now.AddDays(-1).ToString(ProgressManager.Retention.dateFormat);
        // All fuel spent one and a half restore periods ago: the boot gives back one unit.
        p.game.energy = 0;
        // Worked: with restore period R, energy 0 and lastAddedDate 1.5R ago, the boot adds one
        // whole unit (0 to 1) and the half period left over means the timer must read between 0.4R
        // and 0.6R.
        p.game.lastAddedDate = Ago(1.5 * PriceConfig.instance.energy.fuelRestoreSeconds);
        ProgressManager.SaveAll();

        // The in-memory progress is dropped so the next boot reads only what SaveAll wrote.
        Restart();
        log = Logged(() =>
        {
            Build<PostProcessLoader>("PostProcessLoader");
            EngineHost.RunSeconds(2f);
        });
        p = ProgressManager.instance;
        Assert.Equal(7, p.levels._pack.Length);
        Assert.True(p.levels.Pack(6).Level(1).isOpen);
        Assert.Equal(2, p.levels.retention.Length);
        Assert.Contains("Analytics: retention 2", log);
        Assert.Equal(1, p.game.energy);
        Assert.InRange(GameEnergyLogic.instance.GetTotalTime(), 0.4 * PriceConfig.instance.energy.fuelRestoreSeconds, 0.6 * PriceConfig.instance.energy.fuelRestoreSeconds);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ComicShowsFrameAfterFrameThenLoadsTheFirstRace()
    {
        var scenes = Fresh();
        // Pack 3 level 4 is set first to show the comic replaces it with pack 1 level 1.
        ProgressManager.instance.levels.active_pack = 3;
        ProgressManager.instance.levels.active_level = 4;
        var comix = Program.BuildScene("Comix").GetComponentInChildren<ComixView>();
        EngineHost.Frame();
        Assert.True(Playing("music_interface"));
        // Only the first frame shows at the start; each Next shows the next frame and sets Hide on
        // the one before, so after two clicks all three are active and frame 2 is hiding.
        Assert.Equal(new[] { true, false, false }, comix.images.Select(f => f.activeSelf));

        comix.OnBtnNextClick();
        comix.OnBtnNextClick();
        Assert.Equal(new[] { true, true, true }, comix.images.Select(f => f.activeSelf));
        Assert.True(comix.images[1].GetComponent<Animator>().GetBool("Hide"));
        Assert.False(comix.images[2].GetComponent<Animator>().GetBool("Hide"));

        // A click past the last frame loads the race, but not at once: five frames pass with no
        // scene, then Preloader and 1_1 come in that order.
        comix.OnBtnNextClick();
        EngineHost.Frames(5);
        Assert.Empty(scenes);
        RunUntil(() => scenes.Contains("1_1"));
        Assert.Equal(new[] { "Preloader", "1_1" }, scenes);
        Assert.Equal(1, ProgressManager.instance.levels.active_pack);
        Assert.Equal(1, ProgressManager.instance.levels.active_level);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void SceneChangesGoThroughThePreloaderWithPackTitleAndLevelNumber()
    {
        var scenes = Fresh();
        Preloader shown = null;
        // SceneLoading fires with each scene name, so the Preloader component is built as its
        // scene loads and kept here for inspection.
        EngineHost.SceneLoading += name => { if (name == "Preloader") shown = BuildPreloader(); };
        ProgressManager.instance.levels.active_pack = 2;
        ProgressManager.instance.levels.active_level = 3;
        var gm = GameManager.instance;
        EngineHost.Frame();
        // Time is frozen first to show that the preloader load sets timeScale back to 1.
        Time.timeScale = 0f;

        // With true the load goes through the preloader: nextScene holds the target while only
        // Preloader has loaded.
        gm.LoadLevel("2_3", true);
        Assert.Equal("2_3", gm.nextScene);
        Assert.Equal(new[] { "Preloader" }, scenes);
        EngineHost.Frames(2);
        Assert.Equal(1f, Time.timeScale);
        // Pack 2 shows its own title text and car sprite 1. The label reads Level 12 for pack 2
        // level 3, a count running across packs that fits nine levels per earlier pack: (2 − 1) ×
        // 9 + 3 = 12.
        Assert.True(shown.pompeiText.activeSelf);
        Assert.False(shown.egyptText.activeSelf);
        Assert.True(shown.carsSprites[1].activeSelf);
        Assert.True(shown.levelLabel.gameObject.activeSelf);
        Assert.Equal("Level 12", shown.levelLabel.text);
        RunUntil(() => scenes.Count == 2);
        Assert.Equal("2_3", Application.loadedLevelName);

        // With false the scene loads directly and at once: one more entry and no preloader.
        gm.LoadLevel("Levels", false);
        Assert.Equal("Levels", Application.loadedLevelName);
        Assert.Equal(3, scenes.Count);

        // Changing preloaderSceneName swaps the scene used in between, and the one-argument
        // LoadLevel goes through it too.
        gm.preloaderSceneName = "Loading";
        gm.LoadLevel("CarSelect");
        RunUntil(() => scenes.Count == 5);
        Assert.Equal(new[] { "Loading", "CarSelect" }, scenes.Skip(3));

        gm.TogglePause(true);
        Assert.Equal(0f, Time.timeScale);
        gm.TogglePause(false);
        Assert.Equal(1f, Time.timeScale);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void GameStatesDriveMusicEffectsPauseAndSaveProgress()
    {
        Fresh();
        var gm = GameManager.instance;
        EngineHost.Frame();
        gm.OnStateChange(GameManager.gameState.Menu);
        Assert.True(Playing("music_interface"));
        gm.OnStateChange(GameManager.gameState.ToDoList);
        Assert.False(Audio.isBackgroundMusicPlaying);

        // Race music is playing after a second; Pause freezes time and pauses both the music and
        // the car_gas effect.
        gm.OnStateChange(GameManager.gameState.Race);
        Audio.Play("car_gas");
        EngineHost.RunSeconds(1f);
        Assert.True(Playing("music_gameplay"));
        gm.OnStateChange(GameManager.gameState.Pause);
        Assert.Equal(0f, Time.timeScale);
        Assert.False(Audio.isBackgroundMusicPlaying);
        Assert.False(Audio.IsSoundPlaying("car_gas"));
        EngineHost.RunSeconds(1f);

        // Back from the pause the same track and effects go on where they stopped.
        gm.OnStateChange(GameManager.gameState.Race);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Audio.IsSoundPlaying("car_gas"));
        // The track resumes rather than restarting: its time is near one second, the second played
        // before the pause, since the second spent paused did not move it.
        var music = UnityEngine.Object.FindObjectsOfType<AudioSource>().Single(s => s.isPlaying && s.clip.name == "music_gameplay");
        Assert.InRange(music.time, 0.9f, 1.1f);

        // Back to the screen before the pause: the race again, its sounds going on.
        gm.OnStateChange(GameManager.gameState.Pause);
        // PrevState goes back to the state before the last change, here Race from Pause, with time
        // running and effects going on.
        gm.OnStateChange(GameManager.gameState.PrevState);
        Assert.Equal(GameManager.gameState.Race, gm.currentState);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Audio.IsSoundPlaying("car_gas"));

        // Finish stops music and effects and plays its intro, and previousState still holds Race.
        gm.OnStateChange(GameManager.gameState.Finish);
        Assert.False(Audio.isBackgroundMusicPlaying);
        Assert.False(Audio.IsSoundPlaying("car_gas"));
        Assert.True(Audio.IsSoundPlaying("game_finish_intro"));
        Assert.Equal(GameManager.gameState.Race, gm.previousState);

        // StartCounting also sets a frozen timeScale back to 1.
        Time.timeScale = 0f;
        gm.OnStateChange(GameManager.gameState.StartCounting);
        Assert.Equal(1f, Time.timeScale);

        // Every change saves: a second run reads the coins set just before it.
        ProgressManager.instance.game.currency = 321;
        // CarSelect is just some state change; nothing else saves before Restart, so the 321 coins
        // read back prove OnStateChange saved.
        gm.OnStateChange(GameManager.gameState.CarSelect);
        Restart();
        Assert.Equal(321, ProgressManager.instance.game.currency);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void BackKeyClosesTheTopWindowGoesBackAndQuitsOnTheSecondPressInTheMenu()
    {
        var scenes = Fresh();
        var gm = GameManager.instance;
        EngineHost.Frame();

        gm.OnStateChange(GameManager.gameState.Levels);
        // With a settings window open in Levels, the first Escape only closes it; the second
        // leaves Levels for Locations through the preloader.
        var settings = Build<SettingsInspector>("Settings", s => s.SettingsView = Go("SettingsView", s.transform));
        Press(KeyCode.Escape);
        Assert.False(settings.SettingsView.activeSelf);
        Assert.Empty(scenes);
        Press(KeyCode.Escape);
        RunUntil(() => scenes.Contains("Locations"));
        Assert.Equal(new[] { "Preloader", "Locations" }, scenes);

        gm.OnStateChange(GameManager.gameState.Menu);
        // In Menu one press never quits. After 1.3 s the next press starts the count over, and a
        // third press 0.5 s later quits, so the window for a double press lies between 0.5 and 1.3
        // seconds.
        Press(KeyCode.Escape);
        Assert.False(EngineHost.QuitRequested);
        EngineHost.RunSeconds(1.3f);
        Press(KeyCode.Escape);
        Assert.False(EngineHost.QuitRequested);
        EngineHost.RunSeconds(0.5f);
        Press(KeyCode.Escape);
        Assert.True(EngineHost.QuitRequested);

        // In Pause, Escape loads no scene.
        gm.OnStateChange(GameManager.gameState.Pause);
        scenes.Clear();
        Press(KeyCode.Escape);
        Assert.Empty(scenes);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ProgressIsSavedLoadedOnTheNextRunClearedAndReset()
    {
        Fresh();
        var p = ProgressManager.instance;
        // Completing level 9 of pack 1, then opening and stepping on, must open level 10 and pack
        // 2 and make pack 2 level 1 active, as the asserts after the restart show.
        p.levels.active_level = 9;
        p.levels.Pack(1).Level(9).isComplete = true;
        p.OpenNextLevel();
        p.SetNextLevelAsCurrent();
        // Saved with every scene load; what changes after the last save is lost with the run.
        p.game.currency = 500;
        p.cars[2].engineActLev = 3;
        p.settings.isMusic = false;
        // Loading Levels is what saves; the 900 set after it is never written, so the next run
        // reads 500.
        Application.LoadLevel("Levels");
        p.game.currency = 900;

        Restart();
        Assert.NotSame(p, ProgressManager.instance);
        p = ProgressManager.instance;
        Assert.Equal(500, p.game.currency);
        // All five cars come back, with car 2's engine upgrade and the music switch.
        Assert.Equal(5, p.cars.Length);
        Assert.Equal(3, p.cars[2].engineActLev);
        Assert.False(p.settings.isMusic);
        Assert.True(p.levels.Pack(1).Level(10).isOpen);
        Assert.True(p.levels.Pack(2).isOpen);
        Assert.True(p.levels.Pack(2).Level(1).isOpen);
        Assert.Equal(2, p.levels.active_pack);
        Assert.Equal(1, p.levels.active_level);

        // ClearAllFields sets progress back to defaults in memory: zero coins and upgrades, music
        // on, pack 2 closed.
        p.ClearAllFields();
        Assert.Equal(0, p.game.currency);
        Assert.Equal(0, p.cars[2].engineActLev);
        Assert.True(p.settings.isMusic);
        Assert.False(p.levels.Pack(2).isOpen);

        p.game.currency = 7;
        ProgressManager.SaveAll();
        // Reset zeroes the coins, and the restart shows the reset also replaced the 7 just saved,
        // with the active pack back at 1.
        p.Reset();
        Assert.Equal(0, p.game.currency);
        Restart();
        Assert.Equal(0, ProgressManager.instance.game.currency);
        Assert.Equal(1, ProgressManager.instance.levels.active_pack);
    }

    [Fact]
    public void LevelProgressionRules()
    {
        Fresh();
        var p = ProgressManager.instance;
        var levels = p.levels;

        // Level 9 of pack 4 opens pack 6 (pack 5 is the tournament); level 12 opens nothing more.
        levels.active_pack = 4;
        // OpenNextLevel works from the active level: from 9 it opens 10 in the same pack and the
        // first level of the next regular pack.
        levels.active_level = 9;
        p.OpenNextLevel();
        Assert.True(levels.Pack(4).Level(10).isOpen);
        Assert.False(levels.Pack(5).isOpen);
        Assert.True(levels.Pack(6).isOpen && levels.Pack(6).Level(1).isOpen);
        // From level 12 there is no level 13 to open.
        levels.active_level = 12;
        p.OpenNextLevel();
        Assert.False(levels.Pack(4).Level(13).isOpen);

        // A level not yet complete is not left; a complete one moves on within the pack.
        levels.active_pack = 3;
        levels.active_level = 4;
        // SetNextLevelAsCurrent keeps the level until it is complete, then moves to the next one
        // in the same pack.
        p.SetNextLevelAsCurrent();
        Assert.Equal(4, levels.active_level);
        levels.Pack(3).Level(4).isComplete = true;
        p.SetNextLevelAsCurrent();
        Assert.Equal(3, levels.active_pack);
        Assert.Equal(5, levels.active_level);

        // The last available level: the first closed one's predecessor, 9 when all are open.
        for (int l = 1; l <= 3; l++) levels.Pack(2).Level(l).isOpen = true;
        // Pack 2 has levels 1 to 3 open and 4 closed, so the answer is 3.
        Assert.Equal(3, levels.GetLastAvailableLevelInPack(2));
        levels.Pack(2).isOpen = true;
        levels.Pack(3).isOpen = true;
        // With packs 2 and 3 open the pick is pack 3 level 1; pack and level come back through the
        // two out bytes.
        byte pack, level;
        levels.SetActiveLastAvailable(out pack, out level);
        Assert.Equal((3, 1), ((int)pack, (int)level));

        // OpenAllLevels opens every shown pack up to level 12 and marks the unlock-all purchase,
        // yet pack 1 still reports 9 and the pick is pack 4 level 9, so packs 5 and 6 are passed
        // over.
        p.OpenAllLevels();
        Assert.Equal(9, levels.GetLastAvailableLevelInPack(1));
        levels.SetActiveLastAvailable(out pack, out level);
        Assert.Equal((4, 9), ((int)pack, (int)level));
        Assert.True(levels.Pack(5).Level(12).isOpen && levels.Pack(6).Level(12).isOpen);
        Assert.True(p.review.purchasedUnlockAllLevels);
    }

    [Fact]
    public void MenuOpensTheDailyBonusWhenDueAndItsButtonsLoadLevelsAndCarSelect()
    {
        var scenes = Fresh();
        // The daily-bonus canvas is registered as a prefab between the MakingTemplates switches,
        // so the menu can clone it and Find sees the (Clone) name.
        EngineHost.MakingTemplates = true;
        EngineHost.RegisterPrefab("CanvasDailyBonus", new GameObject("CanvasDailyBonus"));
        EngineHost.MakingTemplates = false;
        var menu = Build<MenuModel>("Menu");
        // With no bonus collected the menu is in the Menu state at once, while the canvas is still
        // absent at 0.4 s and present by 0.6 s.
        EngineHost.RunSeconds(0.4f);
        Assert.Equal(GameManager.gameState.Menu, GameManager.instance.currentState);
        Assert.Null(GameObject.Find("CanvasDailyBonus(Clone)"));
        EngineHost.RunSeconds(0.2f);
        Assert.NotNull(GameObject.Find("CanvasDailyBonus(Clone)"));

        menu.OnButtonPlayClick();
        RunUntil(() => scenes.Count == 2);
        Assert.Equal(new[] { "Preloader", "Levels" }, scenes);

        // A bonus collected now is not due, so a full second passes with no canvas.
        DailyBonus.lastCollectedDB = DateTime.Now;
        menu = Build<MenuModel>("Menu");
        EngineHost.RunSeconds(1f);
        Assert.Null(GameObject.Find("CanvasDailyBonus(Clone)"));
        // Shop leads to CarSelect through the preloader, two more scene loads.
        menu.OnButtonShopClick();
        RunUntil(() => scenes.Count == 4);
        Assert.Equal("CarSelect", scenes.Last());
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void AudioPlaysPausesResumesAndStopsEffectsAndMusicByName()
    {
        Fresh();
        // Play returns an id that Stop accepts; Stop also takes a clip name, and with no argument
        // it stopped car_gas.
        string id = Audio.Play("bns_money");
        Audio.PlayAsync("crash_box");
        Assert.True(Audio.IsSoundPlaying("bns_money") && Audio.IsSoundPlaying("crash_box"));
        Audio.PlayBackgroundMusic("music_interface");
        Assert.True(Audio.isBackgroundMusicPlaying);

        // Effects and music are paused and resumed by separate calls, so both pairs are needed.
        Audio.Pause();
        Audio.PauseBackgroundMusic();
        Assert.False(Audio.IsSoundPlaying("bns_money") || Audio.isBackgroundMusicPlaying);
        Audio.Resume();
        Audio.ResumeBackgroundMusic();
        Assert.True(Audio.IsSoundPlaying("bns_money") && Audio.isBackgroundMusicPlaying);

        Audio.Stop(id);
        Assert.False(Audio.IsSoundPlaying("bns_money"));
        Assert.True(Audio.IsSoundPlaying("crash_box"));
        Audio.Stop("crash_box");
        Assert.False(Audio.IsSoundPlaying("crash_box"));
        Audio.Play("car_gas");
        Audio.Stop();
        Assert.False(Audio.IsSoundPlaying("car_gas"));
        Audio.StopBackgroundMusic();
        Assert.False(Audio.isBackgroundMusicPlaying);

        // Switched off, nothing plays and what played stops.
        Audio.Play("car_gas");
        Audio.PlayBackgroundMusic("music_gameplay");
        // Turning the switches off stops what plays, and Play then returns null.
        Audio.soundEnabled = false;
        Audio.musicEnabled = false;
        Assert.False(Audio.IsSoundPlaying("car_gas") || Audio.isBackgroundMusicPlaying);
        Assert.Null(Audio.Play("car_gas"));
        Audio.PlayBackgroundMusic("music_interface");
        Assert.False(Audio.IsSoundPlaying("car_gas") || Audio.isBackgroundMusicPlaying);
        // The switches are static, so they are turned back on before the fact ends.
        Audio.soundEnabled = Audio.musicEnabled = true;
    }

    [Fact]
    public void LanguageSwitchRefreshesWordsAndLabels()
    {
        Fresh();
        var mtc = LocalizationManagerMTC.instance;
        // Start from English without saving; the finally puts English back even when an assert
        // fails, because the language lives on the shared instance.
        mtc.ChangeLanguage("en", false);
        try
        {
            // Victory holds a key; texts registered in textsToLocalize are replaced with that
            // key's word on the first frame.
            var words = Build<interfacesLocalizator>("Localizator", l =>
            {
                l.Victory = "Victory";
                l.textsToLocalize.Add(Go("Caption", l.transform).AddComponent<Text>());
                l.textsToLocalize[0].text = "Victory";
            });
            var refs = Build<LocalizationObjectReferences>("Labels", r =>
            {
                r.lables.Add(Go("Free", r.transform).AddComponent<Text>());
                r.lables[0].text = "FREE";
            });
            var settings = Build<SettingsInspector>("Settings", s => s.SettingsView = Go("SettingsView", s.transform));
            // Clicking the button whose sprite is named ru switches to Russian, stores ru under
            // the language pref and refreshes words and labels.
            var button = Build<SetLanguageButton>("ru", b => b.GetComponent<Image>().sprite = new Sprite { name = "ru" });
            EngineHost.Frame();
            Assert.Equal("en", mtc.currentlyLanguageCode);
            Assert.Equal("Victory!", words.textsToLocalize[0].text);
            Assert.Equal("Victory!", words.GetWord(words.Victory));

            button.OnPointerClick(null);
            Assert.Equal("ru", mtc.currentlyLanguageCode);
            Assert.Equal("ru", PlayerPrefs.GetString("language"));
            Assert.Equal("Победа!", words.GetWord(words.Victory));
            Assert.Equal("БЕСПЛАТНО", refs.lables[0].text);
            Assert.Equal("СМОТРЕТЬ ВИДЕО", LanguageManager.Instance.GetTextValue("WATCH VIDEO"));

            // From ru the next language in the two-entry list is en, and the labels follow.
            mtc.SaveNextAvailableLanguage(true);
            Assert.Equal("en", mtc.currentlyLanguageCode);
            Assert.Equal("FREE", refs.lables[0].text);

            // The settings back button hides its view.
            settings.OnBackBtnClick();
            Assert.False(settings.SettingsView.activeSelf);
            Assert.Empty(EngineHost.Exceptions);
        }
        finally { mtc.ChangeLanguage("en", false); }
    }

    [Fact]
    public void LanguageFileHoldsEveryWordTheGameAsksForInEveryLanguage()
    {
        Fresh();
        var mtc = LocalizationManagerMTC.instance;
        // The keys are the names of every public string field of interfacesLocalizator, plus six
        // literal keys.
        var keys = typeof(interfacesLocalizator).GetFields().Where(f => f.FieldType == typeof(string)).Select(f => f.Name)
            .Concat(new[] { "FREE", "WATCH VIDEO", "NECROPOLIS", "MONTHLY CHALLENGE", "WEEKLY CHALLENGE", "DAILY CHALLENGE" }).ToList();
        try
        {
            // Exactly en and ru, in that order.
            Assert.Equal(new[] { "en", "ru" }, mtc.languages);
            foreach (var code in mtc.languages)
            {
                mtc.ChangeLanguage(code, false);
                foreach (var key in keys)
                {
                    // Each key needs a non-empty value in each language, and LanguageManager must
                    // give the same text as the database.
                    Assert.False(string.IsNullOrEmpty(mtc.currentlyLanguageDatabase.GetValueOrDefault(key)), code + " " + key);
                    Assert.Equal(mtc.currentlyLanguageDatabase[key], LanguageManager.Instance.GetTextValue(key));
                }
            }
        }
        finally { mtc.ChangeLanguage("en", false); }
    }

    [Fact]
    public void ConfigsHoldWorkingValuesForEveryPackLevelAndCar()
    {
        Fresh();
        // Config.Load caches: the same name gives the same object.
        var game = Config.Load<SerializableClasses.GameData>("LevelData");
        Assert.Same(game, Config.Load<SerializableClasses.GameData>("LevelData"));
        Assert.Equal(6, game.packs.Length);
        for (int p = 0; p < 6; p++)
        {
            Assert.Equal(12, game.packs[p].levels.Length);
            for (int l = 0; l < 12; l++)
            {
                var level = game.packs[p].levels[l];
                Assert.InRange(level.baseLevel, 1, 12);
                Assert.True(level.target > 0 && level.reward > 0);
                // Each comma-separated enemy entry must start with a number from 1 to 3 before its
                // first underscore.
                foreach (var enemy in level.enemies.Split(','))
                    Assert.InRange(int.Parse(enemy.Split('_')[0]), 1, 3);
            }
        }
        // The ninth level of the first pack is a boss mission.
        Assert.Equal(SerializableClasses.LevelData.Mission.KillBoss, game.packs[0].levels[8].mission);

        for (int car = 0; car < 5; car++)
        {
            var prices = Config.Load<SerializableClasses.ShopData>("ShopPricesCar" + car);
            var start = Config.Load<SerializableClasses.CarsValues.StartData>("CarStartValue_" + car);
            var levels = Config.Load<SerializableClasses.CarData>("CarSettings" + car);
            Assert.False(string.IsNullOrEmpty(prices.CarName));
            Assert.True(start._health.BaseValue > 0 && start._engine.MaxSpeed > 0 && start._rockets._Rocket.dmg > 0);
            // Upgrade level n (1..) reads CarSettings[n - 1]; the shop sells levels up to its price count - 1.
            foreach (var (bought, values) in new[] { (prices.Engine, levels.Engine.Length), (prices.Armor, levels.Health.Length),
                (prices.Nitro, levels.Turbo.Length), (prices.Wheels, levels.Wheels.Length), (prices.Absorbers, levels.Suspansion.Length),
                (prices.Weapons, levels.Rockets.Length), (prices.Ram1, levels.Ram.Length + 1) })
                Assert.True(bought.Length - 1 <= values && bought.Length > 1, "car " + car);
        }
    }

    public class SavedRecord { public int coins; }
    public class RecordHolder { public SavedRecord record = new SavedRecord(); }

    [Fact]
    public void SaverAndLoaderPutsBackTheFieldItSaved()
    {
        var holder = new RecordHolder();
        holder.record.coins = 70;
        // Save writes holder's SavedRecord field to text; Load must fill the nulled field from
        // that text, so it comes back with 70 coins.
        string text = SaverAndLoader.Save(typeof(SavedRecord), holder);
        holder.record = null;
        SaverAndLoader.Load(typeof(SavedRecord), holder, text);
        Assert.Equal(70, holder.record.coins);
    }

    [Fact]
    public void NotificationsAreScheduledAndClearedAndTheCloudPopupAsksOnTheLevelMap()
    {
        Fresh();
        // Scheduling returns the id. Scheduling id 3 again replaces the first entry and moves it
        // to the end with the new delay and message.
        Assert.Equal(3, NotificationsWrapper.ScheduleLocalNotification(3, "Fuel", "Your tank is full", 600));
        NotificationsWrapper.ScheduleLocalNotification(4, "Bonus", "Daily bonus", 60);
        NotificationsWrapper.ScheduleLocalNotification(3, "Fuel", "Tank full", 300);
        Assert.Equal(new[] { (4, 60.0, "Daily bonus"), (3, 300.0, "Tank full") },
            LocalNotification.scheduled.Select(n => (n.id, n.delay.TotalSeconds, n.message)));
        NotificationsWrapper.Clear(4);
        Assert.Single(LocalNotification.scheduled);
        // Resuming the app (pause false) clears every scheduled notification.
        GameManager.instance.SendMessageUpwards("OnApplicationPause", false);
        Assert.Empty(LocalNotification.scheduled);

        // The popup template is built while MakingTemplates is on, with its panel hidden, and then
        // registered as a prefab.
        EngineHost.MakingTemplates = true;
        var template = new GameObject("CanvasCloudProgress");
        var popup = template.AddComponent<CloudGameSave>();
        popup.goPanel1 = Go("Panel", template.transform);
        popup.goPanel1.SetActive(false);
        popup.txtLevel = Go("Level", popup.goPanel1.transform).AddComponent<Text>();
        popup.txtCoins = Go("Coins", popup.goPanel1.transform).AddComponent<Text>();
        popup.yes = Go("Yes", popup.goPanel1.transform).AddComponent<Button>();
        popup.no = Go("No", popup.goPanel1.transform).AddComponent<Button>();
        EngineHost.RegisterPrefab("CanvasCloudProgress", template);
        EngineHost.MakingTemplates = false;

        // For both answers: the popup stays hidden until the Levels state, then shows level and
        // coins and sets the checked flag, and either button removes it within a frame.
        foreach (bool accept in new[] { true, false })
        {
            ProgressManager.instance.game.gameCenterCheckedCloudSave = false;
            CloudGameSave.ShowWithText(14, 2500);
            var shown = CloudGameSave.instance;
            EngineHost.Frames(3);
            Assert.False(shown.goPanel1.activeSelf);
            GameManager.instance.OnStateChange(GameManager.gameState.Levels);
            EngineHost.Frames(3);
            Assert.True(shown.goPanel1.activeSelf);
            Assert.True(ProgressManager.instance.game.gameCenterCheckedCloudSave);
            Assert.Equal("14", shown.txtLevel.text);
            Assert.Equal("2500", shown.txtCoins.text);
            (accept ? shown.yes : shown.no).onClick.Invoke();
            EngineHost.Frame();
            Assert.True(shown == null);
            GameManager.instance.OnStateChange(GameManager.gameState.Menu);
        }

        // A second popup while the first is still up opens itself.
        CloudGameSave.ShowWithText(14, 2500);
        GameManager.instance.OnStateChange(GameManager.gameState.Levels);
        EngineHost.Frames(3);
        // The first popup is taken once open, so the second found later is another instance with
        // its own text.
        var first = CloudGameSave.instance;
        CloudGameSave.ShowWithText(15, 300);
        EngineHost.Frames(3);
        var second = UnityEngine.Object.FindObjectsOfType<CloudGameSave>().Single(c => c != first);
        Assert.True(second.goPanel1.activeSelf);
        Assert.Equal("15", second.txtLevel.text);
        Assert.Empty(EngineHost.Exceptions);
    }

    /// <summary>
    /// For tutorial level 1 the result sets tutorRace to 1 and the Levels button goes to ShopNew 2;
    /// level 2 leaves it 0 and goes to Levels. Neither level is marked complete.
    /// </summary>
    [Theory]
    [InlineData(1, "ShopNew 2")]
    [InlineData(2, "Levels")]
    public void TutorialRaceResultSendsTheExitToTheShopTutorial(int level, string exit)
    {
        var scenes = Fresh();
        var levels = ProgressManager.instance.levels;
        levels.active_pack = 1;
        levels.active_level = (byte)level;
        // Config levels start at index 0 while active_level starts at 1, hence level - 1.
        Build<RaceManager>("RaceManager", r => r.levelData = Config.Load<SerializableClasses.GameData>("LevelData").packs[0].levels[level - 1]);
        var hud = Build<InterfaceModel>("CanvasHUD");
        hud.CalculateResult();
        Assert.Equal(level == 1 ? 1 : 0, ProgressManager.instance.tutorial.tutorRace);
        Assert.False(levels.Pack(1).Level(level).isComplete);
        hud.OnButtonLevelsClick();
        RunUntil(() => scenes.Count == 2);
        Assert.Equal(exit, scenes.Last());
        Assert.Empty(EngineHost.Exceptions);
    }
}
