// Stand-in for UnityEngine.UI (Unity engine): Graphic, Text, Image, RawImage, Selectable, Button, Slider, ScrollRect; and UnityEngine.CanvasGroup.
using UnityEngine.Events;
using UnityEngine.EventSystems;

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
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;

        public virtual void SetAllDirty() { }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        public string text = "";
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        Sprite _overrideSprite;
        float _fillAmount = 1f;

        public Sprite overrideSprite { get => _overrideSprite != null ? _overrideSprite : sprite; set => _overrideSprite = value; }
        public float fillAmount { get => _fillAmount; set => _fillAmount = Mathf.Clamp01(value); }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        Graphic _targetGraphic;

        // Unity's editor fills this with the object's Graphic when the component is added.
        public Graphic targetGraphic { get => _targetGraphic != null ? _targetGraphic : (_targetGraphic = GetComponent<Graphic>()); set => _targetGraphic = value; }
        public Image image { get => targetGraphic as Image; set => targetGraphic = value; }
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

        public float value { get => _value; set => _value = Mathf.Clamp(value, minValue, maxValue); }
    }

    public class ScrollRect : UIBehaviour
    {
        public float horizontalNormalizedPosition;
    }
}
