using UnityEngine;

public class Target : MonoBehaviour
{
    #region Public properties

    public Camera MyCam;

    #endregion

    #region Fields

    private UnityEngine.UI.Image sprit;

    private Vector3 buf;

    private float offsetX = 0f, offsetY = 0f;

    private float d = 0.0012f, r = 0.0016f, max = 0.06f;

    #endregion

    #region Methods

    private void Start()
    {
        Car2DWeaponModuleBase.TargetEvent += TargetDirect;

        if (this != null)
        {
            sprit = gameObject.GetComponent<UnityEngine.UI.Image>();
        }
    }

    private void OnDestroy()
    {
        Car2DWeaponModuleBase.TargetEvent -= TargetDirect;
    }

    private void TargetDirect(Vector2 trans)
    {
        if (sprit == null)
            return;

        if (trans != default(Vector2))
        {
            sprit.enabled = true;

            buf = MyCam.ScreenToWorldPoint(trans - new Vector2(0, 15));
            transform.position = buf;

            Anim();
        }
        else
        {
            sprit.enabled = false;
        }
    }

    private void Anim()
    {
        transform.position = buf + new Vector3(offsetX, offsetY);

        offsetX += d;
        offsetY += r;

        if (offsetX > max || offsetX < -max)
        {
            d = -d;
        }

        if (offsetY > max || offsetY < -max)
        {
            r = -r;
        }
    }

    #endregion
}
