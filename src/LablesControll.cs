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


    public void ChangeHealthLable(float m)
    {

        HealthSlider.fillAmount = m;
    }

    public void ChangeHTurboLable(float m)
    {
        TurboSlider.fillAmount = m;
    }


    public void ChangeRocketsLable(float m)
    {

        RocketsLable.text = ((int)m) + "";
    }
}
