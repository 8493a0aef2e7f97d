// Stand-in for the Unity engine: UnityEngine.UI.Dropdown (options list and selected index as data).
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public OptionData(string text)
            {
                this.text = text;
            }

            public string text { get; set; }
        }

        [SerializeField] private int m_Value;

        public List<OptionData> options { get; set; } = new List<OptionData>();

        /// <summary>Clamped to the option indices; ignored while there are no options (as in Unity).</summary>
        public int value
        {
            get { return m_Value; }
            set
            {
                if (options.Count == 0)
                {
                    return;
                }
                m_Value = Mathf.Clamp(value, 0, options.Count - 1);
            }
        }

        public void AddOptions(List<string> options)
        {
            foreach (string option in options)
            {
                this.options.Add(new OptionData(option));
            }
        }
    }
}
