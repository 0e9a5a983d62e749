/*
 * Component holding an inspector-assigned TileGraphics reference on its GameObject.
 */
using UnityEngine;

public class TileGraphicsHolder : MonoBehaviour
{
    public TileGraphics _TileGraphics;
}
