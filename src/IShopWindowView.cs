using UnityEngine;

public interface IShopWindowView {

	void Init(IShopWindowController controller);
	void ShowCoins();
	void ShowFuel(bool isFull);
	void ShowMainPanel(bool isEnergyFull, int currency, bool isCoinsPanel = false);
	void HideMainPanel();
	void SetFirstFuelItem(bool isFull);
	void SetVideoWindow(bool turn);
	void RefreshFuelItems();
	void SetFuelsButtonActive(bool active);
	void RefreshCoinsText(int count);
}
