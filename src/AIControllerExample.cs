/*
 * Sets up an AI-driven car. On Start it gathers the car's rigidbodies, passes them to the engine,
 * suspension and turbo modules through their AI initialisers, and then enables each module.
 * Coroutines can be started or stopped on this component through Courotine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AIControllerExample : MonoBehaviour, ICarControlls {

    [HideInInspector]
    public Car2DEngineModuleBase EngineModule = new Car2DEngineModuleBase();

    [HideInInspector]
    public Car2DSuspensionModuleBase SuspensionModule = new Car2DSuspensionModuleBase();

    [HideInInspector]
    public Car2DPowerModuleBase TurboModule = new Car2DPowerModuleBase();


    private void Init() {
        // Scans circle colliders on this object and its children. Only non-trigger ones with their
        // own Rigidbody2D count as wheels. all_rigs holds the root body first and then each wheel,
        // so the turbo module acts on the whole car.
        List<Rigidbody2D> wheels = new List<Rigidbody2D>();
        List<Transform> joints = new List<Transform>();
        List<Rigidbody2D> all_rigs = new List<Rigidbody2D>();
        all_rigs.Add(GetComponent<Rigidbody2D>());
        foreach (var v in GetComponentsInChildren<CircleCollider2D>()) {
            joints.Add(v.transform);
            if (!v.isTrigger && v.GetComponent<Rigidbody2D>() != null) {
                wheels.Add(v.GetComponent<Rigidbody2D>());
                all_rigs.Add(v.GetComponent<Rigidbody2D>());
            }
        }

        List<GameObject> bodyParts = new List<GameObject>();
        foreach (GameObject part in GameObject.FindGameObjectsWithTag("CarMainChild")) {
            if (part.name != "Body") {
                bodyParts.Add(part);
            }
        }

        EngineModule.InitAI(wheels, 1.0f);
        EngineModule.Enabled = true;
        SuspensionModule.InitAI(GetComponent<Rigidbody2D>(), wheels, 1.0f);
        SuspensionModule.Enabled = true;
        TurboModule.InitAI(all_rigs, 1.0f);
        TurboModule.Enabled = true;
    }

    void Start() {
        Init();
    }

    /// <summary>
    /// A null enumerator is ignored. With play false, Unity stops only a coroutine that was started
    /// from this same IEnumerator instance.
    /// </summary>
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
        
    }

    public void Accelerate(float direction) {

    }

    public void Rotate(float direction) {

    }

    public void Turbo(bool Use) {

    }

    public void Jump(bool Use) {

    }

    public void Fire() {

    }
}
