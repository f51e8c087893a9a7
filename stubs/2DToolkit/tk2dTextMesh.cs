// Stand-in for 2D Toolkit's tk2dTextMesh (text not rendered): the text it shows.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
    [SerializeField] private string _text = "";

    public string text { get => _text; set => _text = value; }
}
