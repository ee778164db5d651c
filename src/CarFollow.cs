/*
 * Drives the camera that follows the car. Offset and zoom run once per frame after Update, and
 * Shake runs on each enemy-killed event from RaceManager.
 */
using UnityEngine;

public class CarFollow : FollowSystem
{
    private static CarFollow _instance = null;
    public static CarFollow instance
    {
        get
        {
            if (_instance == null)
            {
                // The result is cached once found. If no CarFollow exists, the search runs again
                // on every read until one appears.
                _instance = FindObjectOfType<CarFollow >();
            }
            return _instance;
        }
    }

    public Transform car;
    public Offset offset = new Offset();
    public Zoom zoom = new Zoom();

    public void StartFollow ()
    {
        // Shake is taken off first, so another call does not add it twice.
        RaceManager.instance.onEnemyKilledEvent -= Shake;
        RaceManager.instance.onEnemyKilledEvent += Shake;
        // Both tools take the car and the main camera at the time of this call.
        offset.Start(car, Camera.main);
        zoom.Start(car, Camera.main);
    }
    public void LateUpdate ()
    {
        // Nothing moves while the game is paused at time scale zero. Zoom is applied before
        // offset.
        if (Time.timeScale == 0) return;
        zoom.ZoomTool();
        offset.OffsetTool();
    }
    public void Shake ()
    {
        // The shake field comes from FollowSystem.
        shake.DoShake();
    }
    public void StopFollow ()
    {
        offset.Enabled = false;
        zoom.Enabled = false;
    }
}
