// Stand-in for the Unity engine's UI (UnityEngine.UI): plain state that nothing draws. Not Unity itself.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Slider : Behaviour
    {
        public float value;
    }

    public class Image : Behaviour
    {
        public Color color = new Color(1, 1, 1);
    }
}
