/*
 * Runs LoginScene against the test server and follows a new account's path. runLoginScene sets the
 * GAME_CHINA_SDK environment variable for the scene and always puts the earlier value back
 * afterward. The first test takes a fresh device from the logo, through a nickname clash and a
 * second name, to the world map, recording each panel as it opens. The second test cuts the
 * network at the nickname step and checks that the discard panel asks the application to quit.
 */
using System;
using System.Collections.Generic;
using GameServerStandIn;
using UnityEngine;
using Xunit;

public class LoginFlowTests
{
	// LoginScene loaded as the console player does it, against the server stand-in, with the pay SDK setting.
	private static void runLoginScene(string _chinaSDK, Action<GameServer> _body)
	{
		string savedSDK = Environment.GetEnvironmentVariable("GAME_CHINA_SDK");
		try
		{
			Environment.SetEnvironmentVariable("GAME_CHINA_SDK", _chinaSDK);
			Engine.WithServer(server =>
			{
				EngineHost.LoadScene("LoginScene");
				_body(server);
			});
		}
		finally
		{
			// This runs even when the body fails. A null saved value deletes the variable again.
			Environment.SetEnvironmentVariable("GAME_CHINA_SDK", savedSDK);
		}
	}

	private static void typeNickname(NicknamePanel _panel, string _nickname)
	{
		// Typing and tapping go through EZHost on the field's and button's game objects, not
		// through Engine.Tap.
		EZHost.Type(_panel.Textfield_Input.gameObject, _nickname);
		EZHost.Tap(_panel.Button_Confirm.gameObject);
	}

	[Fact]
	public void ANewAccountGoesFromTheLogoThroughTheNicknameToTheWorldMap()
	{
		runLoginScene("JSPaySDK", server =>
		{
			LoginPanelManager panels = LoginGUIManager.Instance.PopupPanelManager;
			List<string> opened = new List<string>();
			foreach (BasePanel panel in new BasePanel[] { panels.Panel_Logo, panels.Panel_Nickname, panels.Panel_DataLoading, panels.Panel_Warning, panels.Panel_DiscardNetwork })
				panel.AddEventListener("opened", e => opened.Add(e.GetTarget().name));

			// The name is taken by another device's account: the server's answer brings the panel back with it.
			server.Handle(new Dictionary<string, string> { { "header", "tSetNewAccount" }, { "deviceid", "other" }, { "nickname", "Runner01" } });
			Engine.RunUntil(() => panels.Panel_Nickname.IsOpended(), 600);
			Assert.Equal(new[] { "Panel_Logo", "Panel_Nickname" }, opened);
			Assert.Equal("Enter a nickname of 6 to 12 letters.", panels.Panel_Nickname.GUIText_Guide.GetText());

			typeNickname(panels.Panel_Nickname, "Runner01");
			// A count of 3 means the nickname panel has opened a second time, after the server's
			// refusal.
			Engine.RunUntil(() => opened.Count == 3 && panels.Panel_Nickname.IsOpended(), 300);
			Assert.Equal("This nickname is already taken.", panels.Panel_Nickname.GUIText_Message.GetText());

			typeNickname(panels.Panel_Nickname, "Runner02");
			Engine.RunUntil(() => Application.loadedLevelName == "WorldMapScene", 300);
			Assert.Equal("WorldMapScene", Application.loadedLevelName);
			// The second name gets through, and only the data loading panel opens before the world
			// map.
			Assert.Equal(new[] { "Panel_Logo", "Panel_Nickname", "Panel_Nickname", "Panel_DataLoading" }, opened);

			// The account the server made for this device is the one loaded, with the strings for the world map.
			string login = server.Handle(new Dictionary<string, string> { { "header", "tGetLogin" }, { "deviceid", UserDataManager.Instance.GetDeviceID() } });
			Assert.Contains("\"accseq\":\"" + UserDataManager.Instance.GetAccountSeq() + "\"", login);
			Assert.NotEqual(string.Empty, UserDataManager.Instance.GetAccountSeq());
			Assert.Equal("Runner02", UserDataManager.Instance.GetNickName());
			Assert.Equal(3000, UserDataManager.Instance.GetGoldCount());
			Assert.Equal("The game will close.", StringManager.Instance.GetData(142));
		});
	}

	[Fact]
	public void WithoutNetworkTheNewAccountEndsInTheDiscardNetworkPanelWhichQuits()
	{
		runLoginScene("MMPaySDK", server =>
		{
			LoginPanelManager panels = LoginGUIManager.Instance.PopupPanelManager;
			Engine.RunUntil(() => panels.Panel_Nickname.IsOpended(), 600);

			// The network goes down only after the nickname panel is up, so just the account
			// creation request fails.
			EngineHost.Offline = true;
			typeNickname(panels.Panel_Nickname, "Runner03");
			Engine.RunUntil(() => panels.Panel_DiscardNetwork.IsOpended(), 300);
			Assert.True(panels.Panel_DiscardNetwork.IsOpended());
			// No account sequence is stored when creation fails.
			Assert.Equal(string.Empty, UserDataManager.Instance.GetAccountSeq());

			EZHost.Tap(panels.Panel_DiscardNetwork.Button_Confirm.gameObject);
			Engine.RunUntil(() => EngineHost.QuitRequested, 60);
			Assert.True(EngineHost.QuitRequested);
			// Quitting is only requested; the scene stays LoginScene.
			Assert.Equal("LoginScene", Application.loadedLevelName);
		});
	}
}
