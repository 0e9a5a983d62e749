/*
 * Wraps a UI button found from a dot-separated path. It resolves the button's InteractiveObject
 * and the game object named by the path's last two segments, then exposes that object's
 * visibility, sprites, position and UIButton. An optional icon sprite goes to a child named
 * "Sprite".
 */
using UnityEngine;

public class IconButton {
    protected InteractiveObject _InteractiveObject;
    protected UISprite _IconSprite;
    protected UISprite _Sprite;
    protected UIButton _Button;
    protected GameObject _Gameobj;
    protected string _name = string.Empty;
    protected string _parentName = string.Empty;

    public IconButton(string buttonUrl, string sprite = null) {
        _InteractiveObject = InteractiveObject.FindInteractiveObject(buttonUrl);
        // The path needs at least two segments. For "A.B.C", "B" is found with GameObject.Find and
        // "C" is searched among its children.
        string[] names = buttonUrl.Split('.');
        _name = names[names.Length - 1];
        _parentName = names[names.Length - 2];
        _Gameobj = GameObject.Find(_parentName).transform.Find(_name).gameObject;
        _Sprite = _Gameobj.GetComponent<UISprite>();
        _Button = _Gameobj.GetComponent<UIButton>();
        if (sprite != null) {
            _IconSprite = _Gameobj.transform.FindChild("Sprite").GetComponent<UISprite>();
            _IconSprite.spriteName = sprite;
        }
        // A missing InteractiveObject is only logged, so the constructor still finishes, but
        // setActive and interactiveObject then have nothing to work on.
        if (_InteractiveObject == null) {
            Debug.LogError("Could not find InteractiveObject in " + buttonUrl);
        }
    }

    public bool visible {
        get { return _Gameobj.activeSelf; }
        set { _Gameobj.SetActive(value); }
    }

    public GameObject gameObject {
        get { return _Gameobj; }
    }

    public string sprite {
        get { return _Sprite.spriteName; }
        set { _Sprite.spriteName = value; }
    }

    /// <summary>
    /// _IconSprite is set only when a sprite was passed to the constructor.
    /// </summary>
    public string iconSprite {
        get { return _IconSprite.spriteName; }
        set { _IconSprite.spriteName = value; }
    }

    public UIButton uiButton {
        get { return _Button; }
        set { _Button = value; }
    }

    public Vector2 localPosition {
        get { return _Gameobj.transform.localPosition; }
        set { _Gameobj.transform.localPosition = value; }
    }

    /// <summary>
    /// Unlike visible, this toggles the InteractiveObject's game object, which is looked up
    /// separately from _Gameobj.
    /// </summary>
    public void setActive(bool value) {
        _InteractiveObject.gameObject.SetActive(value);
    }

    public InteractiveObject interactiveObject {
        get { return _InteractiveObject; }
    }
}
