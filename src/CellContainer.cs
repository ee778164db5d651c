/*
 * Drives one level cell of a gallery: it reports its fixed pack and level numbers, shows the
 * locked, opened, complete, star and cup markers through SetState, and turns a press into a
 * delayed callback. A pointer down scales the cell up and records the pointer's x position. A
 * pointer up scales it back and, if the pointer moved at most 5 pixels horizontally, calls the
 * callback given to Init 0.2 s later with (Pack, Level).
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

[SelectionBase]
public class CellContainer : MonoBehaviour,
                               IPointerDownHandler, IPointerUpHandler
{
    /// <summary>
    /// Values start at 1, so Pack returns 1 to 6 and Level 1 to 12 with no offset applied.
    /// </summary>
    private enum packInGallery
    {
        _1 = 1,
        _2 = 2,
        _3 = 3,
        _4 = 4,
        _5 = 5,
        _6 = 6
    }

    private enum levelInPack
    {
        _1 = 1,
        _2,
        _3,
        _4,
        _5,
        _6,
        _7,
        _8,
        _9,
        _10,
        _11,
        _12
    }

    [SerializeField]
    private packInGallery packNumber;
    [SerializeField]
    private levelInPack levelNumber;

    [SerializeField]
    private GameObject opened, locked, active, complete, star, cup;
    [SerializeField]
    private RawImage avatarFB;

    public int Pack { get { return (int)packNumber; } }
    public int Level { get { return (int)levelNumber; } }

    /// <summary>
    /// Builds a new list on every read, holding the RectTransforms of the opened and active objects
    /// in that order.
    /// </summary>
    public List<RectTransform> ObjectsForAnimation
    {
        get
        {
            return new List<RectTransform>()
            {
                opened.GetComponent<RectTransform>(),
                active.GetComponent<RectTransform>()
            };
        }
    }

    private Action<int, int> click;

    public void Init(Action<int, int> _click)
    {
        click = _click;
    }

    public void SetActive(bool active)
    {
        this.active.SetActive(active);
    }

    private void Awake()
    {
        if (avatarFB != null)
            avatarDefaultPositionY = avatarFB.GetComponent<RectTransform>().localPosition.y;
    }

    /// <summary>
    /// Each marker follows its flag directly, and a missing reference logs an error while the
    /// remaining markers are still set. The avatar is placed by the complete object's own active
    /// state: with a default y of 40, a complete cell puts it at 40 and any other cell at 20.
    /// </summary>
    public void SetState(bool locked, bool complete = false, bool star = false, bool cup = false)
    {
        // Set elements active on complete
        if (opened != null && this.complete != null)
            opened.SetActive(!locked);
        else
            Debug.LogError("Not all object all references!!!");

        if (this.locked != null)
            this.locked.SetActive(locked);
        else
            Debug.LogError("Not all object all references!!!");


        if (this.complete != null)
            this.complete.SetActive(complete);
        else
            Debug.LogError("Not all object all references!!!");

        if (this.star != null)
            this.star.SetActive(star);
        else
            Debug.LogError("Not all object all references!!!");

        if (this.cup != null)
            this.cup.SetActive(cup);
        else
            Debug.LogError("Not all object all references!!!");

        if (avatarFB != null)
        {
            Vector3 up = new Vector3(avatarFB.GetComponent<RectTransform>().localPosition.x, avatarDefaultPositionY);
            Vector3 down = new Vector3(avatarFB.GetComponent<RectTransform>().localPosition.x, avatarDefaultPositionY - 20);
            avatarFB.GetComponent<RectTransform>().localPosition = this.complete.activeSelf ? up : down;
        }
        else
            Debug.LogError("Not all object all references!!!");
    }

    private float posX;

    public void OnPointerDown(PointerEventData eventData)
    {
        OnPress(true);
        // Kept for OnPointerUp, which treats the release as a tap only when the horizontal travel
        // since this press is within 5 pixels.
        posX = eventData.position.x;
    }

    IEnumerator ru()
    {
        yield return new WaitForSeconds(0.2f);
        if (click != null)
            click.Invoke(Pack, Level);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        OnPress(false);

        if (Mathf.Abs(posX - eventData.position.x) <= 5)
            StartCoroutine("ru");
    }

    Transform scaleTarget;
    Vector3 mScale;
    bool mStarted;

    /// <summary>
    /// Guarded by mStarted because OnPress may call it before Unity does, so the resting scale is
    /// captured only once.
    /// </summary>
    void Start()
    {
        if (!mStarted)
        {
            mStarted = true;
            if (scaleTarget == null) scaleTarget = transform;
            mScale = scaleTarget.localScale;
        }
    }

    /// <summary>
    /// Replaced in Awake by the avatar's starting local y when an avatar is assigned.
    /// </summary>
    private float avatarDefaultPositionY = -1000f;

    Vector2 pressedScale = new Vector2(1.1f, 1.1f);
    float scaleDuration = 0.05f;

    void OnPress(bool isPressed)
    {
        if (enabled)
        {
            if (!mStarted) Start();
            // The pressed scale is the resting scale times 1.1 on x and y with z kept, so (1,1,1)
            // becomes (1.1,1.1,1); a release tweens back to the resting scale, and both tweens
            // take 0.05 s.
            TweenScale.Begin(scaleTarget.gameObject, scaleDuration, isPressed ?
                Vector3.Scale(mScale, new Vector3(pressedScale.x, pressedScale.y, 1f)) : mScale).method = UITweener.Method.EaseInOut;
        }
    }
}
