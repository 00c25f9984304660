// Stands in for the game's server (not rebuilt): the account packets (new account, login, account load, tutorial,
// nickname, reset, Google+ link, coupon serial, achievements) and the reply views of an account.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServerStandIn
{
	public partial class GameServer
	{
		// SelveLin.Errors codes of the nickname, reset and Google+ replies.
		const int NICK_EXIST = -1, NOT_ENOUGH_DIA = -2, INVALID_WORD = -3, DEVICE_NOT_EQUAL = -4, NOT_LOGIN = -5, DUPLICATED_ACCOUNT = -6;
		const int NICKNAME_PRICE = 10, MIN_NICKNAME_LENGTH = 6, MAX_NICKNAME_LENGTH = 12;

		/// <summary>The notices the operator posted (message, url; the url may be empty): every account load carries them.</summary>
		public readonly List<string[]> Notices = new List<string[]>();

		void AddAccountPackets()
		{
			// deviceid, nickname -> accseq, certkey, nickname. The device's new account replaces any older one.
			m_packets["tSetNewAccount"] = (q, a) =>
			{
				int bad = CheckNickname(q.Str("nickname"), null);
				if (bad != 0) return Err(bad, "This nickname cannot be used.");
				Account n = new Account { Seq = NewSeq(), DeviceID = q.Str("deviceid"), Nickname = q.Str("nickname") };
				foreach (Account old in m_accounts.Values.Where(o => o.DeviceID == n.DeviceID && n.DeviceID != "")) old.DeviceID = "";
				Row rune = m_db.Runes.OrderBy(r => r.I("id")).FirstOrDefault();
				if (rune != null) { n.Grant(rune.I("id"), 1, 1); n.Grant(rune.I("id"), 1, 1); }   // two starter runes (the rune tutorial)
				m_accounts[n.Seq] = n;
				return SignIn(n);
			};
			// deviceid (userid/password unused: no packet sets them) -> accseq, certkey, nickname; NOT_LOGIN when none.
			m_packets["tGetLogin"] = (q, a) =>
			{
				Account found = m_accounts.Values.FirstOrDefault(o => o.DeviceID != "" && o.DeviceID == q.Str("deviceid"));
				return found == null ? Err(NOT_LOGIN, "No account for this device.") : SignIn(found);
			};
			m_packets["tGetAccountInfo"] = (q, a) => AccountView(a);
			m_packets["tGetCouponSerial"] = (q, a) => Ok("serial", "SL" + a.Seq.PadLeft(8, '0'));
			// nickname: free once, then NICKNAME_PRICE diamonds -> nickname, diamond.
			m_packets["tSetChangeNickName"] = (q, a) =>
			{
				string name = q.Str("nickname");
				int bad = CheckNickname(name, a);
				if (bad != 0) return Entry(bad, "nickname", a.Nickname, "diamond", a.Diamond);
				if (!a.FreeNickname && a.Diamond < NICKNAME_PRICE) return Entry(NOT_ENOUGH_DIA, "nickname", a.Nickname, "diamond", a.Diamond);
				if (a.FreeNickname) a.FreeNickname = false; else a.Diamond -= NICKNAME_PRICE;
				a.Nickname = name;
				return Ok("nickname", a.Nickname, "diamond", a.Diamond);
			};
			// deviceid must be the account's device; the account is deleted (the next login makes a new one).
			m_packets["tSetInitAccount"] = (q, a) =>
			{
				if (q.Str("deviceid") != a.DeviceID) return Err(DEVICE_NOT_EQUAL, "This account belongs to another device.");
				m_accounts.Remove(a.Seq);
				foreach (Account o in m_accounts.Values) { o.Friends.Remove(a.Seq); o.Requests.Remove(a.Seq); }
				return Ok();
			};
			m_packets["tSetGAccInfo"] = (q, a) =>
			{
				string id = q.Str("socialid");
				if (id == "") return Err(MESSAGE, "No Google+ account.");
				if (m_accounts.Values.Any(o => o != a && o.SocialID == id)) return Err(DUPLICATED_ACCOUNT, "This Google+ account is linked to another account.");
				a.SocialID = id;
				return Ok();
			};
			m_packets["tGetAchievement"] = (q, a) => Ok("stagemaxgold", a.StageMaxGold, "stageaccumgold", a.StageAccumGold,
				"stageplaycount", a.StagePlayCount, "infinityhighscore", a.InfHighScore, "infinitymaxgold", a.InfMaxGold,
				"infinitymaxwave", a.InfMaxWave, "infinityplaycount", a.InfPlayCount, "infinityaccumgold", a.InfAccumGold);
		}

		Dictionary<string, object> SignIn(Account a)
		{
			a.CertKey = Guid.NewGuid().ToString("N");
			a.LastActivity = DateTime.Now;
			return Ok("accseq", a.Seq, "certkey", a.CertKey, "nickname", a.Nickname);
		}

		/// <summary>0, or INVALID_WORD (not 6-12 letters and digits, as NicknameUtility) or NICK_EXIST (another account's).</summary>
		int CheckNickname(string name, Account self)
		{
			if (name.Length < MIN_NICKNAME_LENGTH || name.Length > MAX_NICKNAME_LENGTH || !name.All(char.IsLetterOrDigit)) return INVALID_WORD;
			return m_accounts.Values.Any(o => o != self && string.Equals(o.Nickname, name, StringComparison.OrdinalIgnoreCase)) ? NICK_EXIST : 0;
		}

		/// <summary>
		/// The whole account. On the first load of a day it also draws the daily reward (roulette, gacha type 4) into
		/// "dailyreward"; the balances shown are those before it, since the client grants it itself.
		/// </summary>
		Dictionary<string, object> AccountView(Account a)
		{
			DateTime now = DateTime.Now;
			Dictionary<string, object> e = Goods(a);
			e["accseq"] = a.Seq;
			e["nickname"] = a.Nickname;
			e["friendcount"] = a.Friends.Count;
			e["freenickname"] = a.FreeNickname;
			e["tutorial"] = a.TutorialDone;
			e["tutorialnumber"] = a.Tutorial;
			e["usediap"] = a.UsedIAP;
			e["tenpack"] = a.TenPack;
			e["runerefinecount"] = a.RuneRefineCount;
			e["items"] = Counts(a, new[] { 10011, 10012, 10013, 10014, 10015, 10016, 10017, 10018, 10019, 10029 });
			e["vipremainday"] = VipSeconds(a) <= 0 ? 0 : (int)Math.Ceiling(VipSeconds(a) / 86400.0);
			e["vipremainsec"] = VipSeconds(a);
			e["lastplayzone"] = a.LastZone;
			e["lastplaystage"] = a.LastStage;
			e["characters"] = a.Chars.Select(c => (object)new Dictionary<string, object> { { "char", c.Key }, { "used", c.Key == a.SelectedChar },
				{ "refine", c.Value }, { "clothid", WornCloth(a, c.Key) }, { "material", 0 } }).ToList();
			e["clothes"] = a.Clothes.Select(c => (object)new Dictionary<string, object> { { "clothid", c.Key }, { "char", (c.Key - 1000) / 100 },
				{ "grade", c.Value }, { "used", a.Wearing.ContainsValue(c.Key) } }).ToList();
			e["runes"] = a.Runes.Select(r => (object)RuneView(r.Key, r.Value)).ToList();
			e["stages"] = a.Stars.Select(s => (object)new Dictionary<string, object> { { "zone", int.Parse(s.Key.Split('-')[0]) },
				{ "stage", int.Parse(s.Key.Split('-')[1]) }, { "star", s.Value } }).ToList();
			e["infinity"] = RankView(a);
			e["runerefine"] = RefineTable();
			e["mailcount"] = LiveMails(a).Count();
			e["friendrequestcount"] = a.Requests.Count(m_accounts.ContainsKey);
			e["notices"] = Notices.Select(n => (object)new Dictionary<string, object> { { "message", n[0] }, { "url", n[1] } }).ToList();
			if (a.DailyRewardDay != now.Date)
			{
				a.DailyRewardDay = now.Date;
				Dictionary<string, object> reward = Draw(a, 4);
				if (reward != null) e["dailyreward"] = reward;
			}
			return e;
		}

		/// <summary>The balances every goods reply carries (WebResultFactory.CreateAccountInfoList).</summary>
		Dictionary<string, object> Goods(Account a)
		{
			return Ok("level", a.Level, "exp", a.Exp, "gold", a.Gold, "star", a.Star, "diamond", a.Diamond, "friendpoint", a.FriendPoint,
				"runematerial", a.RuneMaterial, "accumplaycount", a.AccumPlayCount, "hourglasstime", Time(a.HourglassTime),
				"servertime", Time(DateTime.Now), "clothmaterial", Counts(a, new[] { 10101, 10102, 10103, 10104 }));
		}

		/// <summary>Goods plus more pairs.</summary>
		Dictionary<string, object> Goods(Account a, params object[] pairs)
		{
			Dictionary<string, object> e = Goods(a);
			for (int i = 0; i + 1 < pairs.Length; i += 2) e[(string)pairs[i]] = pairs[i + 1];
			return e;
		}

		static Dictionary<string, object> Counts(Account a, int[] ids) { return ids.ToDictionary(id => id.ToString(), id => (object)a.Count(id)); }

		static int VipSeconds(Account a) { return (int)Math.Max(0, Math.Min(int.MaxValue, (a.VipUntil - DateTime.Now).TotalSeconds)); }

		static int WornCloth(Account a, int charIndex) { int id; return a.Wearing.TryGetValue(charIndex, out id) ? id : 1000 + charIndex * 100 + 1; }

		static Dictionary<string, object> RuneView(long seq, Rune r)
		{
			return new Dictionary<string, object> { { "seq", seq }, { "id", r.ID }, { "grade", r.Grade }, { "level", r.Level },
				{ "suboptid", 0 }, { "suboptvalue", 0 }, { "char", r.Char } };
		}

		/// <summary>
		/// Another account as a friend, a pending request or a random friend (WebResultFactory.ReadFriend / ReadRank); to a
		/// VIP viewer a friend is never waiting.
		/// </summary>
		Dictionary<string, object> PlayerView(Account a, Account viewer, int type)
		{
			Rune rune = a.WornRune(a.SelectedChar) ?? new Rune { ID = 0 };
			DateTime usable;
			return new Dictionary<string, object> { { "accseq", a.Seq }, { "nickname", a.Nickname }, { "character", a.SelectedChar },
				{ "level", a.Level }, { "charrefine", a.Chars[a.SelectedChar] }, { "clothid", WornCloth(a, a.SelectedChar) }, { "clothgrade", 1 },
				{ "runeid", rune.ID }, { "runegrade", rune.Grade }, { "runelevel", rune.ID > 0 ? rune.Level : 0 }, { "type", type },
				{ "lastactivity", Time(a.LastActivity) }, { "score", a.InfHighScore },
				{ "useabletime", Time(!viewer.Vip && viewer.FriendUsable.TryGetValue(a.Seq, out usable) ? usable : DateTime.Now.AddDays(-1)) } };
		}
	}
}
