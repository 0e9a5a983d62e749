/*
 * Speech bubble that sets a fixed draw order when it wakes, with the tails under the bubble and
 * the bubble under the label, and shows the text it is given in upper case.
 */
using UnityEngine;

public class BubbleScript : MonoBehaviour {

    public UISprite _BubbleSprite;

    public UILabel _Label;
    public UISprite[] _Tails;

    private void Awake()
    {
        _BubbleSprite.depth = 14;
        
        _Label.depth = 15;

        for (int i = 0; i < _Tails.Length; i++)
        {
            _Tails[i].depth = 11;
        }
    }

    public void showTail(int c)
    {
    }

    public void say(string text)
    {
        _Label.text = text.ToUpper();
    }
}
