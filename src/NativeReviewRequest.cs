/*
 * Static review hooks: GetOsVersion returns 0 and RequestReview does nothing.
 */
using UnityEngine;

public class NativeReviewRequest
{
    public static float GetOsVersion()
    {
        return 0;
    }

    public static void RequestReview()
    {
    }
}
