// Stand-in for Unity's ParticleSystem: records that it was started and keeps its emission rate.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        [SerializeField] float emissionRate = 10f;

        public bool isPlaying { get; private set; }

        public EmissionModule emission { get { return new EmissionModule(this); } }

        public void Play() { isPlaying = true; }

        // A view onto the system, like Unity's module structs: setting through a copy changes the system.
        public struct EmissionModule
        {
            readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system) { this.system = system; }

            public float rate { get { return system.emissionRate; } set { system.emissionRate = value; } }
        }
    }
}
