// Stand-in for UnityEngine's ParticleSystem, the legacy ParticleEmitter / ParticleRenderer / ParticleAnimator,
// and Animator: components that keep the state the scripts set and read; nothing is simulated or drawn.
namespace UnityEngine
{
	// A blank system is a one-shot of one second (not looping), so effects built on it report their end.
	public sealed class ParticleSystem : Component
	{
		[SerializeField] bool m_loop;
		[SerializeField] float m_duration = 1f;
		[SerializeField] bool m_playOnAwake = true;
		double m_playedAt = -1;

		public bool loop { get { return m_loop; } set { m_loop = value; } }
		public float duration { get { return m_duration; } }
		public bool playOnAwake { get { return m_playOnAwake; } set { m_playOnAwake = value; } }
		public bool isPlaying { get { return m_playedAt >= 0 && (m_loop || Time.s_time < m_playedAt + m_duration); } }

		public void Play() { m_playedAt = Time.s_time; }
	}

	public sealed class ParticleEmitter : Component
	{
		[SerializeField] bool m_emit = true;

		public bool emit { get { return m_emit; } set { m_emit = value; } }
		public void ClearParticles() { }
	}

	public sealed class ParticleRenderer : Renderer { }

	public sealed class ParticleAnimator : Component { }

	public sealed class Animator : Behaviour
	{
		[SerializeField] float m_speed = 1f;

		public float speed { get { return m_speed; } set { m_speed = value; } }
	}
}
