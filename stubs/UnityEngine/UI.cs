// Stand-in for Unity's UI package (UnityEngine.UI: Graphic, Image, RawImage, Text, Selectable, Button,
// Slider, Shadow) and UnityEngine.CanvasGroup, not available here: data holders that keep what the
// scripts set. Nothing is drawn. Button.OnPointerClick invokes onClick when the button is active,
// enabled and interactable, as Unity does; Slider clamps its value and raises onValueChanged.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>
    /// Nothing is laid out or redrawn here. SetVerticesDirty and Rebuild have empty bodies, while
    /// in Unity they mark the graphic for the next canvas rebuild and refill its mesh.
    /// </summary>
    public class CanvasGroup : Behaviour
    {
        float m_alpha = 1f;
        public float alpha { get { return m_alpha; } set { m_alpha = Mathf.Clamp01(value); } }
    }
}

namespace UnityEngine.UI
{
    public enum CanvasUpdate { Prelayout, Layout, PostLayout, PreRender, LatePreRender }

    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public virtual void SetVerticesDirty() { }
        public virtual void Rebuild(CanvasUpdate update) { }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        float m_fillAmount = 1f;
        public Sprite sprite;
        public float fillAmount { get { return m_fillAmount; } set { m_fillAmount = Mathf.Clamp01(value); } }
    }

    public class RawImage : MaskableGraphic { }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public int fontSize = 14;
        public int resizeTextMaxSize = 40;
        /// <summary>
        /// Always 1 in this stub. In Unity, for a dynamic font, the value comes from the canvas's
        /// scale factor.
        /// </summary>
        public float pixelsPerUnit { get { return 1f; } }
        public virtual void CalculateLayoutInputHorizontal() { }
        // No glyphs here: estimated from the text at half a font size per letter and 1.2 per line.
        public float preferredWidth
        {
            get { int w = 0; foreach (var l in (text ?? "").Split('\n')) w = Math.Max(w, l.Length); return w * fontSize * 0.5f; }
        }
        public float preferredHeight
        {
            get { return string.IsNullOrEmpty(text) ? 0f : text.Split('\n').Length * fontSize * 1.2f; }
        }
    }

    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        public bool interactable = true;
        public Graphic targetGraphic;
        public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }
        public virtual bool IsInteractable() { return interactable; }
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) onClick.Invoke();
        }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        float m_value;
        public float minValue = 0f;
        public float maxValue = 1f;
        public bool wholeNumbers;
        public SliderEvent onValueChanged = new SliderEvent();
        public float value
        {
            get { return m_value; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (wholeNumbers) v = Mathf.Round(v);
                if (v == m_value) return;
                m_value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Shadow : UIBehaviour
    {
        public Color effectColor = new Color(0f, 0f, 0f, 0.5f);
    }
}
