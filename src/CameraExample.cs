/*
 * On start, the object tagged CarMain and the main camera are passed to both the offset and zoom
 * settings.
 */
using UnityEngine;

public class CameraExample : FollowSystem
{
	public Offset offset = new Offset();
    public Zoom zoom = new Zoom();
    void Start () {
		offset.Start(GameObject.FindGameObjectWithTag("CarMain").transform, Camera.main);
        zoom.Start(GameObject.FindGameObjectWithTag("CarMain").transform, Camera.main);
    }
}
