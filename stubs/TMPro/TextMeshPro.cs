// Plain stand-in of TextMeshPro: a text is data (text, colour, enabled) that the host prints; the
// input validators' base class is only the abstract Validate.
using UnityEngine;

namespace TMPro
{
    public class TextMeshPro : MonoBehaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public abstract class TMP_InputValidator : ScriptableObject
    {
        public abstract char Validate(ref string text, ref int pos, char ch);
    }
}
