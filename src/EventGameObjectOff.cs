/*
 * Each time the object is enabled, it hides a target (this object when none is set) if the end
 * time stored in game progress has passed.
 */
using UnityEngine;


public class EventGameObjectOff : MonoBehaviour
{

    public GameObject off;
    private void OnEnable()
    {
        if (off == null)
        { off = gameObject; }
        // All four parts come from the same end-minus-now difference, and all of them at zero or
        // below means the end time has been reached.
        if (GetMinutesLeft() <= 0 && GetHoursLeft() <= 0 && GetDaysLeft() <= 0 && GetSecondsLeft() <= 0)
        {
            off.SetActive(false);
        }

    }
    int GetDaysLeft()
    {
        return (ProgressManager.instance.game.EsterEndTime - System.DateTime.UtcNow).Days;
    }
    int GetHoursLeft()
    {
        return (ProgressManager.instance.game.EsterEndTime - System.DateTime.UtcNow).Hours;
    }
    int GetMinutesLeft()
    {
        return (ProgressManager.instance.game.EsterEndTime - System.DateTime.UtcNow).Minutes;
    }
    int GetSecondsLeft()
    {
        return (ProgressManager.instance.game.EsterEndTime - System.DateTime.UtcNow).Seconds;
    }
}
