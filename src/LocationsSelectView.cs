/*
 * Draws the location selection screen on top of the shared logic. After the base ResetInfo
 * computes the summaries, each card is shown as open or closed, tinted, and given its star, cup
 * and percent texts. Cards at 100 percent get a completion animation, and each button is wired to
 * SelectLocation. The override plays a sound and loads the pack only for open locations.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LocationsSelectView : LocationsSelectLogic
{
    public Color OpenColor;
    public Color ClosedColor;

    [SerializeField]
    public List<LocationView> LocationsView = new List<LocationView>();

    [Serializable]
    public class LocationView
    {
        public GameObject Open;
        public GameObject Closed;
        public Animator CompleatedAnimator;
        public Text Starstext;
        public Text CupText;
        public Text ProgressText;
        public Button Btn;
        public List<Image> ColoredImages = new List<Image>();
        public List<Text> ColoredTexts = new List<Text>();
    }

    public override void ResetInfo()
    {
        base.ResetInfo();
        for (int i = 0; i < LocationsView.Count; i++)
        {
            // LocationsView[i] is drawn from LocationsInfo[i], so each list needs at least as many
            // entries as there are cards.
            LocationsView[i].Open.SetActive(LocationsInfo[i].isOpen);
            LocationsView[i].Closed.SetActive(!LocationsInfo[i].isOpen);

            for (int j = 0; j < LocationsView[i].ColoredImages.Count; j++)
            {
                // The same two colors apply to both images and texts, so a card's look depends
                // only on whether it is open.
                LocationsView[i].ColoredImages[j].color = LocationsInfo[i].isOpen ? OpenColor : ClosedColor;
            }

            for (int j = 0; j < LocationsView[i].ColoredTexts.Count; j++)
            {
                LocationsView[i].ColoredTexts[j].color = LocationsInfo[i].isOpen ? OpenColor : ClosedColor;
            }

            LocationsView[i].Starstext.text = LocationsInfo[i].currentStars.ToString() + "/" + LocationsInfo[i].maxStars;
            LocationsView[i].CupText.text = LocationsInfo[i].currentCup.ToString() + "/" + LocationsInfo[i].maxCups;

            LocationsView[i].ProgressText.text = LocationsInfo[i].progress.ToString() + "%";

            if (LocationsInfo[i].progress == 100)
            {
                LocationsView[i].CompleatedAnimator.gameObject.SetActive(true);

                // The packAnimed flag makes the reveal trigger fire only the first time. The
                // Compleated bool keeps later visits in the finished state without replaying it.
                if (!ProgressManager.instance.levels.Pack(i).packAnimed)
                {
                    LocationsView[i].CompleatedAnimator.SetTrigger("isShowed");
                    ProgressManager.instance.levels.Pack(i).packAnimed = true;
                }
                LocationsView[i].CompleatedAnimator.SetBool("Compleated", true);
            }

            AddLocationButton(LocationsView[i].Btn, i);
        }
    }

    public void AddLocationButton(Button btn, int location)
    {
        // The index arrives as a parameter, so each lambda keeps its own location rather than a
        // shared loop variable.
        btn.onClick.AddListener(() =>
        {
            SelectLocation(location);
        });
    }

    public override void SelectLocation(int p)
    {
        // A locked location only plays the denial sound and leaves the active pack unchanged.
        if (LocationsInfo[p].isOpen)
        {
            Audio.PlayAsync("btn_push");

            base.SelectLocation(p);
        }
        else
        {
            Audio.PlayAsync("access_denied");
        }
    }
}
