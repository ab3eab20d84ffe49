// Stand-in for Unity's UI (UnityEngine.UI): the image and text that the game sets. Nothing is drawn.
namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Color color = new Color(1, 1, 1, 1);

        public Sprite sprite;
    }

    public class Text : Component
    {
        public string text;
    }
}
