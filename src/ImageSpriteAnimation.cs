/*
 * Plays a sprite sequence on the attached Image by setting overrideSprite each frame, at FrameRate
 * sprites per second.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
[RequireComponent(typeof(Image))]
public class ImageSpriteAnimation : MonoBehaviour 
{
    public int FrameRate;
    public bool loop;
    public bool IgnoreTimeScale;
    public List<Sprite> Sprites = new List<Sprite>();
    // A looping animation keeps playing; one that does not loop plays until its last sprite.
    bool play = true;
    Image _img;
    Image img
    {
        get
        {
            if (_img == null)
            {
                _img = GetComponent<Image>();

            }
            return _img;
        }
    }
    // Update is called once per frame
    void Update()
    {

        if (loop)
            play = true;
        // Frozen while the game is paused unless IgnoreTimeScale is set.
        if ((!IgnoreTimeScale&&Time.timeScale == 0) || !play)
            return;

        if (Sprites.Count == 0)
        {
            // An empty list logs this error on every frame.
            Debug.LogError("Sprite list is empty!");
            return;
        }

        // The frame comes from real time since startup, not from when playback began: at 2.35 s
        // with FrameRate 10 and 4 sprites, 23 % 4 gives sprite 3.
        int index = (int)(Time.realtimeSinceStartup * FrameRate);
        index = index % Sprites.Count;
        img.overrideSprite = Sprites[index];
        // Once the last sprite is shown, an animation that does not loop stops on it; turning loop
        // on restarts it.
        if (index == Sprites.Count - 1 && !loop)
        {
            play = false;
        }
    }
}
