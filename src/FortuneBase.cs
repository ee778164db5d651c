/*
 * Update turns the wheel at a constant speed while isFakeSpining is set. Once it is cleared,
 * Update picks a sector and eases onto it over stopTime seconds. isSpinning stays true until the
 * wheel lands.
 */
using System;
using UnityEngine;

// Wheel of fortune: DoFakeSpin turns the wheel until isFakeSpining is cleared (the Stop button),
// then it slows down onto a sector drawn by weight and reports it through OnSpinEnded.
public class FortuneBase : MonoBehaviour
{
    // Chance of each sector, in sector order.
    public float[] weight = new float[] { 1, 1, 1, 1, 1, 1, 1, 1, 1 };
    public Transform wheel;
    public float spinSpeed = 720f;
    public float stopTime = 2f;

    [HideInInspector] public bool isDraging;
    [HideInInspector] public bool isSpinning;
    [HideInInspector] public bool canSpin = true;
    [HideInInspector] public bool isFakeSpining;

    public event Action OnSpinStarted;
    public event Action<int> OnSpinEnded;

    private float angle;
    private float stopFrom;
    private float stopTo;
    private float stopTimer;
    private int sector;

    public void DoFakeSpin()
    {
        isFakeSpining = true;
        isSpinning = true;
        // A negative timer means the stop target is not chosen yet, so the first stopping frame
        // picks it.
        stopTimer = -1f;
        if (OnSpinStarted != null)
            OnSpinStarted();
    }

    public virtual void Update()
    {
        if (!isSpinning)
            return;

        if (isFakeSpining)
        {
            angle += spinSpeed * Time.deltaTime;
        }
        else
        {
            if (stopTimer < 0f)
            {
                sector = getRandomSector();
                stopFrom = angle;
                // Two full turns plus the forward distance to the sector's angle, so the wheel
                // always keeps turning forward. With 9 sectors, sector 2 sits at 80°, so from an
                // angle of 100 the target is 100+720+340=1160.
                stopTo = angle + 720f + Mathf.Repeat(sector * 360f / weight.Length - angle, 360f);
                stopTimer = 0f;
            }
            stopTimer += Time.deltaTime;
            float t = Mathf.Clamp01(stopTimer / stopTime);
            // Ease-out: the wheel moves fastest at the start and slows to a halt at t = 1.
            angle = Mathf.Lerp(stopFrom, stopTo, 1f - (1f - t) * (1f - t));
            if (t >= 1f)
            {
                isSpinning = false;
                if (OnSpinEnded != null)
                    OnSpinEnded(sector);
            }
        }

        if (wheel != null)
            wheel.localRotation = Quaternion.Euler(0f, 0f, -angle);
    }

    public virtual int getRandomSector()
    {
        float total = 0f;
        foreach (float w in weight)
            total += w;

        float r = UnityEngine.Random.Range(0f, total);
        for (int i = 0; i < weight.Length; i++)
        {
            // Subtracts each weight in turn until r fits, and skips zero-weight sectors even when
            // r is 0. With weights 1,2 and r=2.5, r drops to 1.5 and fits sector 1.
            if (weight[i] > 0f && r <= weight[i])
                return i;
            r -= weight[i];
        }
        return 0;
    }
}
