/*
 * A click sends the name of this image's current sprite to the scene's SettingsInspector as the
 * chosen language.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Image))]
public class SetLanguageButton : MonoBehaviour, IPointerClickHandler {
	Image image;
	SettingsInspector settingsInspector;
	// Use this for initialization
	void Start () {
		image = gameObject.GetComponent<Image>();
		// The lookup happens once, so the SettingsInspector must exist before this Start runs.
		settingsInspector = FindObjectOfType<SettingsInspector>();
	}

	public void OnPointerClick(PointerEventData eventData) {
		settingsInspector.OnLanguageChanged(image.sprite.name);
	}
}
