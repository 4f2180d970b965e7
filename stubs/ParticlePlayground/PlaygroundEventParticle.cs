// Stand-in for Particle Playground's PlaygroundEventParticle (only named by the vendored event delegate).
namespace ParticlePlayground
{
	public class PlaygroundEventParticle { }
}
