// Stand-in for NGUI (UI library): UIWidget, UILabel, UISprite.
using UnityEngine;

/// <summary>
/// Only stores these values; unlike NGUI, nothing draws them.
/// </summary>
public class UIWidget : MonoBehaviour
{
    public int width = 100;
    public int height = 100;
    public Color color = Color.white;
    public float alpha { get { return color.a; } set { color.a = value; } }
}

public class UILabel : UIWidget
{
    string _text = "";
    public string text { get { return _text; } set { _text = value ?? ""; } }
}

public class UISprite : UIWidget
{
    public string spriteName;
}
