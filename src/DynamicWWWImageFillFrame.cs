/*
 * Reverses the base depth order so the image draws one above its frame rather than below it.
 */
using UnityEngine;

public class DynamicWWWImageFillFrame : DynamicWWWImage
{

        public override void setDepth(int depth)
        {
                _Depth = depth;
                _Image.depth = _Depth +1;
                _Frame.depth = _Depth;
        }
}
