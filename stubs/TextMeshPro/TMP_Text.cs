// Stand-in for TextMeshPro's TMP_Text (text not rendered): text, colour, and a height of one line height per line.
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        [SerializeField] private string _text = "";
        [SerializeField] private Color _color = Color.white;
        [SerializeField] private float _lineHeight = 1f;

        public string text { get => _text; set => _text = value; }
        public Color color { get => _color; set => _color = value; }
        public float renderedHeight => string.IsNullOrEmpty(_text) ? 0 : _text.Split('\n').Length * _lineHeight;
    }
}
