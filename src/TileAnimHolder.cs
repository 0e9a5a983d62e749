/*
 * Lets other code reach a tile's animation component through one public field.
 */
using UnityEngine;

public class TileAnimHolder : MonoBehaviour
{
    public TileAnimBase
    _Tileanim;
}
