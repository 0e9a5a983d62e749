// Stands in for NGUI's UIRect: the base of widgets and panels; its Update message runs OnUpdate.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public virtual float alpha { get; set; } = 1f;

    protected void Update() { OnUpdate(); }

    protected virtual void OnUpdate() { }
}
