// A plain stand-in for Unity's UI, not the engine: the text and image that the game's scripts use.
namespace UnityEngine.UI {
    public class Text : Component {
        public string text = string.Empty;
    }

    public class Image : Component {
    }
}
