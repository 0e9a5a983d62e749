// Stands in for the Upsight SDK: content requests are printed; no content is shown.
using UnityEngine;

public static class Upsight
{
    public static void sendContentRequest(string placementID, bool showsOverlayImmediately = false, bool shouldAnimate = true)
    {
        Debug.Log("Upsight: content request " + placementID);
    }
}
