/*
 * Plays the "btn_push" sound whenever the object receives a pointer click.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PushBtn : MonoBehaviour, IPointerClickHandler {

	public void OnPointerClick(PointerEventData eventData){
            OnClick();
}

    void OnClick() {
        Audio.PlayAsync("btn_push");
    }

}
