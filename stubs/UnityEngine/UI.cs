// Stand-in for UnityEngine's UI module (UnityEngine.UI) and the Font asset type (UnityEngine): Text,
// Image, Button, Slider, Toggle, InputField, layout groups and the graphic raycaster as components
// that hold their values and run their callbacks; nothing is drawn or laid out.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public sealed class Font : Object
    {
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] Material m_Material;
        [SerializeField] bool m_RaycastTarget = true;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public virtual Material material
        {
            // Gives null while no material is set, where Unity's Graphic gives its default
            // material instead.
            get { return m_Material; }
            set { m_Material = value; }
        }

        public virtual bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = string.Empty;
        [SerializeField] Font m_Font;
        [SerializeField] TextAnchor m_Alignment = TextAnchor.UpperLeft;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }

        public Font font
        {
            get { return m_Font; }
            set { m_Font = value; }
        }

        public TextAnchor alignment
        {
            get { return m_Alignment; }
            set { m_Alignment = value; }
        }
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        [NonSerialized] Sprite m_OverrideSprite;
        [SerializeField] float m_FillAmount = 1f;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        // Reads back the sprite shown: the override when one is set, else sprite.
        public Sprite overrideSprite
        {
            get { return m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; }
            set { m_OverrideSprite = value; }
        }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Math.Max(0f, Math.Min(1f, value)); }
        }
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        [SerializeField] Graphic m_TargetGraphic;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        // The target graphic a UI scene links to the control's own Image. When none is linked, the
        // Image on the same object is taken (one is added if missing, as every default UI control
        // has one).
        public Image image
        {
            // Unity's getter only casts the linked target graphic, so it gives null when none is
            // linked and never adds a component; this stub looks up a Graphic on the object and
            // adds an Image when there is none.
            get
            {
                if (m_TargetGraphic == null && gameObject != null)
                {
                    m_TargetGraphic = GetComponent<Graphic>();
                    if (m_TargetGraphic == null) m_TargetGraphic = gameObject.AddComponent<Image>();
                }
                return m_TargetGraphic as Image;
            }
            set { m_TargetGraphic = value; }
        }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick ?? (m_OnClick = new ButtonClickedEvent()); }
            set { m_OnClick = value; }
        }
    }

    public class Slider : Selectable
    {
        [SerializeField] float m_MaxValue = 1f;
        [SerializeField] float m_Value;

        public float maxValue
        {
            get { return m_MaxValue; }
            set
            {
                if (m_MaxValue == value) return;
                m_MaxValue = value;
                Set(m_Value);
            }
        }

        // Kept within [0, maxValue], also when the range changes.
        public virtual float value
        {
            get { return m_Value; }
            set { Set(value); }
        }

        /// <summary>
        /// Clamps to a fixed floor of 0 and calls no callback, where Unity's Slider clamps to its
        /// minValue, rounds when wholeNumbers is set and calls onValueChanged on a change.
        /// </summary>
        void Set(float input)
        {
            float v = input;
            if (v < 0f) v = 0f;
            else if (v > m_MaxValue) v = m_MaxValue;
            m_Value = v;
        }
    }

    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField] bool m_IsOn;

        public ToggleEvent onValueChanged = new ToggleEvent();

        // Setting a different value calls onValueChanged with it.
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                if (onValueChanged != null) onValueChanged.Invoke(m_IsOn);
            }
        }
    }

    public class InputField : Selectable
    {
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [SerializeField] string m_Text = string.Empty;
        [SerializeField] int m_CharacterLimit;
        [SerializeField] Graphic m_Placeholder;
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [NonSerialized] OnValidateInput m_OnValidateInput;

        // Setting runs each character through onValidateInput (a '\0' answer drops it), keeps at
        // most characterLimit characters, and calls onValueChanged when the text changed.
        public string text
        {
            get { return m_Text; }
            set { SetText(value); }
        }

        public int characterLimit
        {
            get { return m_CharacterLimit; }
            set { m_CharacterLimit = Math.Max(0, value); }
        }

        public OnValidateInput onValidateInput
        {
            get { return m_OnValidateInput; }
            set { m_OnValidateInput = value; }
        }

        public OnChangeEvent onValueChanged
        {
            get { return m_OnValueChanged ?? (m_OnValueChanged = new OnChangeEvent()); }
            set { m_OnValueChanged = value; }
        }

        public Graphic placeholder
        {
            get { return m_Placeholder; }
            set { m_Placeholder = value; }
        }

        void SetText(string value)
        {
            if (m_Text == value) return;
            if (value == null) value = string.Empty;
            // A single-line field, as Unity's default: no NULs, newlines or tabs.
            value = value.Replace("\0", string.Empty).Replace("\n", string.Empty).Replace("\t", string.Empty);

            if (m_OnValidateInput != null)
            {
                string result = string.Empty;
                int toCheck = m_CharacterLimit > 0 ? Math.Min(m_CharacterLimit, value.Length) : value.Length;
                for (int i = 0; i < toCheck; ++i)
                {
                    char c = m_OnValidateInput(result, result.Length, value[i]);
                    if (c != 0) result += c;
                }
                m_Text = result;
            }
            else
            {
                m_Text = m_CharacterLimit > 0 && value.Length > m_CharacterLimit ? value.Substring(0, m_CharacterLimit) : value;
            }

            onValueChanged.Invoke(m_Text);
        }
    }

    public abstract class LayoutGroup : UIBehaviour
    {
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] float m_Spacing;

        public float spacing
        {
            get { return m_Spacing; }
            set { m_Spacing = value; }
        }
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class GridLayoutGroup : LayoutGroup
    {
        [SerializeField] Vector2 m_CellSize = new Vector2(100f, 100f);

        public Vector2 cellSize
        {
            get { return m_CellSize; }
            set { m_CellSize = value; }
        }
    }

    /// <summary>
    /// Has no Raycast here, so no pointer hits are found, where Unity's GraphicRaycaster raycasts
    /// pointer events against the canvas's graphics.
    /// </summary>
    public class GraphicRaycaster : UIBehaviour
    {
    }
}
