using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Small builders for the layouts in code (Unity's scenes and prefabs): objects, UI rects, canvases,
/// texts, images and buttons, with blank placeholder art. UI positions are screen pixels on screen
/// canvases (720 x 1280, centred at 360, 640) and world units elsewhere.
/// </summary>
public static class Layout
{
    public static GameObject Obj(string name, GameObject parent, float x, float y)
    {
        GameObject go = new GameObject(name);
        Place(go, parent, x, y);
        return go;
    }

    public static GameObject Rect(string name, GameObject parent, float x, float y, float width, float height)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
        Place(go, parent, x, y);
        return go;
    }

    static void Place(GameObject go, GameObject parent, float x, float y)
    {
        if (parent != null)
        {
            go.transform.SetParent(parent.transform);
        }
        go.transform.localPosition = new Vector3(x, y, 0);
    }

    public static GameObject NewCanvas(string name, GameObject parent, float x, float y, float width, float height)
    {
        GameObject go = Rect(name, parent, x, y, width, height);
        go.AddComponent<Canvas>();
        return go;
    }

    public static GameObject ScreenCanvas(string name, GameObject parent)
    {
        return NewCanvas(name, parent, 360, 640, 720, 1280);
    }

    public static Sprite NewSprite(string name)
    {
        Sprite sprite = new Sprite();
        sprite.name = name;
        return sprite;
    }

    public static Text AddText(string name, GameObject parent, float x, float y, string value)
    {
        Text text = Rect(name, parent, x, y, 400, 60).AddComponent<Text>();
        text.text = value;
        return text;
    }

    public static Image AddImage(string name, GameObject parent, float x, float y)
    {
        Image image = Rect(name, parent, x, y, 100, 100).AddComponent<Image>();
        image.sprite = new Sprite();
        return image;
    }

    public static Button AddButton(string name, GameObject parent, float x, float y, UnityAction action)
    {
        Button button = AddImage(name, parent, x, y).gameObject.AddComponent<Button>();
        if (action != null)
        {
            button.onClick.AddListener(action);
        }
        return button;
    }

    public static SpriteRenderer AddSprite(string name, GameObject parent, float x, float y)
    {
        SpriteRenderer renderer = Obj(name, parent, x, y).AddComponent<SpriteRenderer>();
        renderer.sprite = new Sprite();
        return renderer;
    }

    /// <summary>
    /// A popup canvas: a screen canvas with the CanvasGame, its background and the main panel that
    /// slides in and out.
    /// </summary>
    public static T Panel<T>(string name, float width, float height) where T : CanvasGame
    {
        GameObject root = ScreenCanvas(name, null);
        T canvas = root.AddComponent<T>();
        canvas.panelBgr = Rect("PanelBgr", root, 0, 0, 720, 1280);
        canvas.panelMain = Rect("PanelMain", root, 0, 0, width, height);
        return canvas;
    }

    /// <summary>
    /// A world-space banner (sizes in world units), moved about by the code that shows it.
    /// </summary>
    public static GameObject Message(string name, string value)
    {
        GameObject go = NewCanvas(name, null, 0, 0, 5f, 1.5f);
        AddText("TextMessage", go, 0, 0, value);
        return go;
    }
}
