// Stand-in for Unity's (Shuriken) ParticleSystem: no particles are made; it keeps the settings it is given, and Play,
// Stop, Clear and Simulate do nothing.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public float duration { get; } = 5f;
        public bool enableEmission { get; set; } = true;

        public void Play() { }
        public void Stop() { }
        public void Clear() { }
        public void Simulate(float t) { }
    }
}
