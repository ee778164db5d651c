/*
 * Forces fixed or minimum upgrade values onto the first five entries of ProgressManager's car
 * upgrade array and saves them. A lazily created singleton makes it reachable without scene setup.
 * UpdateSettings runs on Start and again on each CarSelectView.TempRefresh, so the forced values
 * are reapplied every time.
 */
using UnityEngine;

public class CarsDefaultUpgrades : MonoBehaviour
{
    private static CarsDefaultUpgrades _instance = null;
    /// <summary>
    /// The first access creates a new GameObject carrying this component. A copy placed in a scene
    /// is not registered, because only this getter assigns _instance.
    /// </summary>
    public static CarsDefaultUpgrades instance
    {
        get  
        {
            if (_instance == null)
            {
                _instance = new GameObject("DarDefaults").AddComponent<CarsDefaultUpgrades>(); 
            }
            return _instance;
        }

    }

    public ProgressManager.CarUpgrades[] CarUpgrades;
    
    public void Start() {
        this.UpdateSettings();
    }

    /// <summary>
    /// Each case targets one array index, and indices above 4 are untouched. Cases 1 and 4 only
    /// raise values below a floor: on car 1, 1 wheel becomes 2 while 3 stays 3. Cases 2 and 3
    /// overwrite with fixed values whatever was bought. Each listed car gets active colour -1.
    /// Decal and ram skin arrays need at least four entries.
    /// </summary>
    public void UpdateSettings()
    {
        CarUpgrades = ProgressManager.instance.cars;
        for (int i =0; i< CarUpgrades.Length;i++)
        {
            switch (i)
            {
                case 0:

                    CarUpgrades[i].activeColor = -1;
                    break;
                case 1:

                    CarUpgrades[i].activeColor = -1;
                    CarUpgrades[i].boughtDecals[3] = true;
                    CarUpgrades[i].activeDecal = 3;

                    if (CarUpgrades[i].boughtWeapons < 2)
                        CarUpgrades[i].boughtWeapons = 2;

                    if (CarUpgrades[i].boughtWheels < 2)
                        CarUpgrades[i].boughtWheels = 2;

                    if (CarUpgrades[i].boughtAbsorbers < 2)
                        CarUpgrades[i].boughtAbsorbers = 2;

                    break;
                case 2: //      Alien 

                    CarUpgrades[i].activeColor = -1;
                    CarUpgrades[i].boughtAbsorbers = 6;
                    CarUpgrades[i].boughtDecals[3] = true;
                    CarUpgrades[i].activeDecal = 3;
                    CarUpgrades[i].boughtWeapons = 6;
                    CarUpgrades[i].boughtWheels = 6;
                    CarUpgrades[i].engineActLev = 6;
                    CarUpgrades[i].nitroActLev = 6;
                    CarUpgrades[i].armorActLev = 6;
                    CarUpgrades[i].ramSkiner[0] = 1;
                    CarUpgrades[i].ramSkiner[1] = 1;
                    CarUpgrades[i].ramSkiner[2] = 1;
                    CarUpgrades[i].ramSkiner[3] = 1;
                    break;
                case 3: //      Dragon 

                    CarUpgrades[i].activeColor = -1;
                    CarUpgrades[i].boughtAbsorbers = 6;
                    CarUpgrades[i].boughtDecals[3] = true;
                    CarUpgrades[i].activeDecal = 3;
                    CarUpgrades[i].boughtWeapons = 6;
                    CarUpgrades[i].boughtWheels = 6;
                    CarUpgrades[i].engineActLev = 6;
                    CarUpgrades[i].nitroActLev = 6;
                    CarUpgrades[i].armorActLev = 6;
                    CarUpgrades[i].ramSkiner[0] = 1;
                    CarUpgrades[i].ramSkiner[1] = 1;
                    CarUpgrades[i].ramSkiner[2] = 1;
                    CarUpgrades[i].ramSkiner[3] = 1;
                    break;
                case 4:

                    CarUpgrades[i].activeColor = -1;

                    if (!CarUpgrades[i].boughtDecals[3]) { CarUpgrades[i].boughtDecals[3] = true; }
                    if(CarUpgrades[i].activeDecal<3) { CarUpgrades[i].activeDecal = 3; }

                    if (CarUpgrades[i].boughtWeapons < 4) { CarUpgrades[i].boughtWeapons = 4; }

                    if (CarUpgrades[i].boughtWheels < 4) { CarUpgrades[i].boughtWheels = 4; }
                    if (CarUpgrades[i].activeWheel<4) { CarUpgrades[i].activeWheel = 4; }

                    if (CarUpgrades[i].boughtAbsorbers < 4) { CarUpgrades[i].boughtAbsorbers = 4; }

                    if (CarUpgrades[i].engineActLev < 4) { CarUpgrades[i].engineActLev = 4; }

                    if (CarUpgrades[i].nitroActLev < 4) { CarUpgrades[i].nitroActLev = 4; }

                    if (CarUpgrades[i].armorActLev < 4) { CarUpgrades[i].armorActLev = 4; }

                    break;

            }
        }
        // Saves the car upgrade data after every run, even when no value changed.
        ProgressManager.instance.Save(ProgressManager.SaveType.CarUpgrades);
    }
}
