/*
 * Detects 2D colliders entering this trigger and makes the parent's Water splash at this object's
 * x position.
 */
using UnityEngine;

public class WaterDetector : MonoBehaviour
{

    private Water _water;
    [HideInInspector]
    public float Density=100;

    private Water water
    {
        get
        {
            // Вычисляем воду лишь раз и сохраняем ссылку на нее
            if (_water == null) _water = transform.parent.GetComponent<Water>();

            return _water;
        }
    }


    void OnTriggerEnter2D(Collider2D Hit)
    {
        Rigidbody2D rb = Hit.GetComponentInParent<Rigidbody2D>();

        // Only colliders with a Rigidbody2D on themselves or an ancestor cause a splash; its
        // strength is y velocity / mass / Density, for example -10 / 2 / 100 = -0.05.
        if (rb != null)
            water.Splash(transform.position.x, rb.velocity.y / rb.mass / Density);
    }
}
