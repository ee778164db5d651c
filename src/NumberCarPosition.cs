/*
 * Shows a tracked car's race place as an ordinal label that floats beside the car on screen. In
 * each LateUpdate during a race, it asks RaceManager for the place, writes the label and eases the
 * label toward a point offset from the car's screen position; before the start the text is empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class NumberCarPosition : MonoBehaviour
{

    public Transform target;
    public Camera _camera;
    public RectTransform _canvas;
    Text texts;
    Vector3 buf;
    float offsetX, offsetY;

    float d = 0.0012F;
    float r = 0.0016F;
    float max = 0.06F;

    // Use this for initialization
    void Start()
    {
        texts = GetComponent<Text>();
    }

    void TargetDirect(Vector2 screenPoint)
    {
        if (target == null)
            return;

        if (screenPoint != Vector2.zero)
        {

            // Adds 25 pixels right and up before converting to world space, so the label sits
            // beside the car instead of on it.
            buf = _camera.ScreenToWorldPoint(screenPoint + new Vector2(25f,25f));

            transform.position = Vector3.Lerp(transform.position, buf, Time.deltaTime * 6f);
            Anim();
        }

    }
    // Update is called once per frame
    public void LateUpdate()
    {
        if (RaceManager.instance.isStarted)
        {
            transform.localScale = Vector3.one;
            if (target != null)
            {
                int num = RaceManager.instance.checkPosition(target, false);
                if (num != -1)
                {
                    // A place of 0 is shown as 1st, and -1 deactivates this label's own object,
                    // after which LateUpdate stops running on it.
                    if (num == 0) num = 1;
                    string label = string.Empty;
                    if (num == 1)
                    {
                        label = num.ToString() + "st";
                    }else if (num == 2)
                    {
                        label = num.ToString() + "nd";
                    }
                    else if (num == 3)
                    {
                        label = num.ToString() + "rd";
                    }
                    else
                        label = num.ToString() + "th";
                    texts.text = label;
                }
                else
                    texts.gameObject.SetActive(false);
                TargetDirect(Camera.main.WorldToScreenPoint(target.position));
            }
        }
        else
        {
            texts.text = string.Empty;
        }
    }

    void Anim()
    {
        // offsetX and offsetY stay zero in this code, so this is a second lerp toward buf in the
        // same frame.
        transform.position = Vector3.Lerp(transform.position, buf + new Vector3(offsetX, offsetY), Time.deltaTime * 6f);
    }
}
