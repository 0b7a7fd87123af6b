// Stand-in for the Unity engine's UI and 2D pieces that the project's code uses: Sprite, CanvasGroup,
// and the UI namespace's Image and Text. Nothing is drawn; the values are kept for the code to read.
namespace UnityEngine
{
    public class Sprite : Object
    {
        public Sprite(string name = "")
        {
            this.name = name;
        }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Text : MonoBehaviour
    {
        public string text = "";
        public Color color = Color.black;
    }
}
