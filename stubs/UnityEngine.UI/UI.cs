// Stand-in for Unity's UI package (UnityEngine.UI): the image, text and input field that the scripts set, and
// the button a scene wires to a handler.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>A tap calls the handlers the scene added to onClick.</summary>
    public class Button : Behaviour, IPointerClickHandler
    {
        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            onClick.Invoke();
        }

        public class ButtonClickedEvent
        {
            private Action mCalls;

            public void AddListener(Action pCall) { mCalls += pCall; }

            public void Invoke()
            {
                if (mCalls != null)
                    mCalls();
            }
        }
    }

    public class Image : Behaviour
    {
        public Sprite sprite { get; set; }
    }

    public class Text : Behaviour
    {
        public string text { get; set; }
    }

    public class InputField : Behaviour
    {
        public string text { get; set; } = string.Empty;
        public bool isFocused { get; private set; }

        public void ActivateInputField()
        {
            isFocused = true;
        }
    }
}
