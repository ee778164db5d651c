// Stand-in for UnityEngine.UI (Unity engine): Graphic, Text, Image, RawImage, Selectable, Button, Slider, ScrollRect; and UnityEngine.CanvasGroup.
using UnityEngine.Events;

namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        float _alpha = 1f;

        public float alpha { get => _alpha; set => _alpha = Mathf.Clamp01(value); }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public Color color = Color.white;

        /// <summary>
        /// Does nothing in this stub; Unity's Graphic marks its layout, vertices and material for
        /// rebuild.
        /// </summary>
        public virtual void SetAllDirty() { }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        Sprite _overrideSprite;
        float _fillAmount = 1f;

        public Sprite overrideSprite { get => _overrideSprite != null ? _overrideSprite : sprite; set => _overrideSprite = value; }
        public float fillAmount { get => _fillAmount; set => _fillAmount = Mathf.Clamp01(value); }
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        // The object's Graphic, as Unity's editor sets it when the component is added.
        public Graphic targetGraphic => GetComponent<Graphic>();
        public Animator animator => GetComponent<Animator>();
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        public float minValue = 0f;
        public float maxValue = 1f;
        float _value;

        /// <summary>
        /// Only clamps here; Unity's Slider also rounds for whole numbers and raises
        /// onValueChanged.
        /// </summary>
        public float value { get => _value; set => _value = Mathf.Clamp(value, minValue, maxValue); }
    }

    public class ScrollRect : MonoBehaviour
    {
        public float horizontalNormalizedPosition;
    }
}
