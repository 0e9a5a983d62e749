// Stands in for NGUI's UIDraggableCamera and UIDragCamera: keep their settings; nothing drags.
using UnityEngine;

public class UIDraggableCamera : MonoBehaviour
{
    public Vector2 scale = Vector2.one;
}

public class UIDragCamera : MonoBehaviour
{
    public UIDraggableCamera draggableCamera;
}
