// Stands in for NGUI's UIButton (project-modified: DoTheHackClick): an OnClick message runs its onClick handlers.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public List<UIEventHandler> onClick = new List<UIEventHandler>();

    void OnClick() { if (enabled) UIEventHandler.Execute(onClick); }

    // Clicks the button from code, the way a player's click is delivered.
    public void DoTheHackClick() { gameObject.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver); }
}
