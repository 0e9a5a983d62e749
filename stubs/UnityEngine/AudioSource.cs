// Stands in for Unity's AudioSource: it keeps its volume and plays nothing.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public float volume { get; set; } = 1f;
    }
}
