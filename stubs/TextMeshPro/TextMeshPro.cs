// Stand-in for TextMeshPro's TextMeshPro component (see TMP_Text).
namespace TMPro
{
    public class TextMeshPro : TMP_Text
    {
    }
}
