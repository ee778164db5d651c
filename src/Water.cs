using UnityEngine;

// A water surface of Nodes points spread over Width from this object's position: a splash pushes
// the nearest point, and the points swing back on springs and pass the wave to their neighbours.
public class Water : MonoBehaviour
{
    public float Width = 20f;
    public int Nodes = 40;
    public float Spring = 0.02f;
    public float Damping = 0.04f;
    public float Spread = 0.05f;

    [HideInInspector]
    public float[] heights;
    private float[] velocities;

    void Awake()
    {
        heights = new float[Nodes];
        velocities = new float[Nodes];
    }

    public void Splash(float xpos, float velocity)
    {
        int i = Mathf.Clamp(Mathf.RoundToInt((xpos - transform.position.x) / Width * (Nodes - 1)), 0, Nodes - 1);
        velocities[i] += velocity;
    }

    void FixedUpdate()
    {
        for (int i = 0; i < Nodes; i++)
        {
            velocities[i] += -Spring * heights[i] - velocities[i] * Damping;
            heights[i] += velocities[i];
        }
        for (int i = 0; i < Nodes; i++)
        {
            if (i > 0)
                velocities[i - 1] += Spread * (heights[i] - heights[i - 1]);
            if (i < Nodes - 1)
                velocities[i + 1] += Spread * (heights[i] - heights[i + 1]);
        }
    }
}
