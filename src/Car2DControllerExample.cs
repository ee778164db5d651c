/*
 * Drives a player car from keyboard input. Update reads the axes and keys and forwards them
 * through the ICarControlls methods to the engine, suspension, turbo and jump modules, and X fires
 * the weapon module. Init always sets up the skin and ghost modules, but it initialises the
 * driving modules and starts ghost recording only when WriteGhost is set. A serializable skin type
 * holding body and wheel skins is declared alongside.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Car2DControllerExample : MonoBehaviour, ICarControlls {
    public bool WriteGhost = false;

    [HideInInspector]
    public Car2DEngineModuleBase EngineModule = new Car2DEngineModuleBase();
    [HideInInspector]
    public Car2DSuspensionModuleBase SuspensionModule = new Car2DSuspensionModuleBase();
    [HideInInspector]
    public Car2DHealthModuleBase HealthModule = new Car2DHealthModuleBase();
    [HideInInspector]
    public Car2DPowerModuleBase TurboModule = new Car2DPowerModuleBase();
    [HideInInspector]
    public Car2DPowerModuleBase JumpModule = new Car2DPowerModuleBase();

    [HideInInspector]
    public Car2DPowerModuleBase NitrousOxideModule = new Car2DPowerModuleBase();
    [HideInInspector]
    public Car2DGhostModuleBase GhostModule = new Car2DGhostModuleBase();
    [HideInInspector]
    public Car2DSkinerModule SkinerModule = new Car2DSkinerModule();
    [HideInInspector]
    public Car2DWeaponModuleBase WeaponModule = new Car2DWeaponModuleBase();

    /// <summary>
    /// Each flag is set while its axis is past the 0.5 dead zone, so leaving the zone sends a
    /// single zero command instead of one every frame. Both start true, so the first idle frame
    /// sends that zero.
    /// </summary>
    private bool key_v = true;
    private bool key_h = true;

    private void Init() {
        List<Rigidbody2D> wheels = new List<Rigidbody2D>();
        List<Transform> joints = new List<Transform>();
        List<Rigidbody2D> all_rigs = new List<Rigidbody2D>();
        all_rigs.Add(GetComponent<Rigidbody2D>());
        // Takes only non-trigger circle colliders that have their own Rigidbody2D. Their
        // transforms go to the ghost as joints and their bodies become wheels. all_rigs lists the
        // root body first and then every wheel, for the power modules.
        foreach (var v in GetComponentsInChildren<CircleCollider2D>()) {
            if (!v.isTrigger && v.GetComponent<Rigidbody2D>() != null) {
                joints.Add(v.transform);
                wheels.Add(v.GetComponent<Rigidbody2D>());
                all_rigs.Add(v.GetComponent<Rigidbody2D>());
            }
        }

        List<GameObject> bodyParts = new List<GameObject>();
        SkinerModule.Init(3, 0, 0, 0, 0);
        GhostModule.Init(joints, transform, "1_0_" + name.LastIndexOf(name), 1, 1, 1);
        bodyParts.Add(SkinerModule.BodySkin.BodySprites.gameObject);
        bodyParts.Add(GameObject.Find("Hull"));
        // Without WriteGhost, only the skin and ghost are set up. The driving and health modules
        // are neither initialised nor enabled here.
        if (!WriteGhost)
            return;
        EngineModule.Init(wheels);
        SuspensionModule.Init(gameObject.GetComponent<Rigidbody2D>(), wheels);
        TurboModule.Init(all_rigs);
        JumpModule.Init(all_rigs);
        WeaponModule.Init(transform);
        // Health gets the skin's CheckBodyDetail and the parts list, which holds the body sprite
        // object and the scene object named Hull.
        HealthModule.Init(SkinerModule.BodySkin.CheckBodyDetail, bodyParts);

        SuspensionModule.Enabled = true;
        EngineModule.Enabled = true;
        HealthModule.Enabled = true;
        TurboModule.Enabled = true;
        JumpModule.Enabled = true;
        WeaponModule.Enabled = true;
        GhostModule.StartRecording();
    }

    void Start() {
        Init();
    }

    public void Courotine(IEnumerator _courotine, bool play = true) {

        if (_courotine == null)
            return;

        if (play) {
            StartCoroutine(_courotine);
        }
        else {
            StopCoroutine(_courotine);
        }
    }

    void FixedUpdate() {
        // Draws a one-unit line along the car's local x axis. sin(90-z) and cos(90-z) equal cos z
        // and sin z, so at z of 0 the line ends at (x+1, y, 0) and at z of 90 it ends at (x, y+1,
        // 0).
        Debug.DrawLine(transform.position, new Vector3(
        transform.position.x + Mathf.Sin(Mathf.Deg2Rad * (90 - transform.rotation.eulerAngles.z)), transform.position.y + Mathf.Cos(Mathf.Deg2Rad * (90 - transform.rotation.eulerAngles.z)), 0));
    }

    // Keys are read once a rendered frame, where GetKeyDown holds, whatever the physics steps.
    void Update() {
        UpdateKeys();
    }

    void UpdateKeys() {
        float horizontalAxis = Input.GetAxis("Horizontal");
        if (Mathf.Abs(horizontalAxis) > 0.5f) {
            // The horizontal sign is inverted, so an axis of 0.8 sends Rotate(-1) and -0.8 sends
            // Rotate(1). If the axis then drops to 0.3, the next frame sends Rotate(0) once.
            Rotate(-1f * Mathf.Sign(horizontalAxis));
            key_h = true;
        }
        else if (key_h) {
            Rotate(0);
            key_h = false;
        }

        float axisY = Input.GetAxis("Vertical");
        if (Mathf.Abs(axisY) > 0.5f) {
            Accelerate(Mathf.Sign(axisY));
            key_v = true;
        }
        else if (key_v) {
            Accelerate(0);
            key_v = false;
        }

        // Turbo is sent every frame, true while Shift is held, so the module always receives the
        // current key state.
        if (Input.GetKey(KeyCode.LeftShift)) {
            Turbo(true);
        }
        else {
            Turbo(false);
        }

        // GetKeyDown holds only in the frame Space is pressed, so Jump(true) goes out once per
        // press and Jump(false) goes out in every other frame.
        if (Input.GetKeyDown(KeyCode.Space)) {
            Jump(true);
        }
        else {
            Jump(false);
        }

        if (Input.GetKeyDown(KeyCode.X)) {
            WeaponModule.Fire();
        }
    }

    public void Accelerate(float direction) {
        EngineModule.Move(direction);
    }

    public void Rotate(float direction) {
        SuspensionModule.Rotate(direction);
    }

    public void Turbo(bool Use) {
        TurboModule.UsePower(Use);
    }

    public void Jump(bool Use) {
        JumpModule.UsePower(Use);
    }

    public void Fire() {

    }
}

/// <summary>
/// Serializable lets Unity store this skin module on a component, while HideInInspector keeps the
/// body and wheel skins out of the inspector.
/// </summary>
[System.Serializable]
public class Car2dExampleSkinerModule : Car2DSkinerModuleBase {
    [HideInInspector]
    public Body BodySkin = new Body();
    [HideInInspector]
    public Wheels WheelsSkin = new Wheels();
}
