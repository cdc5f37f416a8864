// Stand-in for NGUI (plain replacement so the project's code runs): UIWidget, UILabel, UISprite, UITexture, UIRoot, UIGrid.
using UnityEngine;

/// <summary>Base of the drawn NGUI elements: a colour whose alpha the alpha tween drives.</summary>
public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public float alpha { get { return color.a; } set { color.a = value; } }
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UISprite : UIWidget
{
    public string spriteName = "";
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
}

/// <summary>The UI's reference resolution.</summary>
public class UIRoot : MonoBehaviour
{
    public int manualWidth = 1280;
    public int manualHeight = 720;
}

/// <summary>Lays its children out in a row, one cell apart, when asked to (repositionNow) and at Start.</summary>
public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f;
    public bool hideInactive;
    public bool repositionNow;

    protected virtual void Start() { Reposition(); }

    protected virtual void Update()
    {
        if (!repositionNow) return;
        repositionNow = false;
        Reposition();
    }

    public void Reposition()
    {
        int i = 0;
        for (int c = 0; c < transform.childCount; c++)
        {
            Transform child = transform.GetChild(c);
            if (hideInactive && !child.gameObject.activeSelf) continue;
            child.localPosition = new Vector3(cellWidth * i++, 0f, child.localPosition.z);
        }
    }
}
