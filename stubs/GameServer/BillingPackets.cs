// Stands in for the game's server (not rebuilt): the billing packets of the pay SDKs (MMPaySDK, YTPaySDK, and
// JSPaySDK and IdongjugerjiSDK through JavaPaySDK). The server believes the SDK result the client relays (the billing
// stand-in answers unpaid unless a test made it paid); an order confirmed paid becomes one credit that one
// tSetBuyStoreItem(Cash) spends.
using System.Collections.Generic;

namespace GameServerStandIn
{
	public partial class GameServer
	{
		sealed class Order
		{
			public string Account;
			public bool Paid, Reported, Confirmed;   // the first SDK result reported stands
		}

		// By MM trade id, YT order number or JSPay / Idongjugerji order id.
		readonly Dictionary<string, Order> m_orders = new Dictionary<string, Order>();

		void AddBillingPackets()
		{
			// China Unicom sign-in: clientid, clientkey, accesstoken -> userid (needs no game account).
			m_packets["tGetUnicomAuth"] = (q, a) => q.Str("accesstoken") == "" ? Err(MESSAGE, "No token.")
				: Ok("userid", "U" + (q.Str("accesstoken").GetHashCode() & 0x7fffffff));
			// itemid (APPID + 3 digits) -> seq, ordernum of a new unpaid order.
			m_packets["tGetPreOrderNumber_Uni"] = (q, a) =>
			{
				string seq = NewSeq(), number = "YT" + seq;
				m_orders[number] = new Order { Account = a.Seq };
				return Ok("seq", seq, "ordernum", number);
			};
			// seq, ordernum, result "payCode|flag|flag2|msg": flag 1 means paid.
			m_packets["tSetSDKCallBack_Uni"] = (q, a) =>
			{
				Order order = FindOrder(a, q.Str("ordernum"));
				if (order == null) return Err(MESSAGE, "No such order.");
				string[] parts = q.Str("result").Split('|');
				if (!order.Reported) order.Paid = parts.Length > 1 && parts[1].Trim() == "1";
				order.Reported = true;
				return Ok();
			};
			// seq, ordernum -> error 0 paid (the first time: a credit), -1 not paid (yet), -2 no such order.
			m_packets["tGetCheckCurrentOrder_Uni"] = (q, a) => Check(a, FindOrder(a, q.Str("ordernum")));
			// orderreqtime, result "code|tradeID|orderID|payCode|leftDay": code 1 means paid; the order is the trade id.
			m_packets["tSetSDKCallBack_MM"] = (q, a) => Relay(a, q.Str("result"), 1);
			// tradeid, orderreqtime -> as tGetCheckCurrentOrder_Uni.
			m_packets["tGetCheckOrder_MM"] = (q, a) => Check(a, FindOrder(a, q.Str("tradeid")));
			foreach (string sdk in new[] { "JSPay", "Idongjugerji" })
			{
				// result "code|payCode|orderID|msg": code 1 means paid; the order is the order id.
				m_packets["tSetSDKCallBack_" + sdk] = (q, a) => Relay(a, q.Str("result"), 2);
				// orderid -> as tGetCheckCurrentOrder_Uni.
				m_packets["tGetCheckOrder_" + sdk] = (q, a) => Check(a, FindOrder(a, q.Str("orderid")));
			}
		}

		/// <summary>A relayed SDK result whose field at keyField names a new order: paid when its code (field 0) is 1.</summary>
		Dictionary<string, object> Relay(Account a, string result, int keyField)
		{
			string[] parts = result.Split('|');
			string key = parts.Length > keyField ? parts[keyField].Trim() : "";
			if (key != "" && FindOrder(null, key) == null) m_orders[key] = new Order { Account = a.Seq, Paid = parts[0].Trim() == "1" };
			return Ok();
		}

		Order FindOrder(Account a, string key)
		{
			Order order;
			return key != "" && m_orders.TryGetValue(key, out order) && (a == null || order.Account == a.Seq) ? order : null;
		}

		Dictionary<string, object> Check(Account a, Order order)
		{
			if (order == null) return Err(-2, "No such order.");
			if (!order.Paid) return Err(-1, "Not paid.");
			if (!order.Confirmed) { order.Confirmed = true; a.PaidOrders++; }
			return Ok();
		}
	}
}
