// The scenes the console player registers, with their root components (Unity's scene files): shared with the tests.
using System;
using UnityEngine;

public static class Scenes
{
	// LoginScene carries the persistent managers, then its root (LoginGUIManager, last). WorldMapScene and
	// GameScene are empty until their roots (WorldMapGUIManager, GameGUIManager and GameManager) are written.
	public static readonly Type[] LoginSceneRoots =
	{
		typeof(StringManager), typeof(PreferenceManager), typeof(SoundManager), typeof(EffectManager), typeof(SceneLoader),
		typeof(WebManager), typeof(UserDataManager), typeof(GameDataManager), typeof(ChinaSDKMgr), typeof(LoginGUIManager),
	};

	public static void Register()
	{
		EngineHost.RegisterScene("LoginScene", LoginSceneRoots);
		EngineHost.RegisterScene("WorldMapScene");
		EngineHost.RegisterScene("GameScene");
	}
}
