using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Image))]
public class SetLanguageButton : MonoBehaviour, IPointerClickHandler {
	Image im;
	SettingsInspector si;
	// Use this for initialization
	void Start () {
		im = gameObject.GetComponent<Image>();
		si = FindObjectOfType<SettingsInspector>();
	}

	public void OnPointerClick(PointerEventData eventData) {
		si.OnLanguageChanged(im.sprite.name);
	}
}
