// Stands in for NGUI's UIToggle: on Start it runs its onChange handlers once with the value it holds
// then; a click flips the value and runs them; setting value from code only stores it.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
    public List<UIEventHandler> onChange = new List<UIEventHandler>();

    public bool value { get; set; }

    void Start()
    {
        UIEventHandler.Execute(onChange);
    }

    void OnClick()
    {
        if (!enabled) return;
        value = !value;
        UIEventHandler.Execute(onChange);
    }
}
