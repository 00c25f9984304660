// Stand-in for Unity's audio: AudioClip (a blank clip) and AudioSource, which keeps its clip, volume, loop
// and mute settings and whether it plays. Nothing is heard and nothing is printed.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		internal AudioClip() { }
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }

		internal bool playing { get; private set; }

		// As in Unity, a source without a clip does not play.
		public void Play() { playing = clip != null; }
		public void Stop() { playing = false; }
	}
}
