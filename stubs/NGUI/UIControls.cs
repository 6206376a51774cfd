// Stand-in for NGUI (UI library): UIButton, UITable, UISlider, UICenterOnChild.
using System.Collections.Generic;
using UnityEngine;

// Shows pressedSprite on the object's UISprite while pressed, normalSprite otherwise.
public class UIButton : MonoBehaviour
{
    string _normal, _pressed;
    bool _down;
    public string normalSprite { get { return _normal; } set { _normal = value; if (!_down) SetSprite(value); } }
    public string pressedSprite { get { return _pressed; } set { _pressed = value; if (_down) SetSprite(value); } }

    void Awake()
    {
        UISprite sprite = GetComponent<UISprite>();
        if (_normal == null && sprite != null) _normal = sprite.spriteName;
    }

    void OnPress(bool down)
    {
        _down = down;
        SetSprite(down ? _pressed : _normal);
    }

    void SetSprite(string name)
    {
        UISprite sprite = GetComponent<UISprite>();
        if (sprite != null && !string.IsNullOrEmpty(name)) sprite.spriteName = name;
    }
}

// Reposition lays the active children out in one row, left to right, each centred in a cell as wide as
// its UIWidget, all cells as tall as the tallest.
public class UITable : MonoBehaviour
{
    public void Reposition()
    {
        List<Transform> cells = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
            if (transform.GetChild(i).gameObject.activeSelf) cells.Add(transform.GetChild(i));
        float x = 0, height = 0;
        foreach (Transform cell in cells)
            if (cell.GetComponent<UIWidget>() != null) height = Mathf.Max(height, cell.GetComponent<UIWidget>().height);
        foreach (Transform cell in cells)
        {
            UIWidget w = cell.GetComponent<UIWidget>();
            float width = w == null ? 0 : w.width;
            cell.localPosition = new Vector3(x + width / 2f, -height / 2f, cell.localPosition.z);
            x += width;
        }
    }
}

public class UISlider : MonoBehaviour
{
    public UIWidget backgroundWidget;
    float _value = 1f;
    public float value { get { return _value; } set { _value = Mathf.Clamp01(value); } }
}

public class UICenterOnChild : MonoBehaviour
{
}
