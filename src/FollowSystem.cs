using System.Collections;
using UnityEngine;

// Camera tools for a following camera: Offset keeps the target at a fixed offset from the camera,
// Zoom widens the view as the target speeds up, and shake jolts the main camera.
public class FollowSystem : MonoBehaviour
{
    public CameraShake shake = new CameraShake();

    [System.Serializable]
    public class Offset
    {
        [HideInInspector]
        public bool Enabled;
        // Where the camera looks, relative to the target (ahead and above it).
        public Vector2 offset = new Vector2(6f, 2f);
        public float Smooth = 5f;

        private Transform target;
        private Camera cam;

        // Puts the camera at its place at once.
        public void Start(Transform _target, Camera _cam)
        {
            target = _target;
            cam = _cam;
            Enabled = true;
            cam.transform.position = Goal();
        }

        public void OffsetTool()
        {
            if (!Enabled)
                return;
            cam.transform.position = Vector3.Lerp(cam.transform.position, Goal(), Smooth * Time.deltaTime);
        }

        private Vector3 Goal()
        {
            return new Vector3(target.position.x + offset.x, target.position.y + offset.y, cam.transform.position.z);
        }
    }

    [System.Serializable]
    public class Zoom
    {
        [HideInInspector]
        public bool Enabled;
        // Orthographic size reached at TopSpeed; the size at Start is the size at rest.
        public float ZoomOnSpeed = 11f;
        public float TopSpeed = 40f;
        public float Smooth = 1f;

        private Rigidbody2D body;
        private Camera cam;
        private float baseSize;

        public void Start(Transform target, Camera _cam)
        {
            body = target.GetComponent<Rigidbody2D>();
            cam = _cam;
            baseSize = cam.orthographicSize;
            Enabled = true;
        }

        public void ZoomTool()
        {
            if (!Enabled)
                return;
            float size = Mathf.Lerp(baseSize, ZoomOnSpeed, body.velocity.magnitude / TopSpeed);
            cam.orthographicSize = Mathf.Lerp(cam.orthographicSize, size, Smooth * Time.deltaTime);
        }
    }

    [System.Serializable]
    public class CameraShake
    {
        public float Amplitude = 0.3f;
        public float Duration = 0.4f;

        public void DoShake()
        {
            _monoBehavior.instance.StartCoroutine(Shaking(Camera.main.transform));
        }

        // Each frame moves the camera by a fading random step and takes the step back next frame.
        IEnumerator Shaking(Transform cam)
        {
            for (float left = Duration; left > 0; left -= Time.deltaTime)
            {
                float power = Amplitude * left / Duration;
                Vector3 step = new Vector3(Random.Range(-power, power), Random.Range(-power, power), 0);
                cam.position += step;
                yield return null;
                cam.position -= step;
            }
        }
    }
}
