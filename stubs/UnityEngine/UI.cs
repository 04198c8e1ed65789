// Stand-in for the Unity engine: the UI components (UnityEngine.UI). Not Unity's code; written from what src/ calls.
namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Material m_Material;
        // Made by the first read of .material while none is set.
        Material ownMaterial;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        // The material set, else the image's own.
        public Material material
        {
            get
            {
                if (m_Material != null)
                {
                    return m_Material;
                }
                if (ownMaterial == null)
                {
                    ownMaterial = new Material(Shader.Find("UI/Default"));
                }
                return ownMaterial;
            }
            set { m_Material = value; }
        }
    }

    public class Text : Behaviour
    {
        [SerializeField] string m_Text = "";

        // Null is kept as "".
        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }
    }

    public class Slider : Behaviour
    {
        [SerializeField] float m_MinValue = 0f;
        [SerializeField] float m_MaxValue = 1f;
        [SerializeField] float m_Value;

        public float minValue
        {
            get { return m_MinValue; }
            set
            {
                m_MinValue = value;
                m_Value = Mathf.Clamp(m_Value, m_MinValue, m_MaxValue);
            }
        }

        public float maxValue
        {
            get { return m_MaxValue; }
            set
            {
                m_MaxValue = value;
                m_Value = Mathf.Clamp(m_Value, m_MinValue, m_MaxValue);
            }
        }

        // Kept within minValue..maxValue.
        public float value
        {
            get { return m_Value; }
            set { m_Value = Mathf.Clamp(value, m_MinValue, m_MaxValue); }
        }
    }

    public class InputField : Behaviour
    {
        [SerializeField] string m_Text = "";

        // Null is kept as "".
        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }
    }
}

// Unity keeps Canvas in UnityEngine, not UnityEngine.UI (src/Instancer.cs uses it with only `using UnityEngine;`).
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
    }
}
