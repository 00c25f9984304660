// Stand-in for the IGAWorks Adbrix analytics plug-in: events are printed.
using UnityEngine;

public static class IgaworksUnityPluginAOS
{
	public static class Adbrix
	{
		public static void buy(string productName) { Debug.Log("Adbrix.buy: " + productName); }
	}
}
