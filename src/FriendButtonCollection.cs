/*
 * Stacks friend buttons vertically. Each add re-lays out the whole list, placing every button at
 * the collection's own local position plus its parent's, raised by the summed collider heights of
 * the buttons before it. clear destroys the buttons' GameObjects and empties the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendButtonCollection : MonoBehaviour 
{
    public readonly static Vector3 BUTTON_OFFSET = new Vector3(0, 150, 0);

    private List<FriendButton> _ButtonList = new List<FriendButton>();

    public float addButton(FriendButton button)
    {
        _ButtonList.Add(button);
        position();
        return _ButtonList[_ButtonList.Count - 1].transform.localPosition.y;
    }

    private void position()
    {
        Vector3 offset = Vector3.zero;
        for (int i = 0; i < _ButtonList.Count; i++)
        {
            _ButtonList[i].transform.localPosition = offset + transform.localPosition + transform.parent.localPosition;
            // With collider heights 100 and 120, the buttons sit at base y, base y + 100 and base
            // y + 220; addButton returns the newest one's y.
            offset.y += _ButtonList[i].getSize().y;
        }
    }

    public void clear()
    {
        while (_ButtonList.Count > 0)
        {
            Destroy(_ButtonList[0].gameObject);
            _ButtonList.RemoveAt(0);
        }
    }
}
