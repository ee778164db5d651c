using UnityEngine;

// One sector of the wheel of fortune and its prize.
public class FortuneSector : MonoBehaviour
{
    public enum SectorType
    {
        Coins,
        Fuel,
        Discount
    }

    public SectorType sectorType;
    public int amount;
    // Lit when this sector wins.
    public GameObject[] imageToActivate = new GameObject[0];
}
