/*
 * Places friends' profile pictures on level-map slots according to their score. Each
 * FBAvatarHolder is one slot, matched by number to a local level computed from a score, and it
 * keeps the list of users standing there. FBManager events for login, score loads and finished
 * image downloads all lead to AddUser. AddUser moves a user to the right slot and then calls
 * SetAvatarsOnLevels to redraw. Redrawing waits until every user with a nonzero score has an
 * image, so the pictures appear together, and IWaitAvatarsLoaded polls for that moment after
 * downloads start.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
#pragma warning disable 219

public class FBAvatarsManager : MonoBehaviour
{
	public GameObject AvatarHolder;
	public GameObject AvatarFrames;

    /// <summary>
    /// One map slot: number is compared with ConvertToLocalLevel's result, go shows the pictures,
    /// frameOver is looked up by name in DisableAllAvatars, and users lists who sits here now.
    /// </summary>
    [Serializable]
    public class FBAvatarHolder
    {
        public int number;
        public GameObject go;
        public RawImage rawImage;
        public GameObject frameOver;
        public List<FBUserScore> users = new List<FBUserScore>();

        public FBAvatarHolder(int number, GameObject go, RawImage rawImage)
        {
            this.number = number;
            this.go = go;
            this.rawImage = rawImage;
        }
    }

    public List<FBAvatarHolder> avatars = new List<FBAvatarHolder>();

    /// <summary>
    /// Maps a score of the form 100*pack+level to a running level number with nine levels per pack.
    /// For example, 105 loops once to page 0 and score 5, giving 5; 203 loops twice to page 1 and
    /// score 3, giving 1*9+3=12.
    /// </summary>
    private int ConvertToLocalLevel(int score)
    {
        int page = -1;
        while(score > 100)
        {
            page++;
            score -= 100;
        }

        return page * 9 + score;
    }

    /// <summary>
    /// Hides every slot under AvatarHolder but keeps AvatarHolder itself active. It then finds each
    /// holder's frame again as the child named "f" plus its number under AvatarFrames and hides it;
    /// a holder with no such child gets a null frameOver.
    /// </summary>
    private void DisableAllAvatars()
    {
        for (int i = 0; i < AvatarHolder.transform.childCount; i++)
        {
            AvatarHolder.transform.GetChild(i).gameObject.SetActive(false);
        }

        AvatarHolder.gameObject.SetActive(true);
        foreach (FBAvatarHolder holder in avatars)
        {
            Transform frame = AvatarFrames.transform.Find("f"+holder.number.ToString());
            holder.frameOver = frame != null ? frame.gameObject : null;
            if (holder.frameOver != null)
            {
                holder.frameOver.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Removes any entry with the same UserID from every slot first, hiding a slot and its parent
    /// once it empties, and then adds the user to the slot for their score. A score with no
    /// matching slot leaves the user removed everywhere.
    /// </summary>
    public void AddUser(FBUserScore user)
    {
        FBAvatarHolder holder = avatars.Find(a => a.number == ConvertToLocalLevel(user.Score));

        foreach (FBAvatarHolder ah in avatars)
        {
            FBUserScore us = ah.users.Find(u => u.UserID == user.UserID);
            if (us != null)
            {
                ah.users.Remove(us);
                if (ah.users.Count == 0)
                {
                    ah.go.SetActive(false);
                    ah.go.transform.parent.gameObject.SetActive(false);
                }
            }
        }

        if (holder != null)
        {
            if (!holder.users.Contains(user))
            {
                holder.users.Add(user);
            }            
        }

        SetAvatarsOnLevels();
    }

    /// <summary>
    /// Subscribes before reading FBManager state so that later updates are caught. Users whose
    /// picture is already loaded are placed at once, and the rest start a download.
    /// </summary>
    private void OnEnable()
    {
        FBManager.OnUserImageLoaded += OnUserImageLoaded;
        FBManager.OnAppScoresLoaded += OnAppScoresLoaded;
        FBManager.OnUserScoresLoaded += OnUserScoresLoaded;
        FBManager.OnLogged += OnLogged;

        DisableAllAvatars();

        if (FBManager.isLogged)
        {
            foreach (FBUserScore user in FBManager.users)
            {
                if (user.image != null)
                {
                    AddUser(user);
                }
                else
                {
                    user.LoadImage();    
                    StartCoroutine(IWaitAvatarsLoaded());
                }                
            }

            FBManager.LoadAppScores();
        }
    }

    private void OnDisable()
    {
        FBManager.OnUserImageLoaded -= OnUserImageLoaded;
        FBManager.OnAppScoresLoaded -= OnAppScoresLoaded;
        FBManager.OnUserScoresLoaded -= OnUserScoresLoaded;
        FBManager.OnLogged -= OnLogged;
    }

    /// <summary>
    /// Each missing image starts this coroutine, and only the first one proceeds while the state is
    /// Loading.
    /// </summary>
    enum AvatarsLoadedState { None, Loading }
    AvatarsLoadedState avatarsLoadedState;
    IEnumerator IWaitAvatarsLoaded()
    {
        if (avatarsLoadedState == AvatarsLoadedState.Loading) yield break;

        avatarsLoadedState = AvatarsLoadedState.Loading;
        while (FBManager.users.Find(u => u.image == null) != null)
        {
            yield return null;
        }
        avatarsLoadedState = AvatarsLoadedState.None;
        SetAvatarsOnLevels();
    }

    private void OnLogged(bool success)
    {
        if (success)
        {
            FBManager.LoadAppScores();
            foreach (FBUserScore user in FBManager.users)
            {
                if (user.image != null)
                {
                    AddUser(user);
                }
                else
                {
                    user.LoadImage();
                    StartCoroutine(IWaitAvatarsLoaded());
                }
            }
        }
        else
        {
            DisableAllAvatars();
        }
    }

    private void OnAppScoresLoaded(bool success)
    {
        if (success)
        {
            foreach (FBUserScore user in FBManager.users)
            {
                if (user.image != null)
                {
                    AddUser(user);
                }
                else
                {
                    user.LoadImage();
                    StartCoroutine(IWaitAvatarsLoaded());
                }
            }

            SetAvatarsOnLevels();
        }
        else
        {
            DisableAllAvatars();
        }        
    }

    /// <summary>
    /// Starts downloads without the wait coroutine; each finished picture comes back through
    /// OnUserImageLoaded, and AddUser redraws.
    /// </summary>
    private void OnUserScoresLoaded(bool success)
    {
        if (success)
        {
            foreach (FBUserScore user in FBManager.users)
            {
                if (user.image != null)
                {
                    AddUser(user);
                }
                else
                {
                    user.LoadImage();
                }
            }

            SetAvatarsOnLevels();
        }
        else
        {
            DisableAllAvatars();
        }
    }

    private void OnUserImageLoaded(FBUserScore user)
    {
        AddUser(user);
    }

    /// <summary>
    /// Returns early while any user with a nonzero score still has no image; users with score 0
    /// never block the redraw.
    /// </summary>
    private void SetAvatarsOnLevels()
    {
        foreach (FBUserScore user in FBManager.users)
        {
            if (user.image == null && user.Score != 0)
            {
                return;
            }
        }

        // Clears the animation from every slot first, so a slot that lost its users stops showing
        // old pictures.
        foreach (FBAvatarHolder holder in avatars)
        {
            AnimatedRawImage.Delete(holder.go);
        }
        
        foreach (FBAvatarHolder holder in avatars)
        {
            if (holder.users.Count > 0)
            {
                // Collects the images of the slot's users in list order, resets the slot to its
                // parent's origin and shows the slot, its frame and its parent.
                Texture2D[] texArr = new Texture2D[holder.users.Count];
                for (int i = 0; i < texArr.Length; i++)
                {
                    texArr[i] = holder.users[i].image;
                }

                holder.go.transform.localPosition = Vector3.zero;
                holder.go.SetActive(true);
                if (holder.frameOver != null)
                {
                    holder.frameOver.SetActive(true);
                }
                holder.go.transform.parent.gameObject.SetActive(true);
                AnimatedRawImage.SetAnimatedTextures(holder.go, texArr);
            }
        }
    }
}
