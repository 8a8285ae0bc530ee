// Stand-in for Unity's uGUI (not Unity's code): Image, Text and Button, which keep what they are
// given; the start wires each button's onClick.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Button : Behaviour
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            readonly List<Events.UnityAction> calls = new List<Events.UnityAction>();
            public void AddListener(Events.UnityAction call) { calls.Add(call); }
            public void Invoke() { foreach (var call in calls.ToArray()) call(); }
        }
    }
}
