using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a cycling set of pictures. Each new one is wiped in diagonally onto a private writable
/// copy.
/// </summary>
[RequireComponent(typeof(RawImage))]
public class AnimatedRawImage: MonoBehaviour
{
    /// <summary>
    /// Order matters. GetXPos and GetYPos map TopLeft and TopRight onto the value two places
    /// earlier (GetYPos mirrored vertically), so reordering the values breaks the mapping.
    /// </summary>
    public enum AnimType
    {
        BottomLeft,
        BottomRight,
        TopLeft,
        TopRight
    }

    private RawImage rawImage;
    private Texture2D texture;

    private Texture2D[] textures;
    private int currentImage = -1;

    /// <summary>
    /// Drawing goes into a new ARGB32 copy, so the source asset is never written. GetPixels32 needs
    /// the source to be readable.
    /// </summary>
    private static AnimatedRawImage SetTexture(GameObject go, Texture2D texture)
    {
        var component = go.GetComponent<AnimatedRawImage>();
        if(component == null)
        {
            component = go.AddComponent<AnimatedRawImage>();
        }
        Color32[] pix = texture.GetPixels32();
        // The copy made by an earlier call is released before it is replaced.
        Destroy(component.texture);
        component.texture = new Texture2D(texture.width, texture.height, TextureFormat.ARGB32, false);
        component.texture.SetPixels32(pix);
        component.texture.Apply();
        // RequireComponent guarantees the RawImage exists once this component has been added.
        component.rawImage = component.GetComponent<RawImage>();
        component.rawImage.texture = component.texture;

        return component;
    }

    public static void Delete(GameObject go)
    {
        var component = go.GetComponent<AnimatedRawImage>();
        if(component != null)
        {
            Destroy(component.texture);
            Destroy(component);
        }
        // Deactivating the object also stops any running wipe coroutine.
        go.SetActive(false);
    }

    public static void SetAnimatedTextures(GameObject go, params Texture2D[] textures)
    {
        // Needs at least one texture. A single texture is shown still, and no coroutine starts.
        if(textures.Length == 0)
        {
            throw new Exception("Array of texture must be not null!");
        }

        var component = SetTexture(go, textures[0]);
        // A wipe started by an earlier call stops, so only one coroutine draws on the copy.
        component.StopAllCoroutines();

        component.textures = textures;

        component.gameObject.SetActive(true);

        if(textures.Length > 1)
        {
            component.StartCoroutine(component.Animating());
        }
    }

    private System.Collections.IEnumerator Animating()
    {
        while(true)
        {
            // Starts from -1, so the first wipe uses index 0.
            currentImage++;
            if(currentImage > textures.Length - 1)
            {
                currentImage = 0;
            }

            // The int overload excludes 4, giving 0 to 3, one per AnimType.
            AnimType type = (AnimType)UnityEngine.Random.Range(0, 4);
            yield return StartCoroutine(Diagonalic(type));
            yield return StartCoroutine(Wait());
        }
    }

    /// <summary>
    /// Counts fixed-step time. At a fixedDeltaTime of 0.02 the default 3 seconds takes 150 fixed
    /// updates.
    /// </summary>
    private System.Collections.IEnumerator Wait(float seconds = 3f)
    {
        while(seconds > 0)
        {
            seconds -= Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// Phase one paints anti-diagonals outward from the start corner. Phase two passes phase 1, which
    /// mirrors the coordinates toward the opposite corner.
    /// </summary>
    private System.Collections.IEnumerator Diagonalic(AnimType type)
    {
        {
            // Runs over the longer side, so a tall picture meets phase two without a gap; each
            // diagonal starts inside the width.
            int x = 0;
            while(x < Mathf.Max(texture.width, texture.height))
            {
                int i = Mathf.Min(x, texture.width - 1), j = x - i;
                while(i >= 0 && j <= texture.height)
                {
                    texture.SetPixel(GetXPos(i, type, 0), GetYPos(j, type, 0), textures[currentImage].GetPixel(GetXPos(i, type, 0), GetYPos(j, type, 0)));
                    i--;
                    j++;
                }
                texture.Apply();
                rawImage.texture = texture;
                // Pausing only every third diagonal keeps the wipe quick. A 300-pixel longer side
                // takes 100 fixed steps for phase one.
                if(x % 3 == 0)
                {
                    yield return new WaitForFixedUpdate();
                }
                x++;
            }
        }
        {
            int x = texture.width;
            while(x >= 0)
            {
                int i = x, j = 0;
                while(i >= 0 && j <= texture.height)
                {
                    texture.SetPixel(GetXPos(i, type, 1), GetYPos(j, type, 1), textures[currentImage].GetPixel(GetXPos(i, type, 1), GetYPos(j, type, 1)));
                    i--;
                    j++;
                }
                texture.Apply();
                rawImage.texture = texture;
                if(x % 3 == 0)
                {
                    yield return new WaitForFixedUpdate();
                }
                x--;
            }
        }
    }

    /// <summary>
    /// Unity's pixel (0,0) is bottom-left, so BottomLeft with phase 0 returns i unchanged. The Top
    /// types take the Bottom type's x and its y mirrored from the top.
    /// </summary>
    private int GetXPos(int i, AnimType type, int phase)
    {
        switch(type)
        {
            case AnimType.BottomLeft:
                return phase == 0 ? i : texture.width - i;
            case AnimType.BottomRight:
                return phase == 0 ? texture.width - i : i;
            case AnimType.TopLeft:
            case AnimType.TopRight:
                return GetXPos(i, (AnimType)((int)type - 2), phase);
            default:
                return 0;
        }
    }

    private int GetYPos(int j, AnimType type, int phase)
    {
        switch(type)
        {
            case AnimType.BottomLeft:
                return phase == 0 ? j : texture.height - j;
            case AnimType.BottomRight:
                return phase == 0 ? j : texture.height - j;
            case AnimType.TopLeft:
            case AnimType.TopRight:
                return texture.height - GetYPos(j, (AnimType)((int)type - 2), phase);
            default:
                return 0;
        }
    }
}
