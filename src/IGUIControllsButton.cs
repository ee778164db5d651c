/*
 * Turns pointer down and up events into on and off callbacks, and swaps the Image sprite and the
 * transform scale to show a released, pressed or disabled look. Start records the starting x
 * scale, which release, enable and disable restore. The private isPressed records only presses
 * accepted while enabled, and the drag handlers act only while it is set.
 */
using UnityEngine; 
using UnityEngine.EventSystems;
using System;
using UnityEngine.UI;

public class IGUIControllsButton : MonoBehaviour,IPointerDownHandler, IPointerUpHandler {

	public State state;
	public Action on;
	public Action off;
	public Image Image;
	public Sprite Released;
	public Sprite Pressed;
	public Sprite Disabled;
	/// <summary>
	/// Set by every press and release, even while disabled.
	/// </summary>
	public bool _isPressed;
	public bool _enabled = true;
	public enum State{
		Released,
		Pressed,
		Disabled
	}
	private bool isPressed;
	private float defaultScale = 1.2f;
	public float PressedScale = 0.9f;
	public void Start()
	{
		// Only x is read, so both axes are restored to the x scale; until Start runs, the 1.2
		// initial value is used.
		defaultScale = transform.localScale.x;
	}
	public void DisableBtn()
	{
		state = State.Disabled;
		if(Disabled != null)
		{
			Image.overrideSprite = Disabled;
		}
		transform.localScale = new Vector2(defaultScale, defaultScale);
		_enabled = false;
		// A press held while the button is disabled ends here, as its release would be ignored.
		if (isPressed && off != null)
			off();
		isPressed = false;
	}
	public void EnableBtn()
	{
		state = State.Released;
		
		if (Released != null) {
			Image.overrideSprite = Released;
		}
		transform.localScale = new Vector2(defaultScale, defaultScale);
		_enabled = true;
	}
	public void OnPointerDown(PointerEventData eventData)
	{
		onPress ();
	}
	public void OnPointerUp(PointerEventData eventData)
	{
		onRelease ();
	}
	public void onPress()
	{
		_isPressed = true;
		// _isPressed is already set above, so a press made while disabled is still recorded even
		// though it fires nothing.
		if (!_enabled)
			return;
		
		state = State.Pressed;
		if(on != null)
			on();
		if (Pressed != null) {
			Image.overrideSprite = Pressed;
		}
		transform.localScale = new Vector2(PressedScale, PressedScale);
		isPressed = true;
	}
	public void onRelease()
	{
		_isPressed = false;
		if (!_enabled)
			return;
		state = State.Released;
		if(off != null)
			off();
		if (Released != null) {
			Image.overrideSprite = Released;
		}
		transform.localScale = new Vector2(defaultScale, defaultScale);
		isPressed = false;
	}
	/// <summary>
	/// Repeats the on callback and the pressed look for a held accepted press, without changing
	/// state.
	/// </summary>
	public void onDragOver()
	{
		if (!_enabled)
			return;
		if (!isPressed)
						return;
				if(on != null)
						on();
				if (Pressed != null) {
						Image.overrideSprite = Pressed;
				}
				transform.localScale = new Vector2(PressedScale, PressedScale);
	}
	/// <summary>
	/// isPressed stays set here, so dragging back over the button fires on again.
	/// </summary>
	public void onDragOut()
	{
		if (!_enabled)
						return;
				if (!isPressed)
						return;
		if(off != null)
			off();
		if (Released != null) {
			Image.overrideSprite = Released;
		}
				transform.localScale = new Vector2 (defaultScale, defaultScale);
	}

}
