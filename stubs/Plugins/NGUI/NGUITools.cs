// Stands in for NGUI's NGUITools (only FindInParents is used).
using UnityEngine;

public static class NGUITools
{
    // The component T on go or its nearest ancestor that has one, else null.
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null) return null;
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            T c = t.GetComponent<T>();
            if (c != null) return c;
        }
        return null;
    }
}
