/*
 * Plays an intro picture sequence, one frame per click, hiding each previous frame through its
 * Animator, and then starts pack 1, level 1.
 */
using System.Collections;

using UnityEngine;
using System.Collections.Generic;

public class ComixView : MonoBehaviour
{
    private int currentFrame = 0;
    public List<GameObject> images = new List<GameObject>();
    public float WaitTime = 0.4f;

    void Start()
    {
        Audio.PlayBackgroundMusic("music_interface");
        MoveNext();
    }

    public void OnBtnNextClick()
    {
        MoveNext();
    }

    public void OnBtnPushAudio()
    {
        Audio.PlayAsync("btn_push");
    }

    /// <summary>
    /// currentFrame always advances. With 3 images, Start shows image 0 and clicks show 1 and 2.
    /// The third click hides image 2 and starts loading, and later clicks pass both checks without
    /// effect.
    /// </summary>
    private void MoveNext()
    {
        if(currentFrame <= images.Count)
        {
            if(currentFrame < images.Count ) {
                images[currentFrame].SetActive(true);
            }else{
                StartCoroutine(LoadNext());
            }

            if(currentFrame >0) {
                images[currentFrame-1].GetComponent<Animator>().SetTrigger("Hide");
            }
        }
        currentFrame++;
    }

    private IEnumerator LoadNext()
    {
        yield return new WaitForSeconds(WaitTime);
        if(!Audio.IsSoundPlaying("car_gas")) { Audio.Play("car_gas"); }
        // Pack 1, level 1 is set active before scene 1_1 is loaded through the Preloader scene.
        ProgressManager.instance.levels.active_pack = 1;
        ProgressManager.instance.levels.active_level = 1;
        GameManager.instance.preloaderSceneName = "Preloader";
        GameManager.instance.LoadLevel("1_1", true);
    }
}
