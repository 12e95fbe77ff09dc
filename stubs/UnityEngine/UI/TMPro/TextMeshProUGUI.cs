// Stand-in for TextMeshPro's TMPro.TextMeshProUGUI: plain headless replacement, holds its text, nothing is drawn.
namespace TMPro
{
    public class TextMeshProUGUI : TMP_Text
    {
    }
}
