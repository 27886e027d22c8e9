// Replacement for the NGUI widgets the scripts use (UIWidget, UILabel, UISprite, UI2DSprite, UIGrid,
// UIScrollView, UIDragScrollView, UIButton, EventDelegate): they keep what the scripts set on them.
// Nothing is drawn; the host reads them to print the screen.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    [SerializeField] Color mColor = Color.white;
    public int width = 100, height = 100;
    public Color color { get => mColor; set => mColor = value; }
    public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
    [SerializeField] string mText = "";
    public string text { get => mText; set => mText = value; }
}

public class UISprite : UIWidget
{
    [SerializeField] string mSpriteName = "";
    public string spriteName { get => mSpriteName; set => mSpriteName = value; }
}

public class UI2DSprite : UIWidget
{
    public float fillAmount = 1;
    public Sprite sprite2D;

    /// <summary>Takes the size of the sprite.</summary>
    public override void MakePixelPerfect()
    {
        if (sprite2D == null) return;
        width = (int)sprite2D.rect.width;
        height = (int)sprite2D.rect.height;
    }
}

public class UIGrid : MonoBehaviour { }
public class UIScrollView : MonoBehaviour { }

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;
}

/// <summary>A clickable widget: a click runs its onClick delegates.</summary>
public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();
}

public class EventDelegate
{
    public delegate void Callback();
    readonly Callback callback;

    public EventDelegate(Callback call) { callback = call; }
    public string methodName => callback.Method.Name;
    public void Execute() => callback();
    public override bool Equals(object obj) => obj is EventDelegate d && d.callback == callback;
    public override int GetHashCode() => callback.GetHashCode();
}
