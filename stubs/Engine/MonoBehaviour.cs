// Stand-in for UnityEngine's MonoBehaviour (Invoke, coroutines), Coroutine and WaitForSeconds.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_awoken, m_started, m_on;  // Awake called; Start called; OnEnable called and not undone

		// Calls the named parameterless method (private ones included) after `time` seconds of game time.
		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time); }
		public void CancelInvoke() { Engine.Invokes.RemoveAll(i => ReferenceEquals(i.target, this)); }
		public void CancelInvoke(string methodName) { Engine.Invokes.RemoveAll(i => ReferenceEquals(i.target, this) && i.name == methodName); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }

		public Coroutine StartCoroutine(string methodName)
		{
			var m = Engine.FindMethod(GetType(), methodName, 0);
			if (m is null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return Engine.StartCoroutine(this, (IEnumerator)Engine.Invoke(this, m, null), methodName);
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine co in Engine.Coroutines)
				if (ReferenceEquals(co.owner, this) && co.name == methodName) co.done = true;
		}
	}

	// A yield value the coroutine scheduler waits on while keepWaiting is true (WWW, AsyncOperation, Coroutine).
	internal interface IYieldInstruction
	{
		bool keepWaiting { get; }
	}

	public sealed class Coroutine : IYieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string name;          // set when started by name
		internal bool done;
		internal int frame;            // frame of the last step: never stepped twice in one frame
		internal double resumeAt = -1; // WaitForSeconds deadline in game time
		internal IYieldInstruction waitFor;

		bool IYieldInstruction.keepWaiting { get { return !done; } }
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
}
