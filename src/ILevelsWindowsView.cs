/*
 * Level window view that shows cup and star text, pack purchase and missing-cups prompts with
 * prices, and congratulation screens.
 */
using UnityEngine;

public interface ILevelsWindowsView {

	void Init(ILevelsController cont);
	void SetCupsStar(string cupsText , string starText);
	void ShowBuyPack (string price);
	void ShowNoCups (string needCups , string price);
	void ShowCongrats ();
	void ShowTurnireOpened ();
}
