using UnityEngine;

public class ParticlesTarget : MonoBehaviour
{
    public float targetDistMax = 0.1f;

    public Vector3 target;
    public float speedMin;
    public float speedMax;
    public float moveLifeTime;

    ParticleSystem system;
    ParticleSystem.Particle[] particles;

    // Use this for initialization
    void Start()
    {
        system = GetComponent<ParticleSystem>();
        // Sized once from maxParticles, so raising that limit later at runtime would exceed the
        // buffer.
        particles = new ParticleSystem.Particle[system.main.maxParticles];
    }

    // Update is called once per frame
    void Update()
    {
        int count = system.GetParticles(particles);
        for(int i = 0; i < count; i++)
        {
            var particle = particles[i];
            // Only particles in the last moveLifeTime seconds of their life are pulled toward the
            // target.
            if(particle.remainingLifetime < moveLifeTime)
            {
                if (Vector3.Distance(target, particle.position) > targetDistMax)
                {
                    // Dividing the unsigned seed by its largest value gives a fixed 0 to 1 value per
                    // particle, so each keeps the same speed every frame.
                    float randomValue = particle.randomSeed / (float)uint.MaxValue;
                    float newSpeed = Mathf.Lerp(speedMin, speedMax, randomValue);
                    particle.position = Vector3.MoveTowards(particle.position, target, Time.deltaTime * newSpeed);
                    particles[i] = particle;
                }
            }
        }
        // Only the first count entries are written back.
        system.SetParticles(particles, count);
    }
}
