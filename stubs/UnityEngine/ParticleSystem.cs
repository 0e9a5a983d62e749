// Stands in for Unity's ParticleSystem: it tracks whether it plays and emits nothing.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public float startLifetime { get; set; } = 5f;
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
}
