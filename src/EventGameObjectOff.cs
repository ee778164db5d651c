using UnityEngine;


public class EventGameObjectOff : MonoBehaviour
{

    public GameObject off;
    private void OnEnable()
    {
        if (off == null)
        { off = gameObject; }
        if (GetTimeNextPlayMinutes() <= 0 && GetTimeNextPlayHours() <= 0 && GetTimeNextPlayDay() <= 0 && GetTimeNextPlaySeconds() <= 0)
        {
            off.SetActive(false);
        }

    }
    int GetTimeNextPlayDay()
    {
        return (ProgressManager.instance.game.EsterEndTime - System.DateTime.UtcNow).Days;
    }
    int GetTimeNextPlayHours()
    {
        return (ProgressManager.instance.game.EsterEndTime - System.DateTime.UtcNow).Hours;
    }
    int GetTimeNextPlayMinutes()
    {
        return (ProgressManager.instance.game.EsterEndTime - System.DateTime.UtcNow).Minutes;
    }
    int GetTimeNextPlaySeconds()
    {
        return (ProgressManager.instance.game.EsterEndTime - System.DateTime.UtcNow).Seconds;
    }
}
