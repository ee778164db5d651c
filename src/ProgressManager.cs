/*
 * Holds a player's saved progress as one serializable object made of nested sections: game state,
 * five car upgrade sets, level packs, review flags, settings and challenges, notifications,
 * purchases, and values carried over from PlayerPrefs. Each section lives in a private serialized
 * field. A public setter that replaces a section calls SaveField with that field's name, and
 * SaveAll does this for every section and then flushes PlayerPrefs. Several getters run a
 * CheckUpdate that resizes arrays or rewrites values and then saves, so reading a section can also
 * write it. Level progress goes through Levels.Pack and PackInfo.Level, which create missing
 * entries when first asked for.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class ProgressManager : ProgressBase<ProgressManager>
{
    #region instances
    [SerializeField]
    private Game p_game = new Game();
    [SerializeField]
    private CarUpgrades[] p_cars = new CarUpgrades[] { new CarUpgrades(), new CarUpgrades(), new CarUpgrades(), new CarUpgrades(), new CarUpgrades() };
    [SerializeField]
    private Levels p_levels = new Levels();
    [SerializeField]
    private Review p_review = new Review();
    [SerializeField]
    private Settings p_settings = new Settings();
    [SerializeField]
    private Notifications p_notifications = new Notifications();
    [SerializeField]
    private Purchases p_purchases = new Purchases();
    [SerializeField]
    private Facebook p_facebook = new Facebook();
    [SerializeField]
    private Tutorial p_tutorial = new Tutorial();
    #endregion


	#region Instances usage
	/// <summary>
	/// Every read runs Game.CheckUpdate first, so an older saved boughtCars array is resized before
	/// any caller sees it. The string passed to SaveField must match the field name exactly, and
	/// that holds for every setter below.
	/// </summary>
	public Game game { get { p_game.CheckUpdate(); return p_game; } set { p_game = value; SaveField("p_game"); } }


	

	/// <summary>
	/// Each read runs CarUpgrades.CheckUpdate on every car, and that method calls SaveField each
	/// time, so one read of this property triggers five saves. GetCar skips this step and returns
	/// the raw entry.
	/// </summary>
	public CarUpgrades[] cars { get { Array.ForEach(p_cars, c => c.CheckUpdate()); return p_cars; } set { p_cars = value; SaveField("p_cars"); } }
	public CarUpgrades GetCar(int i) { return p_cars[i]; }

	/// <summary>
	/// Reads game, which also runs Game.CheckUpdate, then uses activeCar as the index. activeCar
	/// must be a valid index into p_cars, or the array access throws.
	/// </summary>
	public CarUpgrades Car { get { p_cars[game.activeCar].CheckUpdate(); return p_cars[game.activeCar]; } }

    public Levels levels { get { return p_levels; } set { p_levels = value; SaveField("p_levels"); } }

	public Review review { get { return p_review; } set { p_review = value; SaveField("p_review"); } }

	public Settings settings { get { return p_settings; } set { p_settings = value; SaveField("p_settings"); } }
    public Notifications notifications { get { return p_notifications; } set { p_notifications = value; SaveField("p_notifications"); } }

    public Purchases purchases { get { return p_purchases; } set { p_purchases = value; SaveField("p_purchases"); } }

	public Facebook facebook { get { return p_facebook; } set { p_facebook = value; SaveField("p_facebook"); } }

    public Tutorial tutorial { get { return p_tutorial; } set { p_tutorial = value; SaveField("p_tutorial"); } }



	#endregion

    #region Instances Classes
    [Serializable]
    public class Game
    {
		public bool foundProgress = true;

        public bool LoginToGP = false;

        public DateTime EsterEndTime = new DateTime(2019, 1, 14);
        public int losePodryad=0;
        public bool loseBoss=false;
        public int freespins ;
        public bool useBoosterVideo = false;
        public bool ShowIterstitial = false;

        public int RealActiveCar;
		public int activeCar ;
		public int forLimited  ;
		public int activeTurnireCar ;
   
		public Boolean[] boughtCars = new Boolean[] { true, false, false, false, false };	// Car indexes are the same as in 'Cars' game object

		public Int32 currency ;	// A ruby (diamond)
		public Boolean buy3gold ;	// A fuel aka gold
		public Int32 energy;		// A life aka heart

		public String lastAddedDate = String.Empty;        public Boolean activeLevelSelected;
		public Boolean isInfinite;
		public Boolean TurnireShowed;
		
       

		public ProgressManager.Statistics statistics = new ProgressManager.Statistics();

		public Boolean BonusCarAdded;

		public Boolean gameCenterCheckedCloudSave;

		private const Int32 newSize = 5;
		/// <summary>
		/// Brings boughtCars to exactly five entries. A shorter saved array is padded with false,
		/// so newly added cars count as not bought, and a longer one is cut to five. The section is
		/// saved only when a resize happens.
		/// </summary>
		public void CheckUpdate()
		{
			if (boughtCars.Length != newSize)
			{
				Array.Resize(ref boughtCars, newSize);
				instance.SaveField("p_game");
			}
        }


    }

    [System.Serializable]
	public class CarUpgrades
	{
		public Int32 armorActLev;
		public Int32 engineActLev;
		public Int32 nitroActLev;
		public Int32 activeWheel;
		public Int32 boughtWheels;
		public Int32 activeAbsorber;
		public Int32 boughtAbsorbers;
		public Int32 activeWeapon;
		public Int32 boughtWeapons;

		public Int32 activeColor ;
		public Boolean[] boughtColors = new Boolean[] { true, false, false, false, false, false, false, false  };

		public Int32 activeDecal = -1;
		public Boolean[] boughtDecals = new Boolean[ 4 ];

        public Int32 activeRam ;
		public Int32[] ramSkiner = new Int32[ 4 ] { -1, -1, -1, -1 };

		/// <summary>
		/// Replaces every 0 in ramSkiner with 1 and leaves other values, including the default -1,
		/// unchanged. For example, {0, -1, 3, 0} becomes {1, -1, 3, 1}. The save runs on every
		/// call, even when nothing changed.
		/// </summary>
		public void CheckUpdate()
		{
			for (Int32 i = 0; i < ramSkiner.Length; i++)
				ramSkiner[i] = ramSkiner[i] == 0 ? 1 : ramSkiner[i];

			instance.SaveField("p_cars");
		}
    }
    [System.Serializable]
	public class LevelInfo
	{
		#region Properties
		public Boolean isOpen;
		public Boolean isComplete;
			
		public Boolean isMissionWin;
		public Boolean isFirstPlace;
			
		public Boolean isMissionAnimated;
		public Boolean isFirstPlaceAnimated;

        public Boolean backgroundAnimed;
        #endregion
    }
    [System.Serializable]
	public class PackInfo
	{
		#region Properties
		/// <summary>
		/// Holds fourteen slots, all null until Level(i) fills one. The shown level methods address
		/// indexes 1 to 12.
		/// </summary>
		public LevelInfo[] _level = new LevelInfo[14];
		public Boolean isOpen;
		public Boolean packAnimed;

		private const Int32 newSize = 14;
		/// <summary>
		/// Resizes a _level array loaded from an older save to fourteen entries and saves p_levels
		/// only when it changed. New slots stay null until Level(i) creates them.
		/// </summary>
		public void CheckUpdate()
		{
			if (_level.Length != newSize)
			{
				Array.Resize(ref _level, newSize);
				instance.SaveField("p_levels");
			}
		}

		/// <summary>
		/// Returns the entry at the globally active level index, not at an index stored in this
		/// pack. Callers therefore normally reach it through levels.Pack(), which selects the
		/// active pack.
		/// </summary>
		public LevelInfo Level()
		{
			CheckUpdate();

			return Level(instance.levels.active_level);
		}
		

		/// <summary>
		/// Creates the LevelInfo on first access, so reading a level that was never touched returns
		/// a closed, incomplete entry instead of null. i must lie in 0..13, or the array access
		/// throws.
		/// </summary>
		public LevelInfo Level(Int32 i)
		{
			CheckUpdate();

			if (_level[i] == null)
			{
				_level[i] = new LevelInfo();
			}

			return _level[i];
		}
        #endregion
    }
    [System.Serializable]
    public class Levels
	{
		#region Properties
		/// <summary>
		/// Seven slots, created lazily by Pack(p). The shown methods use packs 1 to 6.
		/// </summary>
		public PackInfo[] _pack = new PackInfo[7];
        public bool isTurnire;
        /// <summary>
        /// Active pack and level both start at 1, matching the first pack that Pack(p) always
        /// forces open.
        /// </summary>
        public Byte active_pack = 1;
		public Byte active_level = 1;
        public Int32 total_starts;
        /// <summary>
        /// Holds one entry per distinct calendar day on which SendRetention ran, in the order those
        /// days occurred.
        /// </summary>
        public Retention[] retention = new Retention[0];
        public Int32 animatedCups;

        private const Int32 newSize = 7;

        private const String dateFormat = "yyyy.MM.dd";

        public void CheckUpdate()
		{
			if (_pack.Length != newSize)
			{
				Array.Resize(ref _pack, newSize);
				instance.SaveField("p_levels");
			}
		}

		public PackInfo Pack()
		{
			CheckUpdate();

			return Pack(active_pack);
		}

		/// <summary>
		/// Creates the pack on first access. Pack 1 is forced open on every call, so the starting
		/// pack stays playable even if saved data says otherwise. p must lie in 0..6.
		/// </summary>
		public PackInfo Pack(Int32 p)
		{
			CheckUpdate();

			if (_pack[p] == null)
			{
				_pack[p] = new PackInfo();
			}
			if(p == 1)
			_pack[p].isOpen = true;

			return _pack[p];
		}


        /// <summary>
        /// Reports the furthest open position, taking the pack from packs 1 to 4 and the level from
        /// levels 1 to 9, without changing active_pack or active_level.
        /// </summary>
        public void SetActiveLastAvailable(out Byte pack, out Byte level)
        {
            pack = this.GetLastAvailablePack();
            level = this.GetLastAvailableLevelInPack(pack);
        }

        /// <summary>
        /// Scans levels 2 to 9 and returns the one before the first closed level. For example, if
        /// levels 1 to 4 are open and level 5 is closed, it returns 4. If all of 2 to 9 are open,
        /// it returns 9. Level 1 is never checked, so the result is at least 1. Checking creates
        /// any missing pack or level entries.
        /// </summary>
        public Byte GetLastAvailableLevelInPack(Int32 pack)
        {
            for (Byte i = 2; i <= 9; i++)
            {
                if (!this.Pack(pack).Level(i).isOpen)
                {
                    return (Byte)(i - 1);
                }
            }
            return 9;
        }
        /// <summary>
        /// Uses the same scan as the level search but over packs 2 to 4, returning 1 through 4.
        /// </summary>
        private Byte GetLastAvailablePack()
        {
            for (Byte i = 2; i <= 4; i++)
            {
                if (!this.Pack(i).isOpen)
                {
                    return (Byte)(i - 1);
                }
            }
            return 4;
        }


        /// <summary>
        /// Does nothing if an entry for today already exists, so each day is recorded once.
        /// Otherwise it appends today and logs two figures. The first is the number of days since
        /// the first recorded day, counting both ends: if the first entry is three days before
        /// today, days is 3 + 1 = 4. The second is the count of recorded days.
        /// </summary>
        public void SendRetention()
        {
            Retention today = Array.Find(retention, r => r.isToday);
            if (today == null) 
            {
                today = new Retention();
                today.SetToday();
                Array.Resize(ref retention, retention.Length + 1);
                retention[retention.Length - 1] = today;
                
                String firstday = retention[0].day;
                // Today is formatted and parsed back so both dates carry no time of day, and their
                // difference is a whole number of days.
                String day = DateTime.Now.ToString(dateFormat, System.Globalization.CultureInfo.InvariantCulture);
                DateTime startdate = DateTime.ParseExact(firstday, dateFormat, System.Globalization.CultureInfo.InvariantCulture);
                DateTime finishdate = DateTime.ParseExact(day, dateFormat, System.Globalization.CultureInfo.InvariantCulture);
                

                int days = (int)(finishdate - startdate).TotalDays + 1;
                AnalyticsManager.LogRetention(days);
                AnalyticsManager.LogRollingRetention(retention.Length);
            }
        }
		#endregion
	}
    [Serializable]
    public class Retention
    {
        #region Properties
        public const String dateFormat = "yyyy.MM.dd";
        public String day = String.Empty;
        #endregion

        #region Functions
        public void SetToday()
        {
            day = DateTime.Now.ToString(dateFormat, System.Globalization.CultureInfo.InvariantCulture);
        }
        #endregion

        #region Instances Properties
        /// <summary>
        /// Compares only year, month and day, so any time during the current local day matches.
        /// </summary>
        public Boolean isToday
        {
            get
            {
                return getDate.Year == DateTime.Now.Year && 
                       getDate.Month == DateTime.Now.Month &&
                       getDate.Day == DateTime.Now.Day;
            }
        }

        /// <summary>
        /// day must hold a date in yyyy.MM.dd form. ParseExact throws a FormatException for
        /// anything else, including a day that SetToday never filled.
        /// </summary>
        private DateTime getDate
        {
            get
            {
                return DateTime.ParseExact(day, dateFormat, System.Globalization.CultureInfo.InvariantCulture);
            }
        }
        #endregion
    }
    [System.Serializable]
    public class Review
	{
		public Boolean isWatchingFacebook;
		public Boolean isWatchingTwitter;
		public Boolean isShareReplay;
        public Boolean atLeastOnePurchase;
        public bool isTutorialAllreadyShowed;
        public bool purchasedUnlockAllLevels;
    }
    [System.Serializable]
    public class Settings
    {
        public Boolean showGDPRads ;
        public string GDPRads = "1";

        public bool isMusic = true;
        public bool isSound = true;
        public bool isLeftHanded = true;
        public bool isGhost = true;

        public bool isExtraControlls;
        public bool isTilt ;

        public string timerForRuby;
        public string timerForFuel ;
        public int CollReclamForRuby ; 
        public int CollReclamForFuel;

        [Space(5)]
        public bool chalengesStart = false;

        public bool StartDailt;
        public bool StartWeek = false;
        public bool StartMonth = false;

        public int forDailyStart = 0;
        public String TimerDaily;
        public String TimerWeek;
        public String TimerMonth;
        
        public bool StartMissionsCoin = false;
        public bool StartMissionsKils = false;
        public bool StartMissionsFlips = false;
        public bool StartMissionsCups = false;

        /// <summary>
        /// One slot per daily challenge, plus separate single slots for the weekly and monthly
        /// challenges.
        /// </summary>
        public ForChalenges[] dailyChal = new ForChalenges[3] { new ForChalenges(), new ForChalenges(), new ForChalenges() };

        public ForChalenges weekChal = new ForChalenges();
        public ForChalenges monthChal = new ForChalenges();
        }
    [System.Serializable]
    public class ForChalenges
    {

        public ChallengesItem.RewardType RT;
        public ChallengesItem.MissionType MT;

        public int killEnemy;
        public int makeFlip;
        public int collectedCoins;
        public int collectedCup;

        public bool Completed;

        public int revard;
        public int kilkist;
    }



    [Serializable]
    public class Notification
    {
        public Int32 id;
        public String name = String.Empty;
    }
    [Serializable]
    public class Notifications
    {
        public Notification[] notifications = new Notification[] { new Notification() };

        [NonSerialized]
        private List<Notification> list = new List<Notification>();

        /// <summary>
        /// Removes only the first notification with the given id and leaves the array unchanged
        /// when there is no match.
        /// </summary>
        public void Remove(Int32 _id)
        {
            list.Clear();
            list.AddRange(notifications);
            Notification notification = list.Find(notification_ => notification_.id == _id);
            if (notification != null)
            {
                list.Remove(notification);
            }
            notifications = list.ToArray();
        }
        public void Remove(String _name)
        {
            list.Clear();
            list.AddRange(notifications);
            // Calls Equals on each stored name, so a notification whose name is null would throw
            // here. Only the first match is removed.
            Notification notification = list.Find(notification_ => notification_.name.Equals(_name));
            if (notification != null)
            {
                list.Remove(notification);
            }
            notifications = list.ToArray();
        }
        /// <summary>
        /// Returns the id of the first notification with this name, or -1 when none matches.
        /// </summary>
        public Int32 GetNotificationId(String _name)
        {
            list.Clear();
            list.AddRange(notifications);
            Notification notification = list.Find(notification_ => notification_.name.Equals(_name));
            if (notification != null)
            {
                return notification.id;
            }
            return -1;
        }
        /// <summary>
        /// Appends without a duplicate check, so adding the same id or name twice stores two
        /// entries.
        /// </summary>
        public void Add(Int32 _id, String _name)
        {
            list.Clear();
            list.AddRange(notifications);
            Notification notification = new Notification { id = _id, name = _name };
            list.Add(notification);
            notifications = list.ToArray();
        }
    }
    #endregion


    #region Other Statistic
    [Serializable]
    public class Statistics
    {
        public int killsByRocket;
        public int flipsDone;
        public Boolean tournamentWon;
        public int coinsEarned;
        public int killsByRam;
        public int totalKills;
    }
    #endregion

    #region Purchases
    [Serializable]
    public class Purchases
    {
        public String[] purchases = new String[0];

        /// <summary>
        /// Returns true and appends the sku only if it is not already recorded, so the list holds
        /// each sku at most once.
        /// </summary>
        public Boolean Add(String sku)
        {
            if (!Array.Exists(purchases, p => p == sku))
            {
                Array.Resize(ref purchases, purchases.Length + 1);
                purchases[purchases.Length - 1] = sku;
                return true;
            }
            return false;
        }
        public void Remove(String sku)
        {
        }
    }
    #endregion

    #region facebook
    [Serializable]
    public class Facebook
    {
        public String p_fb_id;
        /// <summary>
        /// Moves a value left in PlayerPrefs into the serialized field once and deletes the key.
        /// Later reads return the stored field. fb_freeSpin and fb_newWindow below follow the same
        /// pattern.
        /// </summary>
        public String fb_id
        {
            get
            {
                if (PlayerPrefs.HasKey("fb_id"))
                {
                    p_fb_id = PlayerPrefs.GetString("fb_id");
                    PlayerPrefs.DeleteKey("fb_id");
                }
                return p_fb_id;
            }
        }
        public Int32 p_fb_freeSpin;
        public Int32 fb_freeSpin
        {
            get
            {
                if (PlayerPrefs.HasKey("fb_freeSpin"))
                {
                    p_fb_freeSpin = PlayerPrefs.GetInt("fb_freeSpin");
                    PlayerPrefs.DeleteKey("fb_freeSpin");
                }
                return p_fb_freeSpin;
            }
        }
        public Int32 p_fb_newWindow;
        public Int32 fb_newWindow
        {
            get
            {
                if (PlayerPrefs.HasKey("fb_newWindow"))
                {
                    p_fb_newWindow = PlayerPrefs.GetInt("fb_newWindow");
                    PlayerPrefs.DeleteKey("fb_newWindow");
                }
                return p_fb_newWindow;
            }
        }
    }
    #endregion

    #region Tutorial
    [Serializable]
    public class Tutorial
    {
        public Int32 p_tutorRace;
        /// <summary>
        /// Migrates the PlayerPrefs value into the field, deletes the key, and calls SaveAll so the
        /// moved value is written at once. tutorShop below does the same.
        /// </summary>
        public Int32 tutorRace
        {
            get
            {
                if (PlayerPrefs.HasKey("tutorRace"))
                {
                    p_tutorRace = PlayerPrefs.GetInt("tutorRace", 0);
                    PlayerPrefs.DeleteKey("tutorRace");
                    ProgressManager.SaveAll();
                }
                return p_tutorRace;
            }
        }

        public Int32 p_tutorShop;
        public Int32 tutorShop
        {
            get
            {
                if (PlayerPrefs.HasKey("tutorShop"))
                {
                    p_tutorShop = PlayerPrefs.GetInt("tutorShop", 0);
                    PlayerPrefs.DeleteKey("tutorShop");
                    ProgressManager.SaveAll();
                }
                return p_tutorShop;
            }
        }
	}
    #endregion

    #region Static Methods		 
    public enum SaveType
    {
        Game, CarUpgrades, Levels, Settings, Review, Tutorial
    }

    [Obsolete("Remove all SaveType in project. It will not be used in future.")]
    public void Save(SaveType type)
    {
        SaveAll();
    }

    /// <summary>
    /// Opens the level after the active one, up to level 12. Finishing level 9 also opens the next
    /// pack and its level 1: from pack 2, level 9 opens pack 3. From pack 4, level 9 opens pack 6
    /// instead. At level 12 of pack 4 it only logs a warning, and at level 12 of any other pack
    /// nothing opens, but the save still runs.
    /// </summary>
    public void OpenNextLevel()
	{
        int activePack = levels.active_pack;
		int activeLevel = levels.active_level;

        if ( activeLevel < 12 )
        {
            levels.Pack( activePack ).Level( activeLevel + 1 ).isOpen = true;

            if (activeLevel == 9 && activePack < 4)
            {
                levels.Pack(activePack + 1).isOpen = true;
                levels.Pack(activePack + 1).Level(1).isOpen = true;
            }
            if (activeLevel == 9 && activePack == 4)
            {
                levels.Pack(6).isOpen = true;
                levels.Pack(6).Level(1).isOpen = true;
            }
        }
        else if ( activeLevel == 12 && activePack == 4 )
        {
            Debug.LogWarning( "The last level is won!!! ///Todo goto level gallery! Maybe..." );
        }

        Save(SaveType.Levels);
    }
	/// <summary>
	/// Moves the active position forward only when the current level is complete. Level 9 in packs
	/// below 4 jumps to level 1 of the next pack. Every other level below 12, including level 9 of
	/// pack 4, goes to the next level in the same pack. At level 12 the position stays as it is.
	/// </summary>
	public void SetNextLevelAsCurrent()
	{
        int activePack = levels.active_pack;
        int activeLevel = levels.active_level;

        if (levels.Pack().Level().isComplete)
        {
            if (activeLevel < 12)
            {
                if (activeLevel == 9 && activePack < 4)
                {
                    levels.active_pack = (Byte)(activePack + 1);
                    levels.active_level = 1;
                }
                else
                {
                    levels.active_level = (Byte)(activeLevel + 1);
                }
            }
            else if (activeLevel == 12 && activePack == 4)
            {
            }
            Save(SaveType.Levels);
        } 
        else
        {
            Debug.LogWarning("Can't set active next level because current is not complete!");
        }
	}

    /// <summary>
    /// Opens packs 1 to 6 and levels 1 to 12 in each, and marks the unlock-all purchase.
    /// </summary>
    public void OpenAllLevels()
    {
        for (Byte pack = 1; pack <= 6; pack++)
        {
            levels.Pack(pack).isOpen = true;
            for (Byte level = 1; level <= 12; level++)
            {
                levels.Pack(pack).Level(level).isOpen = true;
            }
        }
        review.atLeastOnePurchase = true;
        review.purchasedUnlockAllLevels = true;

        // Assigning through the setters is what triggers SaveField for p_levels and p_review.
        instance.levels = levels;
        instance.review = review;
    }
	
	#endregion

	/// <summary>
	/// Wipes every PlayerPrefs key, not just the ones this class uses, before clearing the fields.
	/// </summary>
	public void Reset()
	{
		PlayerPrefs.DeleteAll();
        ClearAllFields();

        Debug.Log("All your progress lost!");
	}

    /// <summary>
    /// Saves all sections whenever this is called with a loaded level index.
    /// </summary>
    private void OnLevelWasLoaded(int level)
    {
        SaveAll();
    }
    /// <summary>
    /// Each name must match a serialized field above, so renaming a field requires changing its
    /// string here and in its setter. The final PlayerPrefs.Save writes the stored values to disk.
    /// </summary>
    public static void SaveAll()
    {
        instance.SaveField("p_game");
        instance.SaveField("p_cars");
        instance.SaveField("p_levels");
        instance.SaveField("p_review");
        instance.SaveField("p_settings");
        instance.SaveField("p_notifications");
        instance.SaveField("p_purchases");
        instance.SaveField("p_facebook");
        instance.SaveField("p_tutorial");
        PlayerPrefs.Save();
    }
}
