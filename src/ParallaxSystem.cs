/*
 * Builds a parallax background that follows the camera and scrolls it as the camera moves. The
 * static Create stores the camera and a location from 1 to 7 in static fields, then instantiates
 * the resource named Parallax. Start runs the instance Create, which reads those static values,
 * loads each layer's per-location texture and sprite, colors the layers and the planet by mode and
 * level, parents the object to the camera and lays out two decor copies side by side. Each
 * LateUpdate takes the camera's movement since the previous frame and uses it to scroll layer
 * texture offsets, slide and recycle the decor and shift the layers and decor vertically.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParallaxSystem : MonoBehaviour
{

    /// <summary>
    /// One layer set up in the Inspector. Speed.x scales how far its texture offset moves per unit
    /// of camera travel, and Speed.y scales its vertical shift, but Start sets every Speed.y to 0.
    /// </summary>
    [System.Serializable]
    public class ParallaxPart
    {
        public Renderer Parallax;
        public Vector2 Speed = new Vector2(0, 0);
        public bool Revers;
    }

    /// <summary>
    /// One decor copy with its horizontal extent. Create fills rightEdge and leftEdge from the
    /// child mesh renderers, and they are used to butt copies together and to tell when a copy has
    /// left the screen.
    /// </summary>
    public class DecorPart
    {
        public GameObject Decor;
        public float rightEdge;
        public float leftEdge;
    }

    /// <summary>
    /// Static, so the static Create can hand the camera to the object it instantiates. While it is
    /// null, LateUpdate returns at once and nothing scrolls.
    /// </summary>
    private static Transform mainCamera = null;
    public GameObject Planet;
    /// <summary>
    /// x divides the camera's horizontal step to give the decor's slide per frame, so a larger x
    /// moves the decor more slowly. y multiplies the vertical step.
    /// </summary>
    public Vector2 DecorSpeed = new Vector2(0, 0);
    /// <summary>
    /// Camera movement since the previous LateUpdate, shared by UpdateOffset and UpdatePos.
    /// </summary>
    private float speedX;
    private float speedY;

    private List<DecorPart> decorParts = new List<DecorPart>();
    public List<ParallaxPart> ParallaxParts = new List<ParallaxPart>();
    /// <summary>
    /// Starts at zero, so on the first frame the delta equals the camera's whole position.
    /// </summary>
    private Vector3 lastPosition = Vector3.zero;
    /// <summary>
    /// Once the static Create has run, this is 1 to 7. It builds the resource names
    /// world_&lt;location&gt;_&lt;key&gt; and decor_&lt;location&gt;.
    /// </summary>
    private static int location = 0;

    /// <summary>
    /// Sets the static fields before instantiating, so they are already in place when the new
    /// object's Start calls the instance Create.
    /// </summary>
    public static void Create(Transform _camera, int _location)
    {
        mainCamera = _camera;

        // Any value outside 1..7, such as 0 or 9, falls back to 1.
        if (_location < 1 || _location > 7)
        {
            _location = 1;
        }

        location = _location;

        Instantiate(Resources.Load("Parallax"));
    }

    public void Create()
    {
        var orderLayer = 0;

        // Each processed layer gets the next lower sorting order. A skipped layer is disabled and
        // keeps its order value unused.
        for (int j = 0; j < ParallaxParts.Count; j++)
        {
            Debug.Log("ParallaxParts[j].Parallax.material.mainTexture.name.Substring(ParallaxParts[j].Parallax.material.mainTexture.name.Length - 1) ====> " + ParallaxParts[j].Parallax.material.mainTexture.name.Substring(ParallaxParts[j].Parallax.material.mainTexture.name.Length - 1));
            // The key is the last character of the current texture name, so a name ending in 2
            // gives "2". An empty name would make Substring throw.
            var layerKey = ParallaxParts[j].Parallax.material.mainTexture.name.Substring(ParallaxParts[j].Parallax.material.mainTexture.name.Length - 1);
            // A layer whose world_<location>_<key> resource is missing is disabled and skipped.
            // World 6 layer 3 is the exception, because it loads suffixed variants below instead.
            if (Resources.Load("world_" + location + "_" + ParallaxParts[j].Parallax.material.mainTexture.name.Substring(ParallaxParts[j].Parallax.material.mainTexture.name.Length - 1)) == null)
            {
                if (layerKey == "3" && location == 6)
                {
                    ParallaxParts[j].Parallax.gameObject.SetActive(true);
                    ParallaxParts[j].Parallax.gameObject.transform.localPosition = Vector3.up * -4;
                }
                else
                {
                    ParallaxParts[j].Parallax.gameObject.SetActive(false);
                    continue;
                }
            }

            if (layerKey == "2" && location == 6)
            {
                ParallaxParts[j].Parallax.gameObject.transform.localPosition = Vector3.up * -9;
            }

            // This runs for world 6 layer 3 whether or not the base resource exists, so it sets
            // that layer's final local position.
            if (layerKey == "3" && location == 6)
            {
                ParallaxParts[j].Parallax.gameObject.transform.localPosition = Vector3.zero;
            }
            
            if (ParallaxParts[j].Parallax.gameObject.name == "gradient" && location == 6)
            {
                ParallaxParts[j].Parallax.gameObject.transform.localScale = Vector3.one * 1.7f;
            }

            Texture texture = null;
            Sprite sprite = null;

            // World 6 layer 3 picks a variant by level: 1–3 and 7–9 use "_2", and 4–6 use "_1".
            // Any other level leaves texture and sprite null, so the layer is given no texture or
            // sprite.
            if(layerKey == "3" && location == 6)
            {
                if (ProgressBase<ProgressManager>.instance.levels.active_level == 1 ||
                    ProgressBase<ProgressManager>.instance.levels.active_level == 2 ||
                    ProgressBase<ProgressManager>.instance.levels.active_level == 3 ||
                    ProgressBase<ProgressManager>.instance.levels.active_level == 7 ||
                    ProgressBase<ProgressManager>.instance.levels.active_level == 8 ||
                    ProgressBase<ProgressManager>.instance.levels.active_level == 9)
                { 

                    texture = (Texture)Instantiate(Resources.Load("world_" + location + "_" + layerKey + "_" + 2));
                    sprite = Instantiate(Resources.Load<Sprite>("world_" + location + "_" + layerKey + "_" + 2));
                }
                else if(ProgressBase<ProgressManager>.instance.levels.active_level == 4 ||
                        ProgressBase<ProgressManager>.instance.levels.active_level == 5 ||
                        ProgressBase<ProgressManager>.instance.levels.active_level == 6)
                {
                    texture = (Texture)Instantiate(Resources.Load("world_" + location + "_" + layerKey + "_" + 1));
                    sprite = Instantiate(Resources.Load<Sprite>("world_" + location + "_" + layerKey + "_" + 1));
                }
            }
            else
            {
                // The existence check at the top of the loop has already confirmed this resource.
                // The Instantiate calls give the layer its own copies of the texture and sprite.
                texture = (Texture)Instantiate(Resources.Load("world_" + location + "_" + layerKey));
                sprite = Instantiate(Resources.Load<Sprite>("world_" + location + "_" + layerKey));
            }

            ParallaxParts[j].Parallax.material.mainTexture = texture;
            ParallaxParts[j].Parallax.GetComponent<SpriteRenderer>().sprite = sprite;
            ParallaxParts[j].Parallax.GetComponent<SpriteRenderer>().sortingLayerName = "Parallax";
            // Orders go 0, -1, -2 and so on, so earlier list entries draw above later ones within
            // the Parallax sorting layer.
            ParallaxParts[j].Parallax.GetComponent<SpriteRenderer>().sortingOrder = orderLayer;

            // The colors come from the active pack's entry. Challenge mode uses the Chal colors;
            // otherwise levels below 9 use Lvl, level 9 uses Boss and levels above 9 use Arena. In
            // every case _Color1 and _Color2 share the top color, and _Color3 and _Color4 share
            // the bottom one.
            if (ProgressBase<ProgressManager>.instance.settings.chalengesStart)
            {
                // active_pack is 1-based, so pack 1 reads Location[0].
                ParallaxParts[j].Parallax.material.SetColor("_Color1", CollorForParallax.instance.Location[ProgressBase<ProgressManager>.instance.levels.active_pack - 1].ColorChal1Top);
                ParallaxParts[j].Parallax.material.SetColor("_Color2", CollorForParallax.instance.Location[ProgressBase<ProgressManager>.instance.levels.active_pack - 1].ColorChal1Top);
                ParallaxParts[j].Parallax.material.SetColor("_Color3", CollorForParallax.instance.Location[ProgressBase<ProgressManager>.instance.levels.active_pack - 1].ColorChal2Botom);
                ParallaxParts[j].Parallax.material.SetColor("_Color4", CollorForParallax.instance.Location[ProgressBase<ProgressManager>.instance.levels.active_pack - 1].ColorChal2Botom);
            }
            else
            { 
                if (ProgressBase<ProgressManager>.instance.levels.active_level < 9)
                {
                    ParallaxParts[j].Parallax.material.SetColor("_Color1", CollorForParallax.instance.Location[ProgressBase<ProgressManager>.instance.levels.active_pack - 1].ColorLvl1Top);
                    ParallaxParts[j].Parallax.material.SetColor("_Color2", CollorForParallax.instance.Location[ProgressBase<ProgressManager>.instance.levels.active_pack - 1].ColorLvl1Top);
                    ParallaxParts[j].Parallax.material.SetColor("_Color3", CollorForParallax.instance.Location[ProgressBase<ProgressManager>.instance.levels.active_pack - 1].ColorLvl2Botom);
                    ParallaxParts[j].Parallax.material.SetColor("_Color4", CollorForParallax.instance.Location[ProgressBase<ProgressManager>.instance.levels.active_pack - 1].ColorLvl2Botom);
                }
                else if (ProgressBase<ProgressManager>.instance.levels.active_level == 9)
                {
                    ParallaxParts[j].Parallax.material.SetColor("_Color1", CollorForParallax.instance.Location[ProgressBase<ProgressManager>.instance.levels.active_pack - 1].ColorBoss1Top);
                    ParallaxParts[j].Parallax.material.SetColor("_Color2", CollorForParallax.instance.Location[ProgressBase<ProgressManager>.instance.levels.active_pack - 1].ColorBoss1Top);
                    ParallaxParts[j].Parallax.material.SetColor("_Color3", CollorForParallax.instance.Location[ProgressBase<ProgressManager>.instance.levels.active_pack - 1].ColorBoss2Botom);
                    ParallaxParts[j].Parallax.material.SetColor("_Color4", CollorForParallax.instance.Location[ProgressBase<ProgressManager>.instance.levels.active_pack - 1].ColorBoss2Botom);
                }
                else if (ProgressBase<ProgressManager>.instance.levels.active_level > 9)
                {
                    ParallaxParts[j].Parallax.material.SetColor("_Color1", CollorForParallax.instance.Location[ProgressBase<ProgressManager>.instance.levels.active_pack - 1].ColorArena1Top);
                    ParallaxParts[j].Parallax.material.SetColor("_Color2", CollorForParallax.instance.Location[ProgressBase<ProgressManager>.instance.levels.active_pack - 1].ColorArena1Top);
                    ParallaxParts[j].Parallax.material.SetColor("_Color3", CollorForParallax.instance.Location[ProgressBase<ProgressManager>.instance.levels.active_pack - 1].ColorArena2Botom);
                    ParallaxParts[j].Parallax.material.SetColor("_Color4", CollorForParallax.instance.Location[ProgressBase<ProgressManager>.instance.levels.active_pack - 1].ColorArena2Botom);
                }
            }

            orderLayer--;
        }

        // A fixed order of -4 places the planet relative to the layer orders set above.
        Planet.GetComponent<SpriteRenderer>().sortingLayerName = "Parallax";
        Planet.GetComponent<SpriteRenderer>().sortingOrder = -4;

        // The planet gets the same color choice as the layers.
        if (ProgressBase<ProgressManager>.instance.settings.chalengesStart)
        {
            Planet.GetComponent<SpriteRenderer>().material.SetColor("_Color1", CollorForParallax.instance.Location[ProgressBase<ProgressManager>.instance.levels.active_pack - 1].ColorChal1Top);
            Planet.GetComponent<SpriteRenderer>().material.SetColor("_Color2", CollorForParallax.instance.Location[ProgressBase<ProgressManager>.instance.levels.active_pack - 1].ColorChal1Top);
            Planet.GetComponent<SpriteRenderer>().material.SetColor("_Color3", CollorForParallax.instance.Location[ProgressBase<ProgressManager>.instance.levels.active_pack - 1].ColorChal2Botom);
            Planet.GetComponent<SpriteRenderer>().material.SetColor("_Color4", CollorForParallax.instance.Location[ProgressBase<ProgressManager>.instance.levels.active_pack - 1].ColorChal2Botom);
        }
        else
        {
            if (ProgressBase<ProgressManager>.instance.levels.active_level < 9)
            {
                Planet.GetComponent<SpriteRenderer>().material.SetColor("_Color1", CollorForParallax.instance.Location[ProgressBase<ProgressManager>.instance.levels.active_pack - 1].ColorLvl1Top);
                Planet.GetComponent<SpriteRenderer>().material.SetColor("_Color2", CollorForParallax.instance.Location[ProgressBase<ProgressManager>.instance.levels.active_pack - 1].ColorLvl1Top);
                Planet.GetComponent<SpriteRenderer>().material.SetColor("_Color3", CollorForParallax.instance.Location[ProgressBase<ProgressManager>.instance.levels.active_pack - 1].ColorLvl2Botom);
                Planet.GetComponent<SpriteRenderer>().material.SetColor("_Color4", CollorForParallax.instance.Location[ProgressBase<ProgressManager>.instance.levels.active_pack - 1].ColorLvl2Botom);
            }
            else if (ProgressBase<ProgressManager>.instance.levels.active_level == 9)
            {
                Planet.GetComponent<SpriteRenderer>().material.SetColor("_Color1", CollorForParallax.instance.Location[ProgressBase<ProgressManager>.instance.levels.active_pack - 1].ColorBoss1Top);
                Planet.GetComponent<SpriteRenderer>().material.SetColor("_Color2", CollorForParallax.instance.Location[ProgressBase<ProgressManager>.instance.levels.active_pack - 1].ColorBoss1Top);
                Planet.GetComponent<SpriteRenderer>().material.SetColor("_Color3", CollorForParallax.instance.Location[ProgressBase<ProgressManager>.instance.levels.active_pack - 1].ColorBoss2Botom);
                Planet.GetComponent<SpriteRenderer>().material.SetColor("_Color4", CollorForParallax.instance.Location[ProgressBase<ProgressManager>.instance.levels.active_pack - 1].ColorBoss2Botom);
            }
            else if (ProgressBase<ProgressManager>.instance.levels.active_level > 9)
            {
                Planet.GetComponent<SpriteRenderer>().material.SetColor("_Color1", CollorForParallax.instance.Location[ProgressBase<ProgressManager>.instance.levels.active_pack - 1].ColorArena1Top);
                Planet.GetComponent<SpriteRenderer>().material.SetColor("_Color2", CollorForParallax.instance.Location[ProgressBase<ProgressManager>.instance.levels.active_pack - 1].ColorArena1Top);
                Planet.GetComponent<SpriteRenderer>().material.SetColor("_Color3", CollorForParallax.instance.Location[ProgressBase<ProgressManager>.instance.levels.active_pack - 1].ColorArena2Botom);
                Planet.GetComponent<SpriteRenderer>().material.SetColor("_Color4", CollorForParallax.instance.Location[ProgressBase<ProgressManager>.instance.levels.active_pack - 1].ColorArena2Botom);
            }
        }


        // The planet is colored in every location but shown only in location 5.
        Planet.SetActive(location == 5);

        // Asks Unity to free loaded assets that nothing references any longer, which can include
        // the textures and sprites replaced above.
        Resources.UnloadUnusedAssets();

        // The object is placed at the camera's x and y with z 0, then parented. Parenting keeps
        // the world position, so from here on the object follows the camera.
        transform.position = new Vector2(mainCamera.position.x, mainCamera.position.y);
        transform.parent = mainCamera;
        // Resize runs once, after the object is attached to the camera.
        Resize();

        // Without a decor resource, decorParts stays empty and the decor loops in UpdateOffset and
        // UpdatePos do nothing.
        if (Resources.Load("decor_" + location) == null)
        {
            return;
        }

        // Two copies leapfrog each other as they scroll off screen.
        for (var i = 0; i < 2; i++)
        {
            decorParts.Add(new DecorPart());
            decorParts[i].Decor = (GameObject)Instantiate(Resources.Load("decor_" + location));
            // This needs at least two ParallaxParts, because it borrows the parent of the second
            // layer.
            decorParts[i].Decor.transform.parent = ParallaxParts[1].Parallax.transform.parent;
            foreach (MeshRenderer piece in decorParts[i].Decor.GetComponentsInChildren<MeshRenderer>())
            {
                // Both extents start at 0, so the origin always lies inside them. rightEdge
                // ends up as the furthest right edge, and leftEdge ends up as the furthest
                // left edge, which is zero or negative.
                if (piece.gameObject.transform.localPosition.x + piece.bounds.size.x / 2 > decorParts[i].rightEdge)
                {
                    decorParts[i].rightEdge = piece.gameObject.transform.localPosition.x + piece.bounds.size.x / 2;
                }
                if (piece.gameObject.transform.localPosition.x - piece.bounds.size.x / 2 < decorParts[i].leftEdge)
                {
                    decorParts[i].leftEdge = piece.gameObject.transform.localPosition.x - piece.bounds.size.x / 2;
                }
            }
            // The first copy goes to the world origin. The second starts where the first copy's
            // right edge ends.
            if (i == 0)
            {
                decorParts[i].Decor.transform.position = new Vector2(0, 0);
            }
            else
            {
                // For example, if the first copy is at x 0 with rightEdge 5 and the second has
                // leftEdge -3, the second goes to x 8, so its left edge touches x 5.
                decorParts[i].Decor.transform.position = new Vector2(decorParts[i - 1].Decor.transform.position.x + decorParts[i - 1].rightEdge + Mathf.Abs(decorParts[i].leftEdge), 0);
            }
        }
    }

    /// <summary>
    /// Create runs first, so the layers are loaded before the vertical speeds are cleared.
    /// </summary>
    public void Start()
    {
        this.Create();
        for (int m = 0; m < ParallaxParts.Count; m++)
        {
            // With Speed.y at 0, UpdatePos leaves the layers' y unchanged and only the decor moves
            // vertically.
            ParallaxParts[m].Speed.y = 0;
        }
    }

    /// <summary>
    /// Runs after the object is attached to the camera. It adjusts each layer's Speed.x by its
    /// material's mainTextureScale.x and sets the layer's sorting layer through the Renderer.
    /// </summary>
    void Resize()
    {
        foreach (ParallaxPart part in ParallaxParts)
        {
            float scale = part.Parallax.GetComponent<Renderer>().material.mainTextureScale.x;
            part.Speed.x = part.Speed.x / (scale / part.Parallax.GetComponent<Renderer>().material.mainTextureScale.x);
            part.Parallax.sortingLayerName = "Parallax";


        }
    }

    /// <summary>
    /// This runs in LateUpdate, so the camera's movement for the frame has already happened when
    /// the delta is taken.
    /// </summary>
    void LateUpdate()
    {
        if (mainCamera == null)
            return;
        speedX = mainCamera.position.x - lastPosition.x;
        speedY = mainCamera.position.y - lastPosition.y;
        lastPosition = mainCamera.position;


        UpdateOffset(speedX >= 0);
        UpdatePos();
    }

    void UpdateOffset(bool movingRight)
    {
        for (int i = 0; i < ParallaxParts.Count; i++)
        {
            // A destroyed renderer compares equal to null. Its entry is removed and the method
            // returns, so the remaining layers and the decor skip this frame.
            if (ParallaxParts[i].Parallax == null)
            {
                ParallaxParts.Remove(ParallaxParts[i]);
                return;
            }

            // The offset grows by speedX times Speed.x divided by 1000, and y is reset to 0. For
            // example, a step of 0.5 with Speed.x 20 adds 0.01.
            ParallaxParts[i].Parallax.material.mainTextureOffset = new Vector2(ParallaxParts[i].Parallax.material.mainTextureOffset.x + speedX * ParallaxParts[i].Speed.x / 1000, 0);
            if (ParallaxParts[i].Parallax.material.mainTextureOffset.x > 1 || ParallaxParts[i].Parallax.material.mainTextureOffset.x < -1)
            {
                // This pulls the offset back toward zero by one texture width.
                ParallaxParts[i].Parallax.material.mainTextureOffset = new Vector2(ParallaxParts[i].Parallax.material.mainTextureOffset.x - Mathf.Sign(ParallaxParts[i].Parallax.material.mainTextureOffset.x), 0);
            }
        }

        for (int j = 0; j < decorParts.Count; j++)
        {
            // Each copy slides opposite to the camera by speedX / DecorSpeed.x, and z is held at
            // 0.5.
            decorParts[j].Decor.transform.position = new Vector3(decorParts[j].Decor.transform.position.x - speedX / DecorSpeed.x, decorParts[j].Decor.transform.position.y, 0.5f);
            // The copy has passed the screen's left edge, which is the world x of screen pixel 0.
            // Count - (j + 1) picks the other copy when there are two.
            if (decorParts[j].Decor.transform.position.x + decorParts[j].rightEdge < Camera.main.ScreenToWorldPoint(new Vector2(0, 0)).x)
            {
                // For example, if the other copy is at x 8 with rightEdge 4 and this copy has
                // leftEdge -3, it moves to 15, minus this frame's slide.
                decorParts[j].Decor.transform.position = new Vector3(decorParts[decorParts.Count - (j + 1)].Decor.transform.position.x + decorParts[decorParts.Count - (j + 1)].rightEdge + Mathf.Abs(decorParts[j].leftEdge) - speedX / DecorSpeed.x, decorParts[j].Decor.transform.position.y, 0.5f);
            }
            // The copy's left edge is past the world x of the screen's right pixel edge.
            if (decorParts[j].Decor.transform.position.x + decorParts[j].leftEdge > Camera.main.ScreenToWorldPoint(new Vector2(Camera.main.pixelWidth, 0)).x)
            {
                // The copy is placed so that its right edge meets the other copy's left edge,
                // minus this frame's slide.
                decorParts[j].Decor.transform.position = new Vector3(decorParts[decorParts.Count - (j + 1)].Decor.transform.position.x + decorParts[decorParts.Count - (j + 1)].leftEdge - decorParts[j].rightEdge - speedX / DecorSpeed.x, decorParts[j].Decor.transform.position.y, 0.5f);
            }
        }
    }

    void UpdatePos()
    {
        for (int i = 0; i < ParallaxParts.Count; i++)
        {
            // Layers are shifted against the camera's vertical step scaled by Speed.y. Each
            // layer's z is set to its list index plus 1, which gives 1, 2, 3 and so on.
            ParallaxParts[i].Parallax.transform.position = new Vector3(ParallaxParts[i].Parallax.transform.position.x, ParallaxParts[i].Parallax.transform.position.y - ParallaxParts[i].Speed.y * speedY, i + 1);
        }
        for (int j = 0; j < decorParts.Count; j++)
        {
            // Decor z stays at 0.5, which is below every layer's z.
            decorParts[j].Decor.transform.position = new Vector3(decorParts[j].Decor.transform.position.x, decorParts[j].Decor.transform.position.y - DecorSpeed.y * speedY, 0.5f);
        }
    }
}
