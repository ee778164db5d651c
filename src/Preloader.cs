/*
 * Runs the loading screen for a level pack. Start unpauses the game, starts the label animation,
 * and reveals three dots 0.3 s apart. It then shows the active pack's title and car sprite. One
 * frame later it may show a level-number label.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class Preloader : MonoBehaviour
{
	public GameObject egyptText;
	public GameObject pompeiText;
	public GameObject antarcticaText;
	public GameObject transilvaniaText;
	public GameObject nemesisText;
	public GameObject necropolisText;

	public Text levelLabel;
	public Animation PackLabelAnim;
	public GameObject[] carsSprites = new GameObject[2];
	public GameObject[] dots = new GameObject[3];

	IEnumerator Start()
	{
		GameManager.instance.TogglePause(false);

		StartCoroutine(StartAnim());
		SetPreloader(ProgressManager.instance.levels.active_pack);

		levelLabel.gameObject.SetActive(false);
		// nextScene and the level are checked only after one frame has passed.
		yield return 0;

		List <string> ignoreLevelNumberTextScenes = new List<string>{"Levels", "Shop", "Menu", "ShopNew 2", "CarSelect"}; 
		// The number is shown only for levels up to 9 and only when the next scene is not one of
		// the listed menu-style scenes.
		if(!ignoreLevelNumberTextScenes.Contains (GameManager.instance.nextScene) && ProgressManager.instance.levels.active_level <= 9) 
		{
			// Packs 5 and 6 are swapped before the global number is computed: active_pack 5 passes
			// 6, 6 passes 5, and the others pass through unchanged.
			byte realPack = 1;
			if(ProgressManager.instance.levels.active_pack == 5) 
				realPack = 6;
			else if(ProgressManager.instance.levels.active_pack == 6)
				realPack = 5;
			else realPack = ProgressManager.instance.levels.active_pack;
				
				// The "*" in the label's text becomes the computed global level number.
				levelLabel.text = levelLabel.text.Replace ("*", Utilities.LevelNumberGlobal(ProgressManager.instance.levels.active_level,realPack).ToString());
				levelLabel.gameObject.SetActive(true);
		}
	}

	IEnumerator StartAnim()
	{
		PackLabelAnim.Play();
		for(int i = 0; i < 3; i++){
			dots[i].SetActive(true);
			yield return new WaitForSeconds(0.3f);
		}
	}
	
	/// <summary>
	/// Hides all six titles, then shows the one matching pack 1 to 6.
	/// </summary>
	void SetPreloader(int pack) {
		
		egyptText.SetActive(false);
		pompeiText.SetActive(false);
		antarcticaText.SetActive(false);
		transilvaniaText.SetActive(false);
		nemesisText.SetActive(false);
		necropolisText.SetActive(false);

		
		switch (pack) {
			
			case 1:
				egyptText.SetActive(true);
				break;
			case 2:
				pompeiText.SetActive(true);
				break;
			case 3:
				antarcticaText.SetActive(true);
				break;
			case 4:
				transilvaniaText.SetActive(true);
				break;
			case 5:
				nemesisText.SetActive(true);
				break;
			case 6:
				necropolisText.SetActive(true);
				break;
			default:
				Debug.LogError("No such pack");
				break;
		}
		
		// Packs count from 1, so pack 1 shows carsSprites[0].
		carsSprites[pack - 1].SetActive(true);	
	}
}
