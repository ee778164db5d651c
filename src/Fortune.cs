/*
 * Runs the prize wheel on top of FortuneBase's spin logic as a single, lazily created instance.
 * Show loads the prefab once and stores a callback that runs when a spin ends and again when the
 * wheel is closed. Winning the discount sector stores the current time in PlayerPrefs. The static
 * properties compare that time with a configured duration to tell whether the car discount is
 * still running.
 */
using System.Collections.Generic;
using UnityEngine;
using SmartLocalization;
using UnityEngine.UI;
using System;
using System.Globalization;
#pragma warning disable 219

public class Fortune : FortuneBase
{
	public List<FortuneSector> sectors = new List<FortuneSector> ();
	public Button btnClose;
	/// <summary>
	/// Used both to write and to parse the stored win time with the invariant culture, so the two
	/// always stay in step.
	/// </summary>
	const string dateFormat = "yyyy.dd.MM HH:mm:ss";

	public static bool DiscountCarsIsAvailable {
		get {
			if (PlayerPrefs.HasKey ("DiscountCars"))
			{			
				var wonAt = DateTime.ParseExact(PlayerPrefs.GetString("DiscountCars"), dateFormat, CultureInfo.InvariantCulture);

				if((DateTime.Now - wonAt).TotalSeconds < PriceConfig.instance.timers.discountDragon)
				{
					return true;
				}
				else
				{
					return false;
				}
			} else {
				return false;
			}
		}
	}

	/// <summary>
	/// Seconds left, computed as stored time plus duration minus now and then truncated. For
	/// example, a 3600-second discount won 600 seconds ago gives 3000. The value turns negative
	/// after expiry and is -1 when nothing was won.
	/// </summary>
	public static int DiscountCarsSecondsAvailable {
		get {
			if (PlayerPrefs.HasKey ("DiscountCars"))
				return (int)(DateTime.ParseExact (PlayerPrefs.GetString ("DiscountCars"), dateFormat, CultureInfo.InvariantCulture).AddSeconds(PriceConfig.instance.timers.discountDragon) - DateTime.Now).TotalSeconds;
			else
				return -1;
		}
	}

	private System.Action callbackSpinEnded;

	public static void Show (System.Action callback = null)
	{
		if (p_instance == null) {
			var o = Instantiate (Resources.Load ("CanvasFortune")) as GameObject;
			p_instance = o.GetComponent<Fortune> (); 
			p_instance.fortuneView.UpdateValues ();
		}
			
		p_instance.callbackSpinEnded = callback;

		p_instance.gameObject.SetActive (true);

		p_instance.fortuneView.Show();
		Audio.Play("screen_on");
	}

	public static LocalizationObjectReferences GetFortuneLolization ()
	{
		if (p_instance == null)
			return null;

		return  p_instance.gameObject.GetComponentsInChildren<LocalizationObjectReferences> (true) [0];
	}

	public static void CloseAndDestroy ()
	{
		if (p_instance == null)
			return;

		Destroy (p_instance.gameObject);
		p_instance = null;
	}

	static Fortune p_instance = null;

	[SerializeField]
	FortuneView fortuneView;

	/// <summary>
	/// Does nothing while the wheel is being dragged or spinning, or when canSpin is false, so the
	/// wheel cannot close in the middle of a spin.
	/// </summary>
	void Hide ()
	{
		if (isDraging || isSpinning || !canSpin)
			return;

		btnClose.onClick.RemoveListener (Hide);
		fortuneView.Hide (null);

		if (callbackSpinEnded != null)
			callbackSpinEnded ();

		Audio.Play("screen_off");
	}

	void OnEnable ()
	{
		OnSpinEnded += SpinEnd;
		OnSpinStarted += SpinStart;

		CheckDiscounts ();

		if (btnClose != null)
		{
			btnClose.onClick.AddListener (Hide);
		}		

		// In infinite mode, the weights of sectors 0, 2, 3 and 5 are set to zero for the base
		// draw.
		if(ProgressBase<ProgressManager>.instance.game.isInfinite)
		{
			weight[0] = 0;
			weight[2] = 0;
			weight[3] = 0;
			weight[5] = 0;
		}
	}

	void OnDisable ()
	{
		OnSpinEnded -= SpinEnd;
		OnSpinStarted -= SpinStart;
	}

	/// <summary>
	/// Turns the Discount sector worth 20 into a 1500-coin sector, switching child 1 off and child
	/// 2 on and keeping only the second image. Because its type changes, later calls find no match,
	/// so the swap happens once per instance.
	/// </summary>
	private void CheckDiscounts ()
	{
		if (DiscountCarsIsAvailable || ProgressBase<ProgressManager>.instance.game.boughtCars [3]) {//если активена скидка или все машины куплены !
			FortuneSector s = sectors.Find (s1 => s1.sectorType == FortuneSector.SectorType.Discount && s1.amount == 20);
			if (s != null) {
				s.transform.Find ("1").gameObject.SetActive (false);
				s.transform.Find ("2").gameObject.SetActive (true);

				s.sectorType = FortuneSector.SectorType.Coins;
				s.amount = 1500;
				if (s.imageToActivate.Length > 1) {
					var t = s.imageToActivate [1];
					s.imageToActivate = new GameObject[]{ t };
				}
			}
		}
	}

	public override void Update ()
	{
		base.Update ();
	}

	/// <summary>
	/// Lights only the winning sector's first image. A Discount win records the time and sets that
	/// sector's weight to zero, so it cannot come up again in this instance.
	/// </summary>
	void SpinEnd (int sectorNum)
	{
		sectors.ForEach (s => {
			if (s.imageToActivate.Length > 0)
				s.imageToActivate [0].SetActive (false);
		});

		if (sectors [sectorNum].imageToActivate.Length > 0)
			sectors [sectorNum].imageToActivate [0].SetActive (true);

		switch (sectors [sectorNum].sectorType) {
		case FortuneSector.SectorType.Coins:
			break;
		case FortuneSector.SectorType.Fuel:
			break;
		case FortuneSector.SectorType.Discount:
			PlayerPrefs.SetString ("DiscountCars", DateTime.Now.ToString (dateFormat, CultureInfo.InvariantCulture));
			PlayerPrefs.Save ();

			weight [sectorNum] = 0;
			break;
		}

		if (callbackSpinEnded != null)
			callbackSpinEnded ();

		fortuneView.UpdateValues ();

		SpinEndAnalytics (sectorNum);
	}

	void SpinStart ()
	{
	}

	public void SpinEndAnalytics (int sectorNum)
	{
	}

	/// <summary>
	/// The first spin on this device draws again until the sector is not 0, 7 or 8, then sets a
	/// flag so later spins use the base draw unchanged.
	/// </summary>
	public override int getRandomSector ()
	{
		if (!PlayerPrefs.HasKey ("FortuneFirstSpin")) {
			int i = base.getRandomSector ();

			while (i == 0 || i == 7 || i == 8)
				i = base.getRandomSector ();

			PlayerPrefs.SetInt ("FortuneFirstSpin", 1);
			return i;
		} else {
			return base.getRandomSector ();
		}
	}
}
