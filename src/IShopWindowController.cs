/*
 * Shop window handlers: video rewards for coins or fuel, opening and closing panels, buying coins
 * or fuel by string index, and the infinite fuel purchase and its icon.
 */
using UnityEngine;

public interface IShopWindowController {
	
	void AddCoinsForVideo();
	void AddFuelForVideo();
	void OnCoinsButtonClick();
	void OnFuelButtonClick();
	void OnCloseButtonClick();
	void OnCloseVideoWindowButtonClick();
	void OnBuyCoinsClick(string index);
	void OnBuyFuelClick(string index);
	void OnBuyInfinityFuelClick();
	void SetInfinityIcon(bool b);
}
