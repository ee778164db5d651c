/*
 * Reports the Menu state on start, sends the Play and Shop buttons to scene loads, and opens the
 * daily bonus popup, automatically after half a second when one is available.
 */
using System.Collections;
using UnityEngine;

public class MenuModel : MonoBehaviour {
	public MenuView menuView;

	IEnumerator Start () {
		GameManager.instance.OnStateChange (GameManager.gameState.Menu);

		if(DailyBonus.isAvailable()) {
			float dt = 0.5f;
			// Unscaled time lets the delay finish even at time scale zero.
			while(dt > 0) {
				dt -= Time.unscaledDeltaTime;
				yield return null;
			}
			DailyBonusCanvasModel.Show();
		}
	}

	public void OnButtonPlayClick () {
		GameManager.instance.LoadLevel ("Levels", true);
	}

	public void OnButtonShopClick () {
		GameManager.instance.LoadLevel ("CarSelect", true);
	}

	public void ShowDailyBonus () {
		DailyBonusCanvasModel.Show();
	}
}
