// Stand-in for the store billing behind InAppManager: unpaid. No price is known and every purchase fails with OnPurchaseError.
// Products are the game's InAppSettings.Purchases values (declared in src), taken as System.Enum; the enum name stands for the SKU.
// A test alone may set instance to a subclass that grants.
using System;

public class InAppManager
{
	static InAppManager _instance;
	public static InAppManager instance
	{
		get { return _instance ?? (_instance = new InAppManager()); }
		set { _instance = value; }
	}

	public static event Action<string, string, string> OnPurchaseSkuOrderDate;
	public static event Action<string, string, string> OnRestoreSkuOrderDate;
	public static event Action<string, string> OnPurchaseError;

	public virtual void InitPurchases() { }

	public virtual string GetPrice(Enum product) { return null; }

	public virtual void Purchase(Enum product, Action onSuccess)
	{
		if (OnPurchaseError != null) OnPurchaseError("Billing is not available", product.ToString());
	}
}
