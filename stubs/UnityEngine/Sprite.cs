// Stands in for Unity's Sprite: a named placeholder with no image.
namespace UnityEngine
{
    public class Sprite : Object { }
}
