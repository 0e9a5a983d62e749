/*
 * Wraps one UI button object found through a dotted path, resolving its sprite, button, main label
 * and optional second label once in the constructor. The properties then read and write those
 * cached components directly, and clean releases every reference.
 */
using System;
using UnityEngine;

public class TextButton
{
	private InteractiveObject _InteractiveObject;

	private UILabel _Label;

	private UILabel _LabelTwo;

	private UISprite _Sprite;

	private UIButton _Button;

	private GameObject _Gameobj;

	private string _name = string.Empty;

	private string _parentName = string.Empty;

	public TextButton(string buttonUrl, string tid = "", bool useTID = true)
	{
		_InteractiveObject = InteractiveObject.FindInteractiveObject(buttonUrl);
		// The last two dot-separated segments are the object name and its parent's name, so the
		// path needs at least two segments; for example "Menu.Panel.Play" finds the child "Play"
		// under an object named "Panel".
		string[] array = buttonUrl.Split('.');
		_name = array[array.Length - 1];
		_parentName = array[array.Length - 2];
		_Gameobj = GameObject.Find(_parentName).transform.Find(_name).gameObject;
		_Sprite = _Gameobj.GetComponent<UISprite>();
		// A child named Label is required, while LabelTwo is looked up only if present.
		_Label = _Gameobj.transform.FindChild("Label").GetComponent<UILabel>();
		_Button = _Gameobj.GetComponent<UIButton>();
		if (_Gameobj.transform.FindChild("LabelTwo") != null)
		{
			_LabelTwo = _Gameobj.transform.FindChild("LabelTwo").GetComponent<UILabel>();
		}
		// Label text is set only when TextManager exists: tid is looked up as a text key when
		// useTID is true, otherwise shown as given.
		if (TextManager.Instance != null)
		{
			if (_Label != null)
			{
				if (useTID)
				{
					_Label.text = TextManager.Instance.getText(tid);
				}
				else
				{
					_Label.text = tid;
				}
			}
			else
			{
				Debug.LogError("Could not find UILabel in " + buttonUrl);
			}
		}
		else
		{
			Debug.LogError("Could not find TextManager");
		}
		if (_InteractiveObject == null)
		{
			Debug.LogError("Could not find InteractiveObject in " + buttonUrl);
		}
	}

	/// <summary>
	/// Drops the cached references without destroying the object; properties that use them fail
	/// after this.
	/// </summary>
	public virtual void clean()
	{
		_InteractiveObject = null;
		_name = string.Empty;
		_parentName = string.Empty;
		_Label = null;
		_LabelTwo = null;
		_Sprite = null;
		_Button = null;
		_Gameobj = null;
	}

	public GameObject gameObject
	{
		get
		{
			return _Gameobj;
		}
	}

	public bool visible
	{
		get
		{
			return _Gameobj.activeSelf;
		}
		set
		{
			_Gameobj.SetActive(value);
		}
	}

	public string text
	{
		get
		{
			return _Label.text;
		}
		set
		{
			_Label.text = value;
		}
	}

	public string textTwo
	{
		get
		{
			// Without a second label, reads return empty and writes are ignored.
			if (_LabelTwo != null)
			{
				return _LabelTwo.text;
			}
			return string.Empty;
		}
		set
		{
			if (_LabelTwo != null)
			{
				_LabelTwo.text = value;
			}
		}
	}

	public string spriteName
	{
		get
		{
			return _Sprite.spriteName;
		}
		set
		{
			_Sprite.spriteName = value;
		}
	}

	public UISprite sprite
	{
		get
		{
			return _Sprite;
		}
		set
		{
			_Sprite = value;
		}
	}

	public UIButton uiButton
	{
		get
		{
			return _Button;
		}
		set
		{
			_Button = value;
		}
	}

	/// <summary>
	/// Toggles the InteractiveObject's game object, not the one that visible uses.
	/// </summary>
	public void setActive(bool value)
	{
		_InteractiveObject.gameObject.SetActive(value);
	}

	public InteractiveObject interactiveObject
	{
		get
		{
			return _InteractiveObject;
		}
	}
}
