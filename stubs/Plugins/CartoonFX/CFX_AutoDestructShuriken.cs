// Stands in for Cartoon FX's CFX_AutoDestructShuriken component: the effect's object goes once its
// particle system has played for its particles' lifetime.
using UnityEngine;

public class CFX_AutoDestructShuriken : MonoBehaviour
{
    float _Playing;

    void Update()
    {
        ParticleSystem particles = GetComponent<ParticleSystem>();
        if (particles == null || !particles.isPlaying) return;
        _Playing += Time.deltaTime;
        if (_Playing > particles.startLifetime) Destroy(gameObject);
    }
}
