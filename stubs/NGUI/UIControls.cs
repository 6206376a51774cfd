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

// Reposition lays the active children out left to right, top to bottom, `columns` a row (0: one row),
// each cell sized by the widest/tallest UIWidget of its column/row plus padding on both sides, centred in it.
public class UITable : MonoBehaviour
{
    public int columns = 0;
    public Vector2 padding = Vector2.zero;
    public bool hideInactive = true;

    public void Reposition()
    {
        List<Transform> cells = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (!hideInactive || child.gameObject.activeSelf) cells.Add(child);
        }
        if (cells.Count == 0) return;
        int cols = columns > 0 ? columns : cells.Count;
        float[] colW = new float[cols];
        float[] rowH = new float[(cells.Count + cols - 1) / cols];
        for (int i = 0; i < cells.Count; i++)
        {
            UIWidget w = cells[i].GetComponent<UIWidget>();
            if (w == null) continue;
            colW[i % cols] = Mathf.Max(colW[i % cols], w.width);
            rowH[i / cols] = Mathf.Max(rowH[i / cols], w.height);
        }
        for (int i = 0; i < cells.Count; i++)
        {
            int c = i % cols, r = i / cols;
            float x = padding.x + colW[c] / 2f, y = padding.y + rowH[r] / 2f;
            for (int k = 0; k < c; k++) x += colW[k] + padding.x * 2f;
            for (int k = 0; k < r; k++) y += rowH[k] + padding.y * 2f;
            cells[i].localPosition = new Vector3(x, -y, cells[i].localPosition.z);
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
