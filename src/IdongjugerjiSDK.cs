using UnityEngine;

/// <summary>
/// The Idongjugerji service's wrapper (Java class com.tom.dizzyrun.IdongjugerjiSDKUnity; see
/// JavaPaySDK).
/// </summary>
public class IdongjugerjiSDK : JavaPaySDK
{
	public static IdongjugerjiSDK Instance = null;

	void Start ()
	{
		Instance = this;
		startSDK("Idongjugerji");
	}

	/// <summary>
	/// The pay code is the 3-digit item index (index 7 gives "007"); the server data starts with
	/// "I".
	/// </summary>
	public void Pay(int _index)
	{
		pay("I", string.Format("{0:000}", _index));
	}
}
