// Stands in for NGUI's UIToggle: a click flips the value and runs its onChange handlers; setting value from code only stores it.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
    public List<UIEventHandler> onChange = new List<UIEventHandler>();

    public bool value { get; set; }

    void OnClick()
    {
        if (!enabled) return;
        value = !value;
        UIEventHandler.Execute(onChange);
    }
}
