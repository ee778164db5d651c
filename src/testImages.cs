/*
 * Cycles a RawImage through the source textures in order, wiping each one in over the previous
 * picture. Start builds a working texture sized from the first source and runs Diagonalic back to
 * back forever. Each pass advances currentImage, picks a random corner, and copies source pixels
 * along anti-diagonals into the shared working texture. It uploads and reassigns that texture
 * after each diagonal. GetXPos and GetYPos turn diagonal indices into pixel coordinates for the
 * chosen corner and phase. TopDown, BottomUp, ChangeImage1 and ChangeImage2 are other wipes that
 * share currentImage and draw into whatever Texture2D the RawImage holds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class testImages: MonoBehaviour
{
    /// <summary>
    /// Same order rule as AnimatedRawImage.AnimType: TopLeft and TopRight map to the value two
    /// places earlier, with y mirrored from the top.
    /// </summary>
    public enum AnimType
    {
        BottomLeft,
        BottomRight,
        TopLeft,
        TopRight
    }

    public RawImage image;
    /// <summary>
    /// Sources are read with GetPixel at the working texture's coordinates, and Start sizes that
    /// texture from textures[0].
    /// </summary>
    public Texture2D[] textures;
    /// <summary>
    /// Starting at -1 lets the first increment in a wipe select index 0.
    /// </summary>
    private int currentImage = -1;

    /// <summary>
    /// Working copy every wipe paints into. Start creates it, and the other wipes replace it with
    /// image.texture.
    /// </summary>
    private Texture2D texture;

    private IEnumerator Start()
    {
        // This 64x64 texture shows only until Diagonalic assigns texture after its first diagonal.
        image.texture = new Texture2D(64, 64, TextureFormat.ARGB32, false);
        // An empty textures array makes textures[0] throw here, before any wipe starts.
        texture = new Texture2D(textures[0].width, textures[0].height, TextureFormat.ARGB32, false);
        while(true)
        {
            // Yielding the started coroutine waits for the whole wipe, so wipes never overlap on
            // texture.
            yield return StartCoroutine(Diagonalic());
        }
    }

    private IEnumerator TopDown()
    {
        // The index wraps, so three textures give 0, 1, 2, 0 and so on.
        currentImage++;
        if(currentImage > textures.Length - 1)
        {
            currentImage = 0;
        }
        // The 'as' cast yields null if the RawImage holds some other Texture kind.
        texture = image.texture as Texture2D;
        // Each step copies one full row and then yields, moving from the top row downward.
        for(int y = texture.height; y >= 0; y--)
        {
            for(int a = 0; a < texture.width; a++)
            {
                texture.SetPixel(a, y, textures[currentImage].GetPixel(a, y));
            }
            texture.Apply();
            image.texture = texture;
            yield return new WaitForFixedUpdate();
        }
    }

    private IEnumerator BottomUp()
    {
        currentImage++;
        if(currentImage > textures.Length - 1)
        {
            currentImage = 0;
        }
        texture = image.texture as Texture2D;
        for(int y = 0; y < texture.width; y++)
        {
            for(int a = 0; a < texture.width; a++)
            {
                texture.SetPixel(a, y, textures[currentImage].GetPixel(a, y));
            }
            texture.Apply();
            image.texture = texture;
            yield return new WaitForFixedUpdate();
        }
    }

    private IEnumerator ChangeImage1()
    {
        currentImage++;
        if(currentImage > textures.Length - 1)
        {
            currentImage = 0;
        }
        texture = image.texture as Texture2D;
        int x = 0, y = 0;
        for(x = 0; x < texture.width; x++)
        {
            y = 0;
            // Step x fills (x,y) and its mirror (y,x) for y up to x, closing the L-shaped border
            // of the (x+1)-square at the origin. After x=2, the 3x3 corner is done.
            while(y <= x)
            {
                texture.SetPixel(x, y, textures[currentImage].GetPixel(x, y));
                texture.SetPixel(y, x, textures[currentImage].GetPixel(y, x));
                y++;
            }

            texture.Apply();
            image.texture = texture;
            yield return new WaitForFixedUpdate();
        }
    }

    private IEnumerator ChangeImage2()
    {
        currentImage++;
        if(currentImage > textures.Length - 1)
        {
            currentImage = 0;
        }
        texture = image.texture as Texture2D;
        for(int x = 0; x < texture.width; x++)
        {
            // The pixels (x-y, y) all have coordinates summing to x, so each step paints one
            // anti-diagonal outward from (0,0).
            for(int y = x; y >= 0; y--)
            {
                texture.SetPixel(x - y, y, textures[currentImage].GetPixel(x - y, y));
            }

            texture.Apply();
            image.texture = texture;

            yield return new WaitForFixedUpdate();
        }

        for(int x = texture.width - 1; x >= 0; x--)
        {
            for(int y = x; y >= 0; y--)
            {
                texture.SetPixel(x - y, y, textures[currentImage].GetPixel(x - y, y));
            }

            texture.Apply();
            image.texture = texture;

            yield return new WaitForFixedUpdate();
        }
    }

    private IEnumerator Diagonalic()
    {
        currentImage++;
        if(currentImage > textures.Length - 1)
        {
            currentImage = 0;
        }
        // Random.Range with ints excludes the maximum, giving 0 to 3, one per AnimType value.
        AnimType type = (AnimType)Random.Range(0, 4);
        Debug.Log(type.ToString());
        {
            int x = 0;
            while(x < Mathf.Max(texture.width, texture.height))
            {
                // Example: with width 4 and x=5, i=3 and j=2, so the diagonal starts on the right
                // edge, two rows up.
                int i = Mathf.Min(x, texture.width - 1), j = x - i;
                // Each step moves one column left and one row up, keeping i+j equal to x.
                while(i >= 0 && j <= texture.height)
                {
                    texture.SetPixel(GetXPos(i, type, 0), GetYPos(j, type, 0), textures[currentImage].GetPixel(GetXPos(i, type, 0), GetYPos(j, type, 0)));
                    i--;
                    j++;
                }
                texture.Apply();
                image.texture = texture;

                // Unlike AnimatedRawImage, this yields after every diagonal. A 300-pixel longer
                // side takes 300 fixed steps for phase one.
                yield return new WaitForFixedUpdate();
                x++;
            }
        }

        {
            // Counts down from texture.width. phase 1 mirrors the phase-one coordinates toward the
            // opposite corner.
            int x = texture.width;
            while(x >= 0)
            {
                // Phase-two diagonals all begin on row j=0 at column x.
                int i = x, j = 0;
                while(i >= 0 && j <= texture.height)
                {
                    texture.SetPixel(GetXPos(i, type, 1), GetYPos(j, type, 1), textures[currentImage].GetPixel(GetXPos(i, type, 1), GetYPos(j, type, 1)));
                    i--;
                    j++;
                }
                texture.Apply();
                image.texture = texture;

                yield return new WaitForFixedUpdate();
                x--;
            }
        }
    }

    /// <summary>
    /// Coordinates are bounded by texture's size. Pixels are read at the same positions from the
    /// current source texture.
    /// </summary>
    private int GetXPos(int i, AnimType type, int phase)
    {
        switch(type)
        {
            case AnimType.BottomLeft:
                // Example with width 100: BottomLeft phase 1 maps i=10 to 90, the same x that
                // BottomRight gives in phase 0.
                return phase == 0 ? i : texture.width - i;
            case AnimType.BottomRight:
                return phase == 0 ? texture.width - i : i;
            case AnimType.TopLeft:
            case AnimType.TopRight:
                // TopRight (3) delegates to BottomRight (1), and TopLeft (2) delegates to
                // BottomLeft (0).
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
                // Example with height 50: TopLeft phase 0 maps j=5 to 50-5=45, so the wipe grows
                // down from the top.
                return texture.height - GetYPos(j, (AnimType)((int)type - 2), phase);
            default:
                return 0;
        }
    }
}
