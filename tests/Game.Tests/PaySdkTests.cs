using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PaySdkTests
{
	// ChinaSDKMgr starts the pay SDK of the setting; a purchase, listened to as GoodsShopPanel does,
	// gets the billing stand-in's unpaid answer and ends in "close", never "complete".
	[Fact]
	public void AnUnpaidBillingAnswerEndsThePaymentInClose()
	{
		Engine.Clear();
		string saved = Environment.GetEnvironmentVariable("GAME_CHINA_SDK");
		try
		{
			Environment.SetEnvironmentVariable("GAME_CHINA_SDK", "JSPaySDK");
			new GameObject("UserDataManager").AddComponent<UserDataManager>();
			new GameObject("ChinaSDKMgr").AddComponent<ChinaSDKMgr>();
			Assert.Equal(CHINA_SDK.JSPaySDK, ChinaSDKMgr.Instance.SDK_Kind);
			Engine.RunUntil(() => JSPaySDK.Instance != null, 5);

			List<string> events = new List<string>();
			EventListener record = e => events.Add(e.GetEventType());
			foreach (string type in new[] { "complete", "close", "cancel" })
				JSPaySDK.Instance.AddEventListener(type, record);
			Engine.RunUntil(() => false, 5);
			events.Clear();

			JSPaySDK.Instance.Pay(20001, 6);
			Engine.RunUntil(() => false, 60);
			Assert.Equal(new[] { "close" }, events);
		}
		finally
		{
			Environment.SetEnvironmentVariable("GAME_CHINA_SDK", saved);
			Engine.Clear();
		}
	}
}
