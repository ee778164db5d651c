/*
 * Refreshes the daily, weekly and monthly challenges each time this object is enabled. Each period
 * method compares the current time against a timestamp stored as text in ProgressManager settings.
 * Once the period has elapsed, it resets the progress counters, picks reward and mission types,
 * and copies them into the saved records. FORREWARDANDKOLL then computes the reward and target
 * counts, and the progress is saved. Wekly and Month each avoid the other's saved MT, so the
 * call order Daily, Wekly, Month matters.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ChallengesController : MonoBehaviour {
	
	[Header("Daily")]
	public ChallengesItem Day1;
	public ChallengesItem Day2;
	public ChallengesItem Day3;
	[Header("Weeks")]
	public ChallengesItem Week1;
	[Header("Month")]
	public ChallengesItem Month1;

	public Color ColorForVideo;

	/// <summary>
	/// A single generator shared by every pick, so the draws within one refresh come from one
	/// sequence.
	/// </summary>
	static System.Random random = new System.Random();

	/// <summary>
	/// INIT runs only after all three period checks, so any rollover has already set RT and MT on
	/// the items and saved the records.
	/// </summary>
	void OnEnable() {
		Daily ();
		Wekly ();
		Month ();
		Day1.INIT ();
		Day2.INIT ();
		Day3.INIT ();
		Day1.GoBtnImage.color = ColorForVideo;
		Day2.GoBtnImage.color = ColorForVideo;
		Day3.GoBtnImage.color = ColorForVideo;
		Week1.INIT ();
		Month1.INIT ();
	}
	/// <summary>
	/// A null timer is set to DateTime.MinValue and the method calls itself again, and an empty
	/// timer is treated the same way. Either way a first run always counts as more than a day
	/// elapsed, and the challenges are generated.
	/// </summary>
	void Daily(){
		if(ProgressManager.instance.settings.TimerDaily != null){
			if (ProgressManager.instance.settings.TimerDaily == string.Empty) {
				ProgressManager.instance.settings.TimerDaily = DateTime.MinValue.ToString(Utilities.savedDateFormat);
			}
			// TotalDays > 1 needs strictly more than 24 hours. Example: timer 10:00 yesterday and
			// now 09:59 gives about 0.999, so nothing changes.
			TimeSpan span = DateTime.Now - (Utilities.ParseSavedDate (ProgressManager.instance.settings.TimerDaily));
			if(span.TotalDays > 1)
			{
				Debug.Log("Next DAY");
				// The timestamp is stored before generating, so the next day is measured from this
				// moment rather than from midnight.
				ProgressManager.instance.settings.TimerDaily = DateTime.Now.ToString (Utilities.savedDateFormat);
				foreach (var item in ProgressManager.instance.settings.dailyChal) {
					item.collectedCoins = 0;
					item.makeFlip = 0;
					item.killEnemy = 0;
					item.collectedCup = 0;
					item.Completed = false;
				}
				// The three daily rewards form a permutation. Day1 is random, Day2 takes one of
				// the other two chosen by variantt, and Day3 takes the remaining one. Example:
				// Day1 Fuel with variantt 1 gives Day2 Spin, and then Day3 Coin.
				int variantt=0;
				Day1.RT = randoms();
				if (Day1.RT == ChallengesItem.RewardType.Coin) {
					// The integer overload of Range excludes its upper bound, so variantt is 0 or
					// 1.
					variantt = UnityEngine.Random.Range (0, 2);
					if (variantt == 0) {
						Day2.RT = ChallengesItem.RewardType.Fuel;
					} else if (variantt == 1) {
						Day2.RT = ChallengesItem.RewardType.Spin;
					}
				} else if (Day1.RT == ChallengesItem.RewardType.Fuel) {
					variantt = UnityEngine.Random.Range (0, 2);
					if (variantt == 0) {
						Day2.RT = ChallengesItem.RewardType.Coin;
					} else if (variantt == 1) {
						Day2.RT = ChallengesItem.RewardType.Spin;
					}
				} else if (Day1.RT == ChallengesItem.RewardType.Spin) {
					variantt = UnityEngine.Random.Range (0, 2);
					if (variantt == 0) {
						Day2.RT = ChallengesItem.RewardType.Fuel;
					} else if (variantt == 1) {
						Day2.RT = ChallengesItem.RewardType.Coin;
					}
				}
				// Reuses the same variantt as above to give Day3 the reward type that neither Day1
				// nor Day2 took.
				if (Day1.RT == ChallengesItem.RewardType.Coin && variantt == 0) {
					Day3.RT = ChallengesItem.RewardType.Spin;
				} else if (Day1.RT == ChallengesItem.RewardType.Coin && variantt == 1) {
					Day3.RT = ChallengesItem.RewardType.Fuel;
				} else if (Day1.RT == ChallengesItem.RewardType.Fuel && variantt == 0) {
					Day3.RT = ChallengesItem.RewardType.Spin;
				} else if (Day1.RT == ChallengesItem.RewardType.Fuel && variantt == 1) {
					Day3.RT = ChallengesItem.RewardType.Coin;
				} else if (Day1.RT == ChallengesItem.RewardType.Spin && variantt == 0) {
					Day3.RT = ChallengesItem.RewardType.Coin;
				} else if (Day1.RT == ChallengesItem.RewardType.Spin && variantt == 1) {
					Day3.RT = ChallengesItem.RewardType.Fuel;
				}


				// Day2's mission is redrawn until it differs from Day1's. The table below then
				// gives Day3 a mission that differs from both. Example: Coins then Kills gives
				// Cubki.
				Day1.MT = randomsM ();
				ChallengesItem.MissionType MTf = randomsM ();
				while(Day1.MT==MTf){
					MTf = randomsM ();
				}
				Day2.MT = MTf;
				if (Day1.MT == ChallengesItem.MissionType.Coins && Day2.MT == ChallengesItem.MissionType.Cubki) {
					Day3.MT = ChallengesItem.MissionType.Kills;
				} else if (Day1.MT == ChallengesItem.MissionType.Coins && Day2.MT == ChallengesItem.MissionType.Kills) {
					Day3.MT = ChallengesItem.MissionType.Cubki;
				} else if (Day1.MT == ChallengesItem.MissionType.Coins && Day2.MT == ChallengesItem.MissionType.Flips) {
					Day3.MT = ChallengesItem.MissionType.Kills;
				} else if (Day1.MT == ChallengesItem.MissionType.Cubki && Day2.MT == ChallengesItem.MissionType.Coins) {
					Day3.MT = ChallengesItem.MissionType.Flips;
				} else if (Day1.MT == ChallengesItem.MissionType.Cubki && Day2.MT == ChallengesItem.MissionType.Flips) {
					Day3.MT = ChallengesItem.MissionType.Coins;
				} else if (Day1.MT == ChallengesItem.MissionType.Cubki && Day2.MT == ChallengesItem.MissionType.Kills) {
					Day3.MT = ChallengesItem.MissionType.Flips;
				} else if (Day1.MT == ChallengesItem.MissionType.Flips && Day2.MT == ChallengesItem.MissionType.Cubki) {
					Day3.MT = ChallengesItem.MissionType.Kills;
				} else if (Day1.MT == ChallengesItem.MissionType.Flips && Day2.MT == ChallengesItem.MissionType.Kills) {
					Day3.MT = ChallengesItem.MissionType.Coins;
				} else if (Day1.MT == ChallengesItem.MissionType.Flips && Day2.MT == ChallengesItem.MissionType.Coins) {
					Day3.MT = ChallengesItem.MissionType.Cubki;
				} else if (Day1.MT == ChallengesItem.MissionType.Kills && Day2.MT == ChallengesItem.MissionType.Flips) {
					Day3.MT = ChallengesItem.MissionType.Coins;
				} else if (Day1.MT == ChallengesItem.MissionType.Kills && Day2.MT == ChallengesItem.MissionType.Cubki) {
					Day3.MT = ChallengesItem.MissionType.Flips;
				} else if (Day1.MT == ChallengesItem.MissionType.Kills && Day2.MT == ChallengesItem.MissionType.Coins) {
					Day3.MT = ChallengesItem.MissionType.Cubki;
				}
				// dailyChal slots 0 to 2 line up with Day1 to Day3. FORREWARDANDKOLL writes into
				// the same slots through its fordaily index.
				ProgressManager.instance.settings.dailyChal [0].RT = Day1.RT;
				ProgressManager.instance.settings.dailyChal [1].RT = Day2.RT;
				ProgressManager.instance.settings.dailyChal [2].RT = Day3.RT;
				ProgressManager.instance.settings.dailyChal [0].MT = Day1.MT;
				ProgressManager.instance.settings.dailyChal [1].MT = Day2.MT;
				ProgressManager.instance.settings.dailyChal [2].MT = Day3.MT;
				FORREWARDANDKOLL (Day1.CT, Day1.MT, Day1.RT,0);
				FORREWARDANDKOLL (Day2.CT, Day2.MT, Day2.RT,1);
				FORREWARDANDKOLL (Day3.CT, Day3.MT, Day3.RT,2);
				// Saves once, after all three slots have their types, rewards and targets.
				ProgressManager.SaveAll ();
			}
		}else{
			ProgressManager.instance.settings.TimerDaily = DateTime.MinValue.ToString (Utilities.savedDateFormat);
			Daily ();
		}

	}

	/// <summary>
	/// Picks uniformly among every declared RewardType value; randomsM does the same for
	/// MissionType.
	/// </summary>
	ChallengesItem.RewardType randoms(){
		Array values = Enum.GetValues(typeof(ChallengesItem.RewardType));
		return (ChallengesItem.RewardType)values.GetValue(random.Next(values.Length));
	}

	ChallengesItem.MissionType randomsM(){
		Array values = Enum.GetValues(typeof(ChallengesItem.MissionType));
		return (ChallengesItem.MissionType)values.GetValue(random.Next(values.Length));
	}
	/// <summary>
	/// Same rollover pattern as Daily, but with a threshold of more than 7 days and one challenge
	/// whose reward type is always Coin.
	/// </summary>
	void Wekly(){
		if(ProgressManager.instance.settings.TimerWeek != null){
			if (ProgressManager.instance.settings.TimerWeek == string.Empty) {
				ProgressManager.instance.settings.TimerWeek = DateTime.MinValue.ToString(Utilities.savedDateFormat);
			}
			TimeSpan span = DateTime.Now - (Utilities.ParseSavedDate (ProgressManager.instance.settings.TimerWeek));
			if(span.TotalDays > 7)
			{
				Debug.Log("Next week");
				ProgressManager.instance.settings.TimerWeek = DateTime.Now.ToString (Utilities.savedDateFormat);
				ProgressManager.instance.settings.weekChal.collectedCoins = 0;
				ProgressManager.instance.settings.weekChal.makeFlip = 0;
				ProgressManager.instance.settings.weekChal.killEnemy = 0;
				ProgressManager.instance.settings.weekChal.collectedCup = 0;
				ProgressManager.instance.settings.weekChal.Completed = false;

				Week1.RT = ChallengesItem.RewardType.Coin;
				ChallengesItem.MissionType MTf = randomsM ();
				// Redraws until the mission differs from the saved monthly one.
				while(ProgressManager.instance.settings.monthChal.MT==MTf){
					MTf = randomsM ();
				}
				Week1.MT = MTf;
				ProgressManager.instance.settings.weekChal.RT = Week1.RT;
				ProgressManager.instance.settings.weekChal.MT = Week1.MT;
				// Slot 0 is passed, but only the Daily branch of FORREWARDANDKOLL uses fordaily.
				FORREWARDANDKOLL (Week1.CT, Week1.MT, Week1.RT,0);
				ProgressManager.SaveAll ();
			}
		}else{
			ProgressManager.instance.settings.TimerWeek = DateTime.MinValue.ToString (Utilities.savedDateFormat);
			Wekly ();
		}
		
	}
	/// <summary>
	/// The monthly version uses more than 30 days and a Coin reward. It compares against the saved
	/// weekly MT, which Wekly has already replaced if the week rolled over in this same OnEnable.
	/// </summary>
	void Month(){
		if(ProgressManager.instance.settings.TimerMonth != null){
			if (ProgressManager.instance.settings.TimerMonth == string.Empty) {
				ProgressManager.instance.settings.TimerMonth = DateTime.MinValue.ToString(Utilities.savedDateFormat);
			}
			TimeSpan span = DateTime.Now - (Utilities.ParseSavedDate (ProgressManager.instance.settings.TimerMonth));
			if(span.TotalDays > 30)
			{
				Debug.Log("Next month");
				ProgressManager.instance.settings.TimerMonth = DateTime.Now.ToString (Utilities.savedDateFormat);
				ProgressManager.instance.settings.monthChal.collectedCoins = 0;
				ProgressManager.instance.settings.monthChal.makeFlip = 0;
				ProgressManager.instance.settings.monthChal.killEnemy = 0;
				ProgressManager.instance.settings.monthChal.collectedCup = 0;
				ProgressManager.instance.settings.monthChal.Completed = false;

				Month1.RT = ChallengesItem.RewardType.Coin;
				ChallengesItem.MissionType MTf = randomsM ();
				while(ProgressManager.instance.settings.weekChal.MT==MTf){
					MTf = randomsM ();
				}
				Month1.MT = MTf;
				ProgressManager.instance.settings.monthChal.RT = Month1.RT;
				ProgressManager.instance.settings.monthChal.MT = Month1.MT;
				FORREWARDANDKOLL (Month1.CT, Month1.MT, Month1.RT,0);
				ProgressManager.SaveAll ();



			}
		}else{
			ProgressManager.instance.settings.TimerMonth = DateTime.MinValue.ToString (Utilities.savedDateFormat);
			Month ();
		}
		
	}

	/// <summary>
	/// Both values use the formula (int)(base + base*higher + base*rew), where higher comes from
	/// the location and rew from the period. The reward amount goes to revard and the target count
	/// to kilkist. CT selects dailyChal[fordaily], weekChal or monthChal.
	/// </summary>
	void FORREWARDANDKOLL(ChallengesItem.ChallengsType CT, ChallengesItem.MissionType MT, ChallengesItem.RewardType RT,int fordaily=0){
		// active_pack is mapped to a location rank, with packs 4 and 6 both giving 5. Any pack
		// outside 1 to 6 keeps rank 1, which gives no location bonus.
		int location = 1;
		if (ProgressManager.instance.levels.active_pack == 1) {
			location = 1;
		} else if (ProgressManager.instance.levels.active_pack == 2) {
			location = 2;
		} else if (ProgressManager.instance.levels.active_pack == 3) {
			location = 4;
		} else if (ProgressManager.instance.levels.active_pack == 4) {
			location = 5;
		} else if (ProgressManager.instance.levels.active_pack == 5) {
			location = 3;
		} else if (ProgressManager.instance.levels.active_pack == 6) {
			location = 5;
		}
		// Example: LocationCoeff 0.2 with active_pack 3 gives location 4, so higher is 0.6.
		float higher = ChallengesConfig.instance.Coefficient.LocationCoeff * (location-1);
		float rew = 0;
		if (CT == ChallengesItem.ChallengsType.Daily) {
			rew = 0;
		} else if (CT == ChallengesItem.ChallengsType.Week) {
			rew = ChallengesConfig.instance.Coefficient.WeeklyCoeff;
		} else {
			rew = ChallengesConfig.instance.Coefficient.MonthCoeff;
		}

		// Example: Coins 100, higher 0.6 and daily rew 0 give (int)(100 + 60 + 0) = 160. A weekly
		// challenge with CoinsW 300 and WeeklyCoeff 0.5 gives 300 + 180 + 150 = 630. The cast
		// truncates, so 159.9 would become 159.
		if (RT == ChallengesItem.RewardType.Coin) {
			
			if (CT == ChallengesItem.ChallengsType.Daily) {
				ProgressManager.instance.settings.dailyChal [fordaily].revard =(int)(ChallengesConfig.instance.reward.Coins + (ChallengesConfig.instance.reward.Coins * higher)+(ChallengesConfig.instance.reward.Coins * rew));
			} else if (CT == ChallengesItem.ChallengsType.Week) {
				ProgressManager.instance.settings.weekChal.revard = (int)(ChallengesConfig.instance.reward.CoinsW + (ChallengesConfig.instance.reward.CoinsW * higher)+(ChallengesConfig.instance.reward.CoinsW * rew));
			} else {
				ProgressManager.instance.settings.monthChal.revard = (int)(ChallengesConfig.instance.reward.CoinsM + (ChallengesConfig.instance.reward.CoinsM * higher)+(ChallengesConfig.instance.reward.CoinsM * rew));
			}
		} else if (RT == ChallengesItem.RewardType.Fuel) {
			// Fuel uses the same base for every period, so only higher and rew make the periods
			// differ.
			if (CT == ChallengesItem.ChallengsType.Daily) {
				ProgressManager.instance.settings.dailyChal [fordaily].revard = (int)(ChallengesConfig.instance.reward.Fuel + (ChallengesConfig.instance.reward.Fuel * higher)+(ChallengesConfig.instance.reward.Fuel * rew));
			} else if (CT == ChallengesItem.ChallengsType.Week) {
				ProgressManager.instance.settings.weekChal.revard = (int)(ChallengesConfig.instance.reward.Fuel + (ChallengesConfig.instance.reward.Fuel * higher)+(ChallengesConfig.instance.reward.Fuel * rew));
			} else {
				ProgressManager.instance.settings.monthChal.revard = (int)(ChallengesConfig.instance.reward.Fuel + (ChallengesConfig.instance.reward.Fuel * higher)+(ChallengesConfig.instance.reward.Fuel * rew));
			}
		} else {
			// Every reward type that is neither Coin nor Fuel lands here. This branch leaves out
			// the location term, so only the period coefficient scales it.
			if (CT == ChallengesItem.ChallengsType.Daily) {
				ProgressManager.instance.settings.dailyChal [fordaily].revard = (int)(ChallengesConfig.instance.reward.Spins + (ChallengesConfig.instance.reward.Spins * rew));
			} else if (CT == ChallengesItem.ChallengsType.Week) {
				ProgressManager.instance.settings.weekChal.revard = (int)(ChallengesConfig.instance.reward.Spins + (ChallengesConfig.instance.reward.Spins * rew));
			} else {
				ProgressManager.instance.settings.monthChal.revard = (int)(ChallengesConfig.instance.reward.Spins + (ChallengesConfig.instance.reward.Spins * rew));
			}
		}

			
		// Targets scale the same way, starting from the Kilcist base for the mission. A
		// MissionType that matches none of these branches leaves kilkist unchanged.
		if (MT == ChallengesItem.MissionType.Coins) {
			int kolich =(int)(ChallengesConfig.instance.Kilcist.CoinsColl + (ChallengesConfig.instance.Kilcist.CoinsColl * higher)+(ChallengesConfig.instance.Kilcist.CoinsColl * rew));
			if (CT == ChallengesItem.ChallengsType.Daily) {
				ProgressManager.instance.settings.dailyChal [fordaily].kilkist = kolich;
			} else if (CT == ChallengesItem.ChallengsType.Week) {
				ProgressManager.instance.settings.weekChal.kilkist = kolich;
			} else {
				ProgressManager.instance.settings.monthChal.kilkist = kolich;
			}
		} else if (MT == ChallengesItem.MissionType.Cubki) {
			int kolich =(int)(ChallengesConfig.instance.Kilcist.CubkiColl + (ChallengesConfig.instance.Kilcist.CubkiColl * higher)+(ChallengesConfig.instance.Kilcist.CubkiColl * rew));
			if (CT == ChallengesItem.ChallengsType.Daily) {
				ProgressManager.instance.settings.dailyChal [fordaily].kilkist = kolich;
			} else if (CT == ChallengesItem.ChallengsType.Week) {
				ProgressManager.instance.settings.weekChal.kilkist = kolich;
			} else {
				ProgressManager.instance.settings.monthChal.kilkist = kolich;
			}
		} else if (MT == ChallengesItem.MissionType.Flips) {
			int kolich = (int)(ChallengesConfig.instance.Kilcist.SaltoColl + (ChallengesConfig.instance.Kilcist.SaltoColl * higher)+(ChallengesConfig.instance.Kilcist.SaltoColl * rew));
			if (CT == ChallengesItem.ChallengsType.Daily) {
				ProgressManager.instance.settings.dailyChal [fordaily].kilkist = kolich;
			} else if (CT == ChallengesItem.ChallengsType.Week) {
				ProgressManager.instance.settings.weekChal.kilkist = kolich;
			} else {
				ProgressManager.instance.settings.monthChal.kilkist = kolich;
			}
		} else if (MT == ChallengesItem.MissionType.Kills) {
			int kolich =(int)(ChallengesConfig.instance.Kilcist.KilsColl + (ChallengesConfig.instance.Kilcist.KilsColl * higher)+(ChallengesConfig.instance.Kilcist.KilsColl * rew));
			if (CT == ChallengesItem.ChallengsType.Daily) {
				ProgressManager.instance.settings.dailyChal [fordaily].kilkist = kolich;
			} else if (CT == ChallengesItem.ChallengsType.Week) {
				ProgressManager.instance.settings.weekChal.kilkist = kolich;
			} else {
				ProgressManager.instance.settings.monthChal.kilkist = kolich;
			}
		} 
	}
}
