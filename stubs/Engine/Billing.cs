// Stands in for the Java side of the four pay SDKs (China Mobile MM, China Unicom "YT", JSPay, Idongjugerji) behind the
// Android bridge (Android.cs); not a Unity API. Start-up (set app, init, login, token, device info) succeeds; EVERY
// payment answers UNPAID with the SDK's failure result, unless a test sets AnswerPaidForTests. Answers reach the game
// as the device's do: UnitySendMessage(object, method, message), i.e. GameObject.Find(object).SendMessage(method,
// message) at the start of the next frame. Device info is a fixed placeholder, never a real address.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public static class Billing
	{
		// The SDKs' Java classes, and the game object (named after its C# wrapper) each one answers.
		public const string MMClass = "com.tom.dizzyrun.MMPaySDKUnity";
		public const string YTClass = "com.tom.dizzyrun.YTPayUnitySDK";
		public const string JSClass = "com.tom.dizzyrun.JSPaySDKUnity";
		public const string IdongjugerjiClass = "com.tom.dizzyrun.IdongjugerjiSDKUnity";

		static readonly Dictionary<string, string> s_objects = new Dictionary<string, string>
		{
			{ MMClass, "MMPaySDK" }, { YTClass, "YTPaySDK" }, { JSClass, "JSPaySDK" }, { IdongjugerjiClass, "IdongjugerjiSDK" },
		};

		// Placeholder device info: not real identifiers or addresses.
		public const string PlaceholderIMSI = "000000000000000";
		public const string PlaceholderIMEI = "000000000000000";
		public const string PlaceholderMacAddress = "00:00:00:00:00:00";
		public const string PlaceholderIPAddress = "0.0.0.0";
		public const string PlaceholderToken = "STANDIN-TOKEN";

		/// <summary>
		/// FOR TESTS ONLY: while true, payments answer paid (the SDK's success result). False by default; the game and the
		/// player never set it; EngineHost.Clear resets it.
		/// </summary>
		public static bool AnswerPaidForTests { get; set; }

		static readonly List<string> s_answers = new List<string>();
		static readonly HashSet<string> s_paidTrades = new HashSet<string>();
		static int s_orders;

		/// <summary>Every answer sent so far, as "Object.Method(message)", oldest first.</summary>
		public static IReadOnlyList<string> Answers { get { return s_answers; } }

		internal static bool Handles(string className) { return s_objects.ContainsKey(className); }

		internal static void Reset()
		{
			AnswerPaidForTests = false;
			s_answers.Clear();
			s_paidTrades.Clear();
			s_orders = 0;
			AndroidBridge.Reset();
		}

		// A static call on an SDK class: the answer, if that call has one, goes back through UnitySendMessage.
		internal static void CallStatic(string className, string method, object[] args)
		{
			string obj = s_objects[className];
			switch (className + "." + method)
			{
			// China Mobile MM. Init: "text:code", 100 = ready. Bill: "code|tradeID|orderID|payCode|leftDay", 1 = paid.
			case MMClass + ".SetListener": return;
			case MMClass + ".SetApp": Answer(obj, "OnSetAppResult", "SetApp:0"); return;
			case MMClass + ".InitApp": Answer(obj, "OnInitAppResult", "INIT_FINISH:100"); return;
			case MMClass + ".BillApp":
				{
					string payCode = Arg(args, 1);
					if (!AnswerPaidForTests) { Answer(obj, "OnBillingAppResult", "0|||" + payCode + "|"); return; }
					string trade = NewOrder("MMT"), order = NewOrder("MMO");
					s_paidTrades.Add(trade);
					Answer(obj, "OnBillingAppResult", "1|" + trade + "|" + order + "|" + payCode + "|0");
					return;
				}
			case MMClass + ".QueryApp":
				Answer(obj, "OnQueryAppResult", (s_paidTrades.Contains(Arg(args, 2)) ? "1|" : "0|") + Arg(args, 2) + "|" + Arg(args, 1));
				return;

			// China Unicom. Init: "text.code", 0 = ready. Bill: "payCode|flag|flag2|msg", flag 1 = paid, 2 = failed, 3 = cancelled.
			case YTClass + ".InitApp": Answer(obj, "OnInitAppResult", "init.0"); return;
			case YTClass + ".GetIPAddress": Answer(obj, "IPResult", PlaceholderIPAddress); return;
			case YTClass + ".GetMacAddress": Answer(obj, "MacResult", PlaceholderMacAddress); return;
			case YTClass + ".GetIMEI": Answer(obj, "IMEIResult", PlaceholderIMEI); return;
			case YTClass + ".GetIMSI": Answer(obj, "IMSIResult", PlaceholderIMSI); return;
			case YTClass + ".Login": Answer(obj, "OnLoginResult", "0|login"); return;
			case YTClass + ".GetToken": Answer(obj, "OnGetTokenResult", PlaceholderToken); return;
			case YTClass + ".Logout": Answer(obj, "OnLogoutResult", "0|logout"); return;
			case YTClass + ".OnApplicationPause": return;
			case YTClass + ".Bill":
				Answer(obj, "OnBillResult", Arg(args, 1) + (AnswerPaidForTests ? "|1|0|success" : "|2|0|failed"));
				return;

			// JSPay and Idongjugerji. Init: "code", 1 = ready. Pay: "code|payCode|orderID|msg", 1 = paid, 2 = failed, 3 = cancelled.
			case JSClass + ".InitApp":
			case IdongjugerjiClass + ".InitApp":
				Answer(obj, "OnInitAppResult", "1");
				return;
			case JSClass + ".Pay":
			case IdongjugerjiClass + ".Pay":
				Answer(obj, "OnPayResult", AnswerPaidForTests ? "1|" + Arg(args, 1) + "|" + NewOrder(className == JSClass ? "JS" : "ID") + "|success"
					: "2|" + Arg(args, 1) + "||failed");
				return;
			}
			Debug.LogWarning("Billing (stand-in): " + className + "." + method + " has no answer.");
		}

		static void Answer(string objectName, string method, string message)
		{
			s_answers.Add(objectName + "." + method + "(" + message + ")");
			Debug.Log("Billing (stand-in) answers " + objectName + "." + method + "(" + message + ")");
			AndroidBridge.UnitySendMessage(objectName, method, message);
		}

		static string Arg(object[] args, int index)
		{
			return index < args.Length && args[index] != null ? System.Convert.ToString(args[index], CultureInfo.InvariantCulture) : string.Empty;
		}

		static string NewOrder(string prefix) { return prefix + (++s_orders).ToString("00000000", CultureInfo.InvariantCulture); }
	}
}
