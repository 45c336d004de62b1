// Stand-in for Unity's UI package (UnityEngine.UI): the image, text and input field that the scripts set.
namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite { get; set; }
    }

    public class Text : Behaviour
    {
        public string text { get; set; }
        public Font font { get; set; }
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
