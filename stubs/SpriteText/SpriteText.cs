// Stand-in for EZ GUI's SpriteText: a text label. Nothing is drawn; the text is kept.
using UnityEngine;

public class SpriteText : MonoBehaviour
{
    [SerializeField]
    private string text = string.Empty;

    public string Text
    {
        get { return text; }
        set { text = value ?? string.Empty; }
    }
}
