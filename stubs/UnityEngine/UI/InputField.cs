// Stand-in for UnityEngine.UI.InputField: the typed text (null reads as empty), onValueChanged raised when it changes.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] string m_Text = "";
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        public string text
        {
            get { return m_Text; }
            set
            {
                string v = value ?? "";
                if (m_Text == v) return;
                // The value is stored as given. Unity's InputField also applies its character
                // limit and strips line breaks in single-line fields.
                m_Text = v;
                m_OnValueChanged.Invoke(m_Text);
            }
        }
    }
}
