// Stands in for the game's server (not rebuilt): an account as the server keeps it (in memory), its starting
// goods, the hourglass recharge, the caps, and the one place rewards are granted.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServerStandIn
{
	sealed class Rune
	{
		public int ID, Grade = 1, Level = 1, Char;   // Grade 1 C, 2 B, 3 A; Char = the wearer's index, 0 = none
	}

	sealed class Mail
	{
		public long Seq;
		public int ItemID, Count, Grade = 1;
		public string Sender, Title;
		public DateTime ValidTime;
	}

	sealed class Account
	{
		public const int MAX_GOLD = 9999999, MAX_DIAMOND = 99999999, MAX_STAR = 30, MAX_FRIEND_POINT = 30000, MAX_ITEM = 99,
			MAX_FABRIC = 999, MAX_RUNE_MATERIAL = 99999, MAX_RUNES = 99, STAR_RECHARGE_SECONDS = 481, TUTORIAL_FINAL = 3;

		public string Seq, CertKey = "", DeviceID = "", Nickname = "", SocialID = "";
		public int Level = 1, Exp, Gold = 3000, Diamond = 30, Star = MAX_STAR, FriendPoint = 200, RuneMaterial, RuneRefineCount,
			RuneFailCount, AccumPlayCount, Tutorial = TUTORIAL_FINAL;   // no packet reports a tutorial step: past it
		public bool FreeNickname = true, UsedIAP, TenPack;
		public DateTime HourglassTime = DateTime.Now, VipUntil = DateTime.MinValue, LastActivity = DateTime.Now, DailyRewardDay;
		public Dictionary<int, int> Items = new Dictionary<int, int>();          // potions 10011.., fabrics 10101..10104
		public int SelectedChar = 1;
		public Dictionary<int, int> Chars = new Dictionary<int, int> { { 1, 1 } };  // character index -> refine level
		public Dictionary<int, int> Wearing = new Dictionary<int, int> { { 1, 1101 } };  // character index -> worn cloth
		public Dictionary<int, int> Clothes = new Dictionary<int, int> { { 1101, 1 } };  // cloth id -> grade
		public Dictionary<long, Rune> Runes = new Dictionary<long, Rune>();
		public Dictionary<string, int> Stars = new Dictionary<string, int>();     // "zone-stage" -> best star count
		public int LastZone = -1, LastStage = -1;
		public int StageMaxGold, StageAccumGold, StagePlayCount, InfHighScore, InfAccumScore, InfMaxGold, InfMaxWave, InfPlayCount, InfAccumGold;
		public List<Mail> Mails = new List<Mail>();
		public HashSet<long> ReceivedMails = new HashSet<long>();
		public DateTime QuestDay = DateTime.Today;
		public Dictionary<int, int> QuestProgress = new Dictionary<int, int>();   // quest id -> today's progress
		public HashSet<int> QuestsReceived = new HashSet<int>();
		public HashSet<string> Friends = new HashSet<string>(), Requests = new HashSet<string>();  // Requests: asked by them
		public Dictionary<string, DateTime> FriendUsable = new Dictionary<string, DateTime>();
		public HashSet<string> Coupons = new HashSet<string>();
		public string PlaySeq = "", PlayMode = "", PlayFriend = "";
		public int PlayZone, PlayStage;
		public bool PlayResulted, PlayRewarded;
		public int PaidOrders;   // confirmed cash payments not yet spent on a store item

		public bool TutorialDone { get { return Tutorial >= TUTORIAL_FINAL; } }
		public bool Vip { get { return VipUntil > DateTime.Now; } }   // a VIP's friend calls are free
		public int Count(int itemID) { int n; return Items.TryGetValue(itemID, out n) ? n : 0; }

		/// <summary>Hourglasses come back one per 481 s up to 30 (more only through purchases and rewards).</summary>
		public void Recharge(DateTime now)
		{
			if (Star >= MAX_STAR) { HourglassTime = now; return; }
			int n = (int)((now - HourglassTime).TotalSeconds / STAR_RECHARGE_SECONDS);
			if (n <= 0) return;
			Star = Math.Min(MAX_STAR, Star + n);
			HourglassTime = Star >= MAX_STAR ? now : HourglassTime.AddSeconds(n * STAR_RECHARGE_SECONDS);
		}

		/// <summary>Spending hourglasses from a full stock starts the recharge clock now.</summary>
		public void SpendStars(int n, DateTime now)
		{
			if (Star >= MAX_STAR && Star - n < MAX_STAR) HourglassTime = now;
			Star -= n;
		}

		public void NewDay(DateTime now)
		{
			if (QuestDay == now.Date) return;
			QuestDay = now.Date;
			QuestProgress.Clear();
			QuestsReceived.Clear();
		}

		long m_lastRuneSeq;
		public long NextRuneSeq() { return ++m_lastRuneSeq; }   // never reused

		/// <summary>
		/// Grants a reward the way the client's ItemUtility.ProcessGettingReward books it: 10001 gold, 10002 diamonds,
		/// 10003 hourglasses, 10004 friend points, 10011-10019/10029 items, 10101-10104 fabrics, 10202 rune material,
		/// 501-1000 a rune (count = its refine level, grade as given); a negative count fills up to the cap.
		/// Clothes (1101-9999) and 10201 grant nothing, as on the client. Returns the new rune's seq, else -1.
		/// </summary>
		public long Grant(int itemID, int count, int grade)
		{
			if (itemID >= 501 && itemID <= 1000)
			{
				if (count <= 0) return -1;
				long seq = NextRuneSeq();
				Runes[seq] = new Rune { ID = itemID, Grade = Math.Max(1, Math.Min(3, grade)), Level = count };
				return seq;
			}
			switch (itemID)
			{
				case 10001: Gold = Fill(Gold, count, MAX_GOLD); break;
				case 10002: Diamond = Fill(Diamond, count, MAX_DIAMOND); break;
				case 10003: Star += Math.Abs(count); break;
				case 10004: FriendPoint = Fill(FriendPoint, count, MAX_FRIEND_POINT); break;
				case 10202: RuneMaterial = Fill(RuneMaterial, count, MAX_RUNE_MATERIAL); break;
				default:
					if ((itemID >= 10011 && itemID <= 10019) || itemID == 10029) Items[itemID] = Fill(Count(itemID), count, MAX_ITEM);
					else if (itemID >= 10101 && itemID <= 10104) Items[itemID] = Fill(Count(itemID), count, MAX_FABRIC);
					break;
			}
			return -1;
		}

		static int Fill(int have, int count, int cap) { return count < 0 ? cap : (int)Math.Min(cap, (long)have + count); }

		public Rune WornRune(int charIndex) { return Runes.Values.FirstOrDefault(r => r.Char == charIndex); }
	}
}
