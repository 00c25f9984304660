using UnityEngine;
using MovementEffects;

/// <summary>
/// Tapjoyのネイティブコードを触るクラス.
/// </summary>
public class TapjoyDelegator
{
	/// <summary>
	/// 静的クラスのためインスタンス化を禁止する.
	/// </summary>
	public TapjoyDelegator()
	{
		// Any instance creation throws; only the static members may be used.
		throw new UnityException("Static Class");
	}

	/// <summary>
	/// ゲーム起動直後に一回のみ呼べる「userInfoのコスホート」という処理を送信する.
	/// </summary>
	public static void SetUserInfoAndCohort()
	{
		// Every call is gated on the app language not being Chinese. The gated bodies are empty,
		// so no event is sent in either case.
		if (PreferenceManager.Instance.AppLanguage != SelveLin.Language.Chinese)
		{
		}
	}

	/// <summary>
	/// Tapjoyにイベントを送りたい時に呼ぶ.
	/// </summary>
	/// <param name="_category">カテゴリー.</param>
	/// <param name="_name">名前.</param>
	/// <param name="_param1">パラメーター1.</param>
	/// <param name="_param2">パラメーター2.</param>
	public static void TrackEvent(string _category, string _name, string _param1, string _param2 = null, long _value = 0)
	{
		if (PreferenceManager.Instance.AppLanguage != SelveLin.Language.Chinese)
		{
		}
	}

	/// <summary>
	/// Tapjoyにイベントを送りたい時に呼ぶオーバーロード.
	/// パラメーターは3つまで送れる.
	/// </summary>
	/// <param name="_category">カテゴリー.</param>
	/// <param name="_name">名前.</param>
	/// <param name="_param1">パラメーター1.</param>
	/// <param name="_param2">パラメーター2.</param>
	/// <param name="_value1Name">値1の名前.</param>
	/// <param name="_value1">値1.</param>
	/// <param name="_value2Name">値2の名前.</param>
	/// <param name="_value2">値2.</param>
	/// <param name="_value3Name">値3の名前.</param>
	/// <param name="_value3">値3.</param>
	public static void TrackEvent(string _category, string _name, string _param1, string _param2, string _value1Name, long _value1, string _value2Name = null, long _value2 = 0, string _value3Name = null, long _value3 = 0)
	{
		if (PreferenceManager.Instance.AppLanguage != SelveLin.Language.Chinese)
		{
		}
	}

	/// <summary>
	/// Tapjoyに課金した時の決算トラッキング.
	/// </summary>
	/// <param name="_productID">アプリ側で定義したプロダクトID.</param>
	/// <param name="_currencyCode">通貨コード.</param>
	/// <param name="_productPrice">プロダクト価格.</param>
	/// <param name="_campaignID">キャンペーンID.</param>
	public static void TrackPurchase(string _productID, string _currencyCode, double _productPrice, string _campaignID = null)
	{
		if (PreferenceManager.Instance.AppLanguage != SelveLin.Language.Chinese)
		{
		}
	}
}
