// Stand-in for TextMesh Pro's TMPro.TextMeshProUGUI (a UI Graphic holding text and font size; nothing is drawn).
namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text = "";
        public float fontSize = 36f;
        public TextMeshProFont font;
        public bool enableAutoSizing;
    }
}
