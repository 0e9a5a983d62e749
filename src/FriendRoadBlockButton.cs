/*
 * Road-block variant of the friend button. It also caches a child widget named Frame during awake,
 * and setDepth layers that frame beneath the picture.
 */
using UnityEngine;

public class FriendRoadBlockButton : FriendButton 
{
    private UIWidget _FrameWidget;

    public override void clean()
    {
        base.clean();
        _FrameWidget = null;
    }

    public void setDepth(int depth)
    {
        // The frame goes two above the given depth and the picture three, so the picture draws
        // over the frame; depth 10 gives 12 and 13.
        _FrameWidget.depth = depth + 2;
        _DynamicImage.setDepth(depth + 3);
    }

    //----------------------------------------------------------------
    protected override void awake()
    {
        base.awake();
        _FrameWidget = transform.Find("Frame").GetComponent<UIWidget>();
    }
    //----------------------------------------------------------------
    protected override void start()
    {
        base.start();

    }
}
