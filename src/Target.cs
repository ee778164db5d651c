/*
 * Places a crosshair image at the screen point sent by Car2DWeaponModuleBase.TargetEvent, hides it
 * when the point is (0,0), and wobbles it slightly on each event it receives.
 */
using UnityEngine;

public class Target : MonoBehaviour
{
    #region Public properties

    public Camera MyCam;

    #endregion

    #region Fields

    private UnityEngine.UI.Image image;

    private Vector3 aimPoint;

    private float offsetX = 0f, offsetY = 0f;

    private float stepX = 0.0012f, stepY = 0.0016f, max = 0.06f;

    #endregion

    #region Methods

    private void Start()
    {
        Car2DWeaponModuleBase.TargetEvent += TargetDirect;

        if (this != null)
        {
            image = gameObject.GetComponent<UnityEngine.UI.Image>();
        }
    }

    private void OnDestroy()
    {
        Car2DWeaponModuleBase.TargetEvent -= TargetDirect;
    }

    private void TargetDirect(Vector2 screenPoint)
    {
        if (image == null)
            return;

        if (screenPoint != default(Vector2))
        {
            image.enabled = true;

            // The aim is drawn 15 pixels below the reported screen point before conversion to
            // world space.
            aimPoint = MyCam.ScreenToWorldPoint(screenPoint - new Vector2(0, 15));
            transform.position = aimPoint;

            Anim();
        }
        else
        {
            image.enabled = false;
        }
    }

    /// <summary>
    /// Offsets move by 0.0012 and 0.0016 per call and reverse once past ±0.06, so x flips after
    /// about 51 calls; the wobble advances only as events arrive.
    /// </summary>
    private void Anim()
    {
        transform.position = aimPoint + new Vector3(offsetX, offsetY);

        offsetX += stepX;
        offsetY += stepY;

        if (offsetX > max || offsetX < -max)
        {
            stepX = -stepX;
        }

        if (offsetY > max || offsetY < -max)
        {
            stepY = -stepY;
        }
    }

    #endregion
}
