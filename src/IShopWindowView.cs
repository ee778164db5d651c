/// <summary>
/// The calls a shop window controller makes on its view: it switches panels, sets the fuel items
/// and refreshes the coin count.
/// </summary>
public interface IShopWindowView {

	void Init(IShopWindowController controller);
	void ShowCoins();
	void ShowFuel(bool isFull);
	void ShowMainPanel(bool isEnergyFull, int currency, bool isCoinsPanel);
	void HideMainPanel();
	void SetFirstFuelItem(bool isFull);
	void SetVideoWindow(bool turn);
	void SetFuelsButtonActive(bool active);
	void RefreshCoinsText(int count);
}
