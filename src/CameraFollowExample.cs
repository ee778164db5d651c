/*
 * Each frame, centres the camera on the object tagged CarMain, keeping z at -10.
 */
using UnityEngine;

public class CameraFollowExample : MonoBehaviour {

    Transform Player;

    void Start() {
        Player = GameObject.FindGameObjectWithTag("CarMain").transform;
    }

    void Update() {
        transform.position = new Vector3(Player.position.x, Player.position.y, -10);
    }
}
