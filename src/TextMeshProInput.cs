using TMPro;
using UnityEngine;

public class TextMeshProInput : MonoBehaviour
{
    [SerializeField] private TMP_Text _textMesh;

    // The typed text lives in the shown text mesh; typing (the host or a test) sets it.
    public string Text
    {
        get { return _textMesh.text; }
        set { _textMesh.text = value; }
    }
}
