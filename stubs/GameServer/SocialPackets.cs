// Stands in for the game's server (not rebuilt): friends, the mailbox, daily quests, coupons and friend points.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServerStandIn
{
	public partial class GameServer
	{
		const int MAIL_DAYS = 30, FRIEND_TYPE_NONE = 1, FRIEND_TYPE_FRIEND = 2, FRIEND_TYPE_ACCEPTING = 3;

		// The server's coupons: code -> reward (item, count), with the name and text tGetCouponMSG lists.
		static readonly (string Code, int Item, int Count, string Name, string Text)[] s_coupons =
		{
			("WELCOME", 10002, 10, "Welcome gift", "10 diamonds by mail"),
			("HOURGLASS", 10003, 5, "Hourglass gift", "5 hourglasses by mail"),
		};

		void AddSocialPackets()
		{
			// Entry 0: the friends; entry 1: the requests waiting for this account's answer.
			m_packets["tGetFriendList"] = (q, a) => new List<object>
			{
				Ok("friends", Players(a, a.Friends, FRIEND_TYPE_FRIEND)),
				Ok("friends", Players(a, a.Requests, FRIEND_TYPE_ACCEPTING)),
			};
			// friendaccseq, request: 1 asks (accepting at once if they asked first), 0 withdraws the request or ends the
			// friendship. -2 oneself, -3 asked already, -4 friends already, -5 no such account.
			m_packets["tSetRequestFriend"] = (q, a) =>
			{
				Account f;
				if (!m_accounts.TryGetValue(q.Str("friendaccseq"), out f)) return Err(-5, "No such player.");
				if (f == a) return Err(-2, "You cannot befriend yourself.");
				if (!q.Flag("request"))
				{
					a.Friends.Remove(f.Seq); f.Friends.Remove(a.Seq); f.Requests.Remove(a.Seq);
					return Ok();
				}
				if (a.Friends.Contains(f.Seq)) return Err(-4, "You are friends already.");
				if (f.Requests.Contains(a.Seq)) return Err(-3, "You asked already.");
				if (a.Requests.Remove(f.Seq)) { a.Friends.Add(f.Seq); f.Friends.Add(a.Seq); }
				else f.Requests.Add(a.Seq);
				return Ok();
			};
			// friendaccseq (one who asked), accept -> friends, or the request is dropped. -5 no such request.
			m_packets["tSetAcceptFriend"] = (q, a) =>
			{
				string seq = q.Str("friendaccseq");
				if (!a.Requests.Remove(seq) || !m_accounts.ContainsKey(seq)) return Err(-5, "No such request.");
				if (q.Flag("accept")) { a.Friends.Add(seq); m_accounts[seq].Friends.Add(a.Seq); m_accounts[seq].Requests.Remove(a.Seq); }
				return Ok();
			};
			// point: the friend of the last run (if any, once per run) gets that many friend points; -1 when none.
			m_packets["tSetFriendlyPoint"] = (q, a) =>
			{
				Account f;
				if (a.PlayFriend == "" || !m_accounts.TryGetValue(a.PlayFriend, out f)) return Err(-1, "No friend to send to.");
				f.FriendPoint = Math.Min(Account.MAX_FRIEND_POINT, f.FriendPoint + Math.Max(0, Math.Min(10, q.Int("point"))));
				a.PlayFriend = "";
				return Ok();
			};
			m_packets["tGetMailBoxList"] = (q, a) => Ok("mails", LiveMails(a).Select(m => (object)new Dictionary<string, object>
			{
				{ "seq", m.Seq }, { "itemid", m.ItemID }, { "count", m.Count }, { "grade", m.Grade }, { "sender", m.Sender },
				{ "title", m.Title }, { "validtime", Time(m.ValidTime) },
			}).ToList());
			// mailseq -> its reward granted: -1 unknown or expired (or friend points at the cap: not taken; or hourglasses
			// past it: granted in full, as LetterPanel.syncData books them with the cap message), -2 received already, -3 no
			// room for another rune. Reply: balances, rewardid, rewardcount, runeclass, seq (a rune's).
			m_packets["tGetReceiveMail"] = (q, a) =>
			{
				long seq = q.Long("mailseq");
				if (a.ReceivedMails.Contains(seq)) return Goods(a, "error", -2);
				Mail m = LiveMails(a).FirstOrDefault(x => x.Seq == seq);
				if (m == null) return Goods(a, "error", -1);
				if (m.ItemID == 10004 && a.FriendPoint >= Account.MAX_FRIEND_POINT) return Goods(a, "error", -1, "rewardid", m.ItemID);
				if (m.ItemID >= 501 && m.ItemID <= 1000 && a.Runes.Count >= Account.MAX_RUNES) return Goods(a, "error", -3);
				a.Mails.Remove(m);
				a.ReceivedMails.Add(seq);
				long runeSeq = a.Grant(m.ItemID, m.Count, m.Grade);
				if (m.ItemID == 10003 && a.Star > Account.MAX_STAR) return Goods(a, "error", -1, "rewardid", m.ItemID);
				return Goods(a, "rewardid", m.ItemID, "rewardcount", m.Count, "runeclass", m.Grade, "seq", runeSeq);
			};
			// Today's quests of the daily quest table open at the account's level, with today's progress (see Progress).
			m_packets["tGetDailyQuest"] = (q, a) =>
			{
				a.NewDay(DateTime.Now);
				return Ok("nowtime", Time(DateTime.Now), "quests", m_db.Quest.Where(r => r.I("dq_acclevel") <= a.Level).Select(r => (object)
					new Dictionary<string, object> { { "id", r.I("id") }, { "value", Math.Min(r.I("dq_value"), Progress(a, r.I("id"))) },
						{ "received", a.QuestsReceived.Contains(r.I("id")) } }).ToList());
			};
			// rewardtype (Quest), id -> the quest's reward (dq_reward x dq_reward_val) goes to the mailbox.
			m_packets["tSetRequestReward"] = (q, a) =>
			{
				a.NewDay(DateTime.Now);
				Row quest = m_db.ById(m_db.Quest, q.Int("id"));
				if (quest == null || !q.Is("rewardtype", "Quest")) return Err(MESSAGE, "No such quest.");
				if (a.QuestsReceived.Contains(quest.I("id"))) return Err(MESSAGE, "The reward was received already.");
				if (Progress(a, quest.I("id")) < quest.I("dq_value")) return Err(MESSAGE, "The quest is not finished yet.");
				a.QuestsReceived.Add(quest.I("id"));
				SendMail(a, quest.I("dq_reward"), quest.I("dq_reward_val"), 1, "Daily quest", quest.S("dq_name"));
				return Ok();
			};
			m_packets["tGetCouponMSG"] = (q, a) => Ok("coupons", s_coupons.Select(c => (object)new Dictionary<string, object>
				{ { "name", c.Name }, { "description", c.Text } }).ToList());
			// code -> its reward by mail; -1 unknown code, -2 used already by this account.
			m_packets["tSetCoupon"] = (q, a) =>
			{
				var coupon = s_coupons.FirstOrDefault(c => string.Equals(c.Code, q.Str("code"), StringComparison.OrdinalIgnoreCase));
				if (coupon.Code == null) return Err(-1, "No such coupon.");
				if (!a.Coupons.Add(coupon.Code)) return Err(-2, "This coupon was used already.");
				SendMail(a, coupon.Item, coupon.Count, 1, "Coupon", coupon.Name);
				return Ok();
			};
		}

		List<object> Players(Account viewer, IEnumerable<string> seqs, int type)
		{
			return seqs.Where(m_accounts.ContainsKey).Select(s => (object)PlayerView(m_accounts[s], viewer, type)).ToList();
		}

		/// <summary>Mails a reward; a package or box (s_contents) is mailed as what it holds.</summary>
		void SendMail(Account a, int itemID, int count, int grade, string sender, string title)
		{
			int[][] contents;
			if (s_contents.TryGetValue(itemID, out contents))
			{
				for (int n = 0; n < Math.Max(1, count); n++)
					foreach (int[] c in contents)
						for (int i = 0; i < (c[0] < 0 ? c[1] : 1); i++)
						{
							int[] r = c[0] < 0 ? Pick(-c[0]) : new[] { c[0], c[1], 1 };
							if (r != null) SendMail(a, r[0], r[1], r[2], sender, title);
						}
				return;
			}
			a.Mails.Add(new Mail { Seq = long.Parse(NewSeq()), ItemID = itemID, Count = count, Grade = grade, Sender = sender,
				Title = title, ValidTime = DateTime.Now.AddDays(MAIL_DAYS) });
		}

		static IEnumerable<Mail> LiveMails(Account a) { return a.Mails.Where(m => m.ValidTime > DateTime.Now); }

		int Progress(Account a, int questID) { int n; return a.QuestProgress.TryGetValue(questID, out n) ? n : 0; }

		/// <summary>
		/// Counts a finished run toward today's quests (DailyQuestDB dq_type): 1 stages cleared (a star or more),
		/// 2 endless runs, 3 gold picked up, 4 runs; dq_charlimit, when not 0, counts only runs of that character.
		/// </summary>
		void CountQuests(Account a, bool stage, bool cleared, int gold)
		{
			a.NewDay(DateTime.Now);
			foreach (Row r in m_db.Quest)
			{
				if (r.I("dq_charlimit") > 0 && r.I("dq_charlimit") != a.SelectedChar) continue;
				int type = r.I("dq_type"), add = type == 1 ? (cleared ? 1 : 0) : type == 2 ? (stage ? 0 : 1) : type == 3 ? gold : type == 4 ? 1 : 0;
				a.QuestProgress[r.I("id")] = Progress(a, r.I("id")) + add;
			}
		}
	}
}
