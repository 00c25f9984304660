// Stand-in for Unity's Android bridge (AndroidJavaClass, AndroidJavaObject, AndroidJavaRunnable; no Java VM here):
// only the members the pay SDK wrappers call. The activity's runOnUiThread runs the runnable; static calls on the
// pay SDKs' Java classes go to the billing stand-in (Billing.cs), which answers the way the device SDK does, through
// UnitySendMessage (GameObject.Find(name).SendMessage(method, message) on a later frame). No device info is real.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	// A Java Runnable backed by a C# delegate.
	public delegate void AndroidJavaRunnable();

	// A Java object: here the current activity, or a class (AndroidJavaClass).
	public class AndroidJavaObject
	{
		internal const string UnityPlayerClass = "com.unity3d.player.UnityPlayer";
		internal const string ActivityClass = "com.unity3d.player.UnityPlayerActivity";

		internal readonly string m_className;

		internal AndroidJavaObject(string className) { m_className = className ?? string.Empty; }

		// Instance methods. Only the activity's runOnUiThread(runnable) does something: it runs the runnable
		// (the UI thread's work here is the runnable's static calls, whose answers come on later frames).
		public void Call(string methodName, params object[] args)
		{
			if (m_className == ActivityClass && methodName == "runOnUiThread" && args != null && args.Length == 1 && args[0] is AndroidJavaRunnable run)
			{
				run();
				return;
			}
			Debug.LogWarning("AndroidJavaObject (stand-in): " + m_className + "." + methodName + " is not available; nothing done.");
		}

		// Static methods: those of the pay SDK classes go to the billing stand-in.
		public void CallStatic(string methodName, params object[] args)
		{
			if (Billing.Handles(m_className))
			{
				Billing.CallStatic(m_className, methodName, args ?? new object[0]);
				return;
			}
			Debug.LogWarning("AndroidJavaObject (stand-in): static " + m_className + "." + methodName + " is not available; nothing done.");
		}

		// Static fields: UnityPlayer.currentActivity only.
		public FieldType GetStatic<FieldType>(string fieldName)
		{
			if (m_className == UnityPlayerClass && fieldName == "currentActivity" && typeof(FieldType).IsAssignableFrom(typeof(AndroidJavaObject)))
				return (FieldType)(object)new AndroidJavaObject(ActivityClass);
			Debug.LogWarning("AndroidJavaObject (stand-in): static field " + m_className + "." + fieldName + " is not available.");
			return default(FieldType);
		}

		public override string ToString() { return m_className; }
	}

	// A Java class, for its static members.
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	// The Java side's UnitySendMessage(objectName, methodName, message): queued, and delivered at the start of the
	// next frame (EngineHost.Step) to the active object of that name, as the device does from its Java thread.
	internal static class AndroidBridge
	{
		static readonly List<(int frame, string objectName, string methodName, string message)> s_queue =
			new List<(int, string, string, string)>();

		internal static void UnitySendMessage(string objectName, string methodName, string message)
		{
			s_queue.Add((Time.frameCount + 1, objectName, methodName, message ?? string.Empty));
		}

		internal static void Deliver()
		{
			List<(int frame, string objectName, string methodName, string message)> due = s_queue.FindAll(m => m.frame <= Time.frameCount);
			s_queue.RemoveAll(m => m.frame <= Time.frameCount);
			foreach (var m in due)
			{
				GameObject target = GameObject.Find(m.objectName);
				if (target == null)
				{
					Debug.LogWarning("UnitySendMessage: object " + m.objectName + " not found (" + m.methodName + ").");
					continue;
				}
				target.SendMessage(m.methodName, m.message);
			}
		}

		internal static void Reset() { s_queue.Clear(); }
	}
}
