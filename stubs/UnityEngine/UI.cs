// Stand-in for Unity's UI and events, with only the members that are called. A text prints each
// change as "text NAME: VALUE".
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke() => listeners.ToList().ForEach(l => l());
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        string value = "";

        public string text
        {
            get => value;
            set
            {
                if (this.value == value) return;
                this.value = value;
                if (Engine.playing) Console.WriteLine("text " + gameObject.name + ": " + value);
            }
        }
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1);
        public float fillAmount = 1;
    }

    public class Slider : Behaviour
    {
        /// <summary>
        /// Unity's Slider clamps its value to its minimum and maximum, 0 to 1 by default; this stub
        /// stores any float.
        /// </summary>
        public float value;
    }

    public class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }
}
