/*
 * Holds the in-app product identifiers and maps each Purchases value to its store identifier and
 * to a display price. One shared instance is loaded lazily from a Resources asset, or created in
 * memory with the field defaults if no asset is found. GetDefaultPrice calls GetSKU first, so a
 * price stored in PlayerPrefs under that identifier takes precedence over the PriceConfig
 * fallback. GetAllSKU returns every identifier as one list.
 */
using UnityEngine;

public class InAppSettings : ScriptableObject
{
	private static InAppSettings _instance = null;
	
	private const string ISNSettingsAssetName 		= "InAppSettings";
	private const string ISNSettingsPath  				= "Scripts/In-App/Resources";
	private const string ISNSettingsAssetExtension 	= ".asset";
	
	public string Base64KeyAndroid = "YOUR_GOOGLE_PLAY_LICENSE_KEY";
	
	/// <summary>
	/// Unity serializes these public fields, so values stored in a loaded settings asset replace
	/// the initializers written here.
	/// </summary>
	public string Moneytier1 = "com.selrinex.mtc.coinstier1";
	public string Moneytier2 = "com.selrinex.mtc.coinstier2";
	public string Moneytier3 = "com.selrinex.mtc.coinstier3";
	public string Moneytier4 = "com.selrinex.mtc.coinstier4";
	
	public string OpenAllLevelsIOS = "com.selrinex.mtc.unlockalllevels";
	public string OpenAllLevelsAnd = "com.selrinex.mtc.openalllevels";
	
	public string CarAlianAnd = "com.selrinex.mtc.car";
	public string CarAlianIOS = "com.selrinex.mtc.car.alien";
	public string CarAlianDisc = "com.lorvizo.mtc.cardiscount";
	
	public string CarDragon = "com.lorvizo.car2";
	public string CarDragonDisc = "com.lorvizo.mtc.car2discount";
	
	public string UnlimitedFuel = "com.selrinex.mtc.unlimitedfuel";
	public string Megapack = "com.selrinex.mtc.megapack";
	
	//Apple Products
	public System.Collections.Generic.List<string> nonConsumable = new System.Collections.Generic.List<string>();
	
	public static InAppSettings instance {
		get {
			// The lookup runs only until an instance is held, and every later call returns that
			// same object, including a created fallback.
			if(_instance == null) {
				_instance = Resources.Load(ISNSettingsAssetName) as InAppSettings;
				if(_instance == null)		{
					// If not found, autocreate the asset object.
					_instance = CreateInstance<InAppSettings>();
				}
			}
			return _instance;
		}
	}

	/// <summary>
	/// Returns the PlayerPrefs string stored under the product's identifier when that key exists,
	/// otherwise a PriceConfig default. For example, Moneytier1 with no stored key returns the
	/// currency coinsPack2DefaultPrice, because tiers 1 to 4 map to packs 2 to 5.
	/// </summary>
	public string GetDefaultPrice(Purchases purch)
	{
		string sku = GetSKU(purch);
		if ( PlayerPrefs.HasKey(sku))
		{
			return PlayerPrefs.GetString(sku);
		}
		else
		{
			switch (purch)
			{
				case Purchases.Moneytier1:
					return PriceConfig.instance.currency.coinsPack2DefaultPrice;
				case Purchases.Moneytier2:
					return PriceConfig.instance.currency.coinsPack3DefaultPrice;
				case Purchases.Moneytier3:
					return PriceConfig.instance.currency.coinsPack4DefaultPrice;
				case Purchases.Moneytier4:
					return PriceConfig.instance.currency.coinsPack5DefaultPrice;
				// Both platform variants share one default price, and the two Alian car cases
				// below do the same.
				case Purchases.OpenAllLevelsIOS:
				case Purchases.OpenAllLevelsAnd:
					return PriceConfig.instance.levelsGallery.openAllDefaultPrice;
				case Purchases.CarAlianAnd: 
				case Purchases.CarAlianIOS:
					return PriceConfig.instance.carPrices.car3DefaultPrice;
				case Purchases.CarAlianDisc:
					return PriceConfig.instance.carPrices.car3DiscPrice;
				case Purchases.CarDragon:
					return PriceConfig.instance.carPrices.car4DefaultPrice;
				case Purchases.CarDragonDisc:
					return PriceConfig.instance.carPrices.car4DicsPrice;
				case Purchases.UnlimitedFuel:
					return PriceConfig.instance.energy.fuelPack5DefaultPrice;
				// Megapack has no PriceConfig entry, so it returns a fixed literal.
				case Purchases.Megapack:
					return "$8.00";
			}
		}
		// Reached only for a value that no case matches, such as an int cast to Purchases outside
		// 0 to 12.
		return null;
	}
	
	/// <summary>
	/// Reads the matching public field, so changing a field in the asset changes the identifier
	/// returned here.
	/// </summary>
	public string GetSKU(Purchases purch)
	{
		switch (purch)
		{
			case Purchases.Moneytier1:
				return Moneytier1;	
			case Purchases.Moneytier2:
				return Moneytier2;
			case Purchases.Moneytier3:
				return Moneytier3;
			case Purchases.Moneytier4:
				return Moneytier4;
			case Purchases.OpenAllLevelsIOS:
				return OpenAllLevelsIOS;
			case Purchases.OpenAllLevelsAnd:
				return OpenAllLevelsAnd;
			case Purchases.CarAlianAnd: 
				return CarAlianAnd;
			case Purchases.CarAlianIOS:
				return CarAlianIOS;
			case Purchases.CarDragon: 
				return CarDragon;
			case Purchases.UnlimitedFuel:
				return UnlimitedFuel;
			case Purchases.CarAlianDisc:
				return CarAlianDisc;
			case Purchases.CarDragonDisc:
				return CarDragonDisc;
			case Purchases.Megapack:
				return Megapack;
		}
		return null;
	}
	
	/// <summary>
	/// Builds a new list of all 13 identifiers on each call, with iOS and Android variants
	/// included. Its order differs from the enum order, so a list index is not a Purchases value.
	/// </summary>
	public System.Collections.Generic.List<string> GetAllSKU(){
		System.Collections.Generic.List<string> skus = new System.Collections.Generic.List<string>();
		skus.Add(Moneytier1);
		skus.Add(Moneytier2);
		skus.Add(Moneytier3);
		skus.Add(Moneytier4);
		
		skus.Add(OpenAllLevelsIOS);
		skus.Add(OpenAllLevelsAnd);
		skus.Add(CarAlianAnd);
		skus.Add(CarAlianIOS);
		skus.Add(CarDragon);
		skus.Add(CarAlianDisc);
		skus.Add(CarDragonDisc);
		skus.Add(UnlimitedFuel);
		skus.Add(Megapack);
		return skus;
	}
	
	
	/// <summary>
	/// Members are numbered 0 to 12 in declaration order.
	/// </summary>
	public enum Purchases:int
	{
		Moneytier1,
		Moneytier2,
		Moneytier3,
		Moneytier4,
		OpenAllLevelsIOS,
		OpenAllLevelsAnd,
		CarAlianAnd,
		CarAlianIOS,
		CarAlianDisc,
		CarDragon,
		CarDragonDisc,
		UnlimitedFuel,
		Megapack
		
	}
	
}
