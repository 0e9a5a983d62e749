/*
 * Displays 0 to 999 with one sprite renderer per digit, least significant first, using _Assets as
 * the sprites for digits 0 to 9.
 */
using System;
using UnityEngine;

public class SpriteNumber : MonoBehaviour
{
    public Sprite [] _Assets;
    public SpriteRenderer [] _Renderers;

    public SpriteNumber()
    {
    }

    public void set(int number)
    {
        if (number < 0) 
        {
            number = 0;
        }
        else if (number > 999)
        {
            throw new ArgumentOutOfRangeException(" SpriteNumber cant display a number of " + number + ", only [0 - 999] supported" );
        }

        gameObject.SetActive(true);

        for (int i = 0; i < _Renderers.Length; i++)
        {
            // Renderer 0 always shows, and higher ones only while digits remain. So 47 on three
            // renderers shows 7 and 4 and hides the third.
            _Renderers[i].enabled = (i == 0)  || (number > 0);
            _Renderers[i].sprite = _Assets[(number % 10)];
            number /= 10;
        }
    }
}
