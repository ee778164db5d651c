/*
 * Exposes the health and turbo fill bars and the rocket count through a static instance set in
 * OnEnable, so the most recently enabled component receives the updates.
 */
using UnityEngine;
using UnityEngine.UI;

public class LablesControll : MonoBehaviour
{
    public Image HealthSlider;
    public Image TurboSlider;
    public Text RocketsLable;



    public static LablesControll instance
    {
        get
        {
            return _instance;
        }
    }

    void OnEnable()
    {
        _instance = this;
    }

    private static LablesControll _instance = null;


    public void ChangeHealthLable(float fill)
    {

        HealthSlider.fillAmount = fill;
    }

    public void ChangeHTurboLable(float fill)
    {
        TurboSlider.fillAmount = fill;
    }


    public void ChangeRocketsLable(float rockets)
    {

        // Fractional counts are truncated, so 2.9 shows as 2.
        RocketsLable.text = ((int)rockets) + "";
    }
}
