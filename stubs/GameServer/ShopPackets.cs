// Stands in for the game's server (not rebuilt): the shop packets (store items, VIP, currency, gacha, cloth
// material, cloth craft, character choice and refine). Prices and pools come from the store, gacha, cloth and
// character tables.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServerStandIn
{
	public partial class GameServer
	{
		const int GACHA_FRIEND_POINT = 100, GACHA_DIAMOND = 5, GACHA_DIAMOND_X5 = 20, VIP_DAYS = 30;

		// What the packages and boxes hold (the tables only price them): item and count each, a negative item being
		// that many draws of that gacha type. They are opened into the mailbox when mailed.
		static readonly Dictionary<int, int[][]> s_contents = new Dictionary<int, int[][]>
		{
			{ 10021, new[] { new[] { 10001, 5000 }, new[] { 10002, 10 }, new[] { 10003, 10 } } },   // Starter Box
			{ 10022, new[] { new[] { -6, 1 } } },                                                    // Rune Box
			{ 20021, new[] { new[] { 10001, 10000 }, new[] { 10003, 10 } } },                       // Weekend Pack
			{ 20022, new[] { new[] { -6, 10 } } },                                                   // Ten Pack
			{ 20023, new[] { new[] { 10002, 30 } } },                                                // Starter Package
			{ 20024, new[] { new[] { -6, 3 } } },                                                    // Rune Package
			{ 20025, new[] { new[] { 10101, 10 }, new[] { 10102, 10 }, new[] { 10103, 10 }, new[] { 10104, 10 } } },  // Outfit Package
		};

		void AddShopPackets()
		{
			// itemid, purchasetype (Diamond: pays the store's cost_dia; Cash: spends one confirmed payment, see
			// BillingPackets, and makes the account VIP for VIP_DAYS more, as the shop's VIP line says). 20001-20005
			// gold, 20006-20010 diamonds, 20011-20014 hourglasses (amount each); store items that are game items
			// (10001-99999) are granted amount times; packages (see s_contents) go to the mailbox. The payback (payback
			// x value) goes to the mailbox, except hourglasses, added at once after the reply's balances (the client
			// adds those itself). The Ten Pack (20022) is sold once.
			m_packets["tSetBuyStoreItem"] = (q, a) =>
			{
				int id = q.Int("itemid");
				Row item = m_db.StoreItem(id);
				if (item == null) return Err(MESSAGE, "This item is not sold.");
				if (id == 20022 && a.TenPack) return Err(MESSAGE, "The Ten Pack is sold once.");
				bool cash = q.Is("purchasetype", "Cash");
				int cost = cash ? item.I("cost_cash") : item.I("cost_dia"), amount = item.I("amount");
				if (cost <= 0) return Err(MESSAGE, cash ? "This item is not sold for money." : "This item is not sold for diamonds.");
				if (cash && a.PaidOrders <= 0) return Err(MESSAGE, "The payment was not confirmed.");
				if (!cash && a.Diamond < cost) return Err(MESSAGE, "Not enough diamonds.");
				if (id >= 20001 && id <= 20005 && (long)a.Gold + amount > Account.MAX_GOLD) return Err(MESSAGE, "You cannot hold more gold.");
				if (cash) { a.PaidOrders--; a.UsedIAP = true; a.VipUntil = (a.VipUntil > DateTime.Now ? a.VipUntil : DateTime.Now).AddDays(VIP_DAYS); }
				else a.Diamond -= cost;
				if (id >= 20001 && id <= 20005) a.Grant(10001, amount, 1);
				else if (id >= 20006 && id <= 20010) a.Grant(10002, amount, 1);
				else if (id >= 20011 && id <= 20014) a.Grant(10003, amount, 1);
				else if (s_contents.ContainsKey(id)) SendMail(a, id, amount, 1, "Shop", item.S("namek"));
				else if (id >= 10001 && id <= 99999) a.Grant(id, amount, 1);
				if (id == 20022) a.TenPack = true;
				Dictionary<string, object> reply = Goods(a);
				if (item.I("payback") == 10003) a.Grant(10003, item.I("value"), 1);
				else if (item.I("payback") > 0) SendMail(a, item.I("payback"), item.I("value"), 1, "Shop", item.S("namek"));
				return reply;
			};
			m_packets["tGetVIPExpire"] = (q, a) => Ok("vipremainsec", VipSeconds(a), "vipremainday", (int)Math.Ceiling(VipSeconds(a) / 86400.0));
			m_packets["tGetCurrency"] = (q, a) => Goods(a);
			// gachatype 5 (100 friend points a draw) or 6 (5 diamonds, 20 for five), count 1 or 5 -> rewards drawn from
			// the gacha table's rows of that type by rate, already granted. -2 short of friend points, -3 of diamonds.
			m_packets["tGetGachaResult"] = (q, a) =>
			{
				int type = q.Int("gachatype"), count = q.Int("count");
				if ((count != 1 && count != 5) || (type != 5 && type != 6) || !m_db.Gacha.Any(r => r.I("type") == type)) return Err(-9, "No such gacha.");
				int cost = type == 5 ? GACHA_FRIEND_POINT * count : count == 5 ? GACHA_DIAMOND_X5 : GACHA_DIAMOND;
				if (type == 5 && a.FriendPoint < cost) return Err(-2, "Not enough friend points.");
				if (type == 6 && a.Diamond < cost) return Err(-3, "Not enough diamonds.");
				if (type == 5) a.FriendPoint -= cost; else a.Diamond -= cost;
				List<object> rewards = new List<object>();
				for (int i = 0; i < count; i++) rewards.Add(Draw(a, type));
				return Ok("rewards", rewards);
			};
			// goodstype (Diamond), itemid (a fabric) -> the store row's amount of it for its cost_dia.
			m_packets["tSetBuyClothMat"] = (q, a) =>
			{
				int id = q.Int("itemid");
				Row item = m_db.StoreItem(id);
				if (id < 10101 || id > 10104 || item == null || item.I("cost_dia") <= 0) return Err(MESSAGE, "This material is not sold.");
				if (!q.Is("goodstype", "Diamond")) return Err(MESSAGE, "Materials are sold for diamonds.");
				if (a.Diamond < item.I("cost_dia")) return Err(MESSAGE, "Not enough diamonds.");
				if (a.Count(id) + item.I("amount") > Account.MAX_FABRIC) return Err(MESSAGE, "You cannot hold more of this material.");
				a.Diamond -= item.I("cost_dia");
				a.Grant(id, item.I("amount"), 1);
				return Goods(a);
			};
			// charindex, clothid -> crafted for the cloth table's gold and fabric (m_value of item m_type), from level
			// open_lv: -1 owned already, -2 level too low or (a first cloth) the character's CharDB lock not met,
			// -4 not enough fabric. The cloth is only added (tSetCharacter wears it); a first cloth makes its character owned.
			m_packets["tSetCloth"] = (q, a) =>
			{
				int id = q.Int("clothid");
				Row cloth = m_db.ById(m_db.Cloth, id);
				if (cloth == null) return Err(MESSAGE, "No such cloth.");
				int ch = cloth.I("ch"), fabric = cloth.I("m_type"), need = fabric > 0 ? cloth.I("m_value") : 0;
				if (a.Clothes.ContainsKey(id)) return Goods(a, "error", -1);
				if (a.Level < cloth.I("open_lv") || (!a.Chars.ContainsKey(ch) && !Unlocked(a, ch))) return Goods(a, "error", -2);
				if (a.Count(fabric) < need) return Goods(a, "error", -4);
				if (a.Gold < cloth.I("gold")) return Err(MESSAGE, "Not enough gold.");
				a.Gold -= cloth.I("gold");
				if (need > 0) a.Items[fabric] -= need;
				a.Clothes[id] = 1;
				if (!a.Chars.ContainsKey(ch)) a.Chars[ch] = 1;
				return Goods(a);
			};
			// charindex, selected, clothid, goodstype. ETC: wear an owned cloth (or the first, x01) and, when
			// selected, play this (owned) character. Gold/Diamond: refine the character one level (buying it at
			// level 1 if not owned and its lock is met, with its first cloth and CharDB's reward rune, whose seq the
			// reply carries) for CharDB's price gold or diamond, up to max_refine; when selected, it is played.
			m_packets["tSetCharacter"] = (q, a) =>
			{
				int ch = q.Int("charindex"), cloth = q.Int("clothid");
				bool gold = q.Is("goodstype", "Gold");
				if (gold || q.Is("goodstype", "Diamond"))
				{
					Row info = m_db.ById(m_db.Chars, ch);
					if (info == null) return Err(MESSAGE, "No such character.");
					int level = a.Chars.ContainsKey(ch) ? a.Chars[ch] : 0, price = info.I(gold ? "price_gold" : "price_diamond");
					if (level == 0 && !Unlocked(a, ch)) return Err(MESSAGE, "This character is still locked.");
					if (level >= Math.Max(1, info.I("properties_max_refine"))) return Err(MESSAGE, "This character is at its highest level.");
					if (price <= 0) return Err(MESSAGE, "This character cannot be refined this way.");
					if ((gold ? a.Gold : a.Diamond) < price) return Err(MESSAGE, gold ? "Not enough gold." : "Not enough diamonds.");
					if (gold) a.Gold -= price; else a.Diamond -= price;
					a.Chars[ch] = level + 1;
					a.Clothes[1000 + ch * 100 + 1] = 1;
					long seq = level == 0 ? a.Grant(info.I("reward_id"), info.I("reward_grade"), info.I("reward_class")) : -1;
					if (q.Flag("selected")) a.SelectedChar = ch;
					return Goods(a, "char", ch, "refine", a.Chars[ch], "seq", seq);
				}
				if (!a.Chars.ContainsKey(ch)) return Err(MESSAGE, "You do not have this character.");
				if (cloth > 0)
				{
					if (!a.Clothes.ContainsKey(cloth) && cloth != 1000 + ch * 100 + 1) return Err(MESSAGE, "You do not have this cloth.");
					a.Wearing[ch] = cloth;
				}
				if (q.Flag("selected")) a.SelectedChar = ch;
				return Goods(a, "char", ch, "refine", a.Chars[ch]);
			};
		}

		/// <summary>
		/// Draws one reward of a gacha type by rate (rows of the gacha table), grants it, and returns its view.
		/// </summary>
		Dictionary<string, object> Draw(Account a, int type)
		{
			int[] r = Pick(type);
			if (r == null) return null;
			long seq = a.Grant(r[0], r[1], r[2]);
			return new Dictionary<string, object> { { "rewardid", r[0] }, { "count", r[1] }, { "seq", seq }, { "grade", r[2] }, { "rate", r[3] } };
		}

		/// <summary>
		/// One row of the gacha type drawn by rate: { reward, count (value_fix, or value_min..value_max), grade (a
		/// rune's rclass_fix, else C), rate }; null when the type has no rows.
		/// </summary>
		int[] Pick(int type)
		{
			List<Row> pool = m_db.Gacha.Where(r => r.I("type") == type).ToList();
			if (pool.Count == 0) return null;
			double total = pool.Sum(r => Math.Max(0f, r.F("rate"))), pick = m_random.NextDouble() * total;
			Row row = total > 0 ? pool.Last() : pool[m_random.Next(pool.Count)];
			foreach (Row r in pool)
			{
				pick -= Math.Max(0f, r.F("rate"));
				if (pick < 0 && total > 0) { row = r; break; }
			}
			int count = Math.Max(1, row.I("value_fix") != 0 ? row.I("value_fix") : Roll(row.I("value_min"), row.I("value_max")));
			return new[] { row.I("reward"), count, Math.Max(1, Math.Min(3, row.I("rclass_fix"))), row.I("rate") };
		}

		/// <summary>CharDB's lock of a character (type: value): 1 zone cleared (its stage 3 full), 2 level, 3 runes, 4 characters, 5 rune refines.</summary>
		bool Unlocked(Account a, int ch)
		{
			Row info = m_db.ById(m_db.Chars, ch);
			if (info == null) return false;
			int v = info.I("lock_value"), stars;
			switch (info.I("lock_type"))
			{
				case 1: return a.Stars.TryGetValue(v + "-3", out stars) && stars >= m_db.Waves(v, 3).Count;
				case 2: return a.Level >= v;
				case 3: return a.Runes.Count >= v;
				case 4: return a.Chars.Count >= v;
				case 5: return a.RuneRefineCount >= v;
				default: return true;
			}
		}

		int Roll(int min, int max) { return max <= min ? min : m_random.Next(min, max + 1); }
	}
}
