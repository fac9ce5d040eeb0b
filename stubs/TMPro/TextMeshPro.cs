// Stand-in for TextMeshPro's TMPro.TextMeshPro: TMP text placed in the world.
namespace TMPro
{
    public class TextMeshPro : TMP_Text
    {
    }
}
