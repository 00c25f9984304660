using System.Collections;
using UnityEngine;

/// <summary>
/// Runs coroutines for plain objects (the data parsers, the input controllers' revert routines)
/// that cannot start them themselves. One CoroutineHandler component on its own GameObject is
/// created on first use and kept across scene loads.
/// </summary>
public class CoroutineHandler : MonoBehaviour
{
	private const string OBJECT_NAME = "CoroutineHandler";

	private static CoroutineHandler m_instance;

//=========================================================
// public functions
//---------------------------------------------------------
	public static void Start_Coroutine(IEnumerator _routine)
	{
		getInstance().StartCoroutine(_routine);
	}

//=========================================================
// private functions
//---------------------------------------------------------
	private static CoroutineHandler getInstance()
	{
		// A destroyed handler compares equal to null, so a new one is made in that case too.
		if (m_instance == null)
		{
			GameObject handlerObject = new GameObject(OBJECT_NAME);
			m_instance = handlerObject.AddComponent<CoroutineHandler>();
			DontDestroyOnLoad(handlerObject);
		}

		return m_instance;
	}
}
