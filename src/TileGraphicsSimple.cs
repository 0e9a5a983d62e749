/*
 * Subclass adding nothing, so it behaves exactly like TileGraphics.
 */
using UnityEngine;

public class TileGraphicsSimple : TileGraphics 
{
}
