// Plain stand-in for the engine's UI widgets: they hold text and values; the host calls the
// handlers that a scene wires to a button's click or a field's end of edit.
using System;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = string.Empty;
    }

    public class InputField : Behaviour
    {
        public string text = string.Empty;
        public Action<string> onEndEdit;
    }

    public class Scrollbar : Behaviour
    {
        public float value;
    }

    public class Button : Behaviour
    {
        public Action onClick;
    }
}
