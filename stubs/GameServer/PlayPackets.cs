// Stands in for the game's server (not rebuilt): a run from preparation to result (prepare, start with its play
// seq and costs, continue, stage result and chests, endless result and ranking), with exp and levels.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServerStandIn
{
	public partial class GameServer
	{
		const int INFINITY_STARS = 5, RANDOM_FRIEND_GOLD = 500, WAITING_FRIEND_DIAMONDS = 1, CONTINUE_DIAMONDS = 5,
			FRIEND_WAIT_HOURS = 1, MAX_CHESTS = 5, MAX_RUN_GOLD = 999999, MAX_RUN_EXP = 99999, TOP_RANKS = 10;

		void AddPlayPackets()
		{
			// mode -> a random other player (not a friend), the friends (useabletime: free again at), freeremain -1
			// (no free-call count), diafriend; Infinite adds the friends' and the top endless ranking.
			m_packets["tGetPrepareMode"] = (q, a) =>
			{
				List<Account> others = m_accounts.Values.Where(o => o != a && !a.Friends.Contains(o.Seq)).ToList();
				Dictionary<string, object> e = Ok("friends", Players(a, a.Friends, FRIEND_TYPE_FRIEND), "freeremain", -1,
					"diafriend", WAITING_FRIEND_DIAMONDS);
				if (others.Count > 0) e["randomfriend"] = PlayerView(others[m_random.Next(others.Count)], a, FRIEND_TYPE_NONE);
				if (q.Is("mode", "Infinite"))
				{
					e["friendrank"] = a.Friends.Where(m_accounts.ContainsKey).Select(s => m_accounts[s]).Concat(new[] { a })
						.OrderByDescending(o => o.InfHighScore).Select(o => (object)PlayerView(o, a, FRIEND_TYPE_FRIEND)).ToList();
					e["toprank"] = Ranking().Take(TOP_RANKS).Select(o => (object)PlayerView(o, a, FRIEND_TYPE_NONE)).ToList();
				}
				return e;
			};
			m_packets["tGetInfinityRank"] = (q, a) => RankView(a);
			// mode, zone, stage, charindex, items, friendaccseq, randomfriend -> playseq and the balances. Charges the
			// stage's start gold (its first map row's "gold") or 5 hourglasses (Infinite); per chosen item one held, or
			// its store cost_gold when none is held; a random friend 500 gold (x0.2 up to level 10, x0.5 up to 20); a
			// friend still waiting 1 diamond (a friend used waits FRIEND_WAIT_HOURS), none during VIP days (PlayerView
			// shows a VIP no friend waiting).
			m_packets["tSetGameStart"] = (q, a) =>
			{
				bool stage = !q.Is("mode", "Infinite");
				int zone = q.Int("zone"), number = q.Int("stage"), ch = q.Int("charindex"), gold = 0, diamonds = 0;
				List<Row> waves = m_db.Waves(zone, number);
				if (!q.Is("mode", "Stage") && stage) return Err(MESSAGE, "No such mode.");
				if (stage && waves.Count == 0) return Err(MESSAGE, "No such stage.");
				if (!a.Chars.ContainsKey(ch)) return Err(MESSAGE, "You do not have this character.");
				if (stage) gold += waves[0].I("gold");
				List<int> items = q.Str("items").Split(',').Where(s => s.Trim() != "").Select(s => int.TryParse(s, out int id) ? id : 0).ToList();
				foreach (int id in items)
				{
					Row item = m_db.ById(m_db.Items, id);
					if (item == null || (item.I("use") != 1 && item.I("use") != (stage ? 2 : 3))) return Err(MESSAGE, "This item cannot be used here.");
					if (a.Count(id) < 1 && (m_db.StoreItem(id) == null || m_db.StoreItem(id).I("cost_gold") <= 0)) return Err(MESSAGE, "You have none of this item.");
					if (a.Count(id) < 1) gold += m_db.StoreItem(id).I("cost_gold");
				}
				string friend = q.Str("friendaccseq");
				DateTime usable;
				if (friend != "" && !m_accounts.ContainsKey(friend)) return Err(MESSAGE, "No such friend.");
				if (friend != "" && q.Flag("randomfriend")) gold += a.Level <= 10 ? RANDOM_FRIEND_GOLD / 5 : a.Level <= 20 ? RANDOM_FRIEND_GOLD / 2 : RANDOM_FRIEND_GOLD;
				else if (friend != "" && !a.Friends.Contains(friend)) return Err(MESSAGE, "This player is not your friend.");
				else if (friend != "" && !a.Vip && a.FriendUsable.TryGetValue(friend, out usable) && usable > DateTime.Now) diamonds += WAITING_FRIEND_DIAMONDS;
				if (!stage && a.Star < INFINITY_STARS) return Err(MESSAGE, "Not enough hourglasses.");
				if (a.Gold < gold) return Err(MESSAGE, "Not enough gold.");
				if (a.Diamond < diamonds) return Err(MESSAGE, "Not enough diamonds.");
				a.Gold -= gold;
				a.Diamond -= diamonds;
				if (!stage) a.SpendStars(INFINITY_STARS, DateTime.Now);
				foreach (int id in items) if (a.Count(id) > 0) a.Items[id]--;
				if (friend != "" && !q.Flag("randomfriend")) a.FriendUsable[friend] = DateTime.Now.AddHours(FRIEND_WAIT_HOURS);
				a.PlaySeq = NewSeq();
				a.PlayMode = stage ? "Stage" : "Infinite";
				a.PlayZone = zone; a.PlayStage = number;
				a.PlayFriend = friend;
				a.PlayResulted = a.PlayRewarded = false;
				a.AccumPlayCount++;
				a.SelectedChar = ch;
				if (stage) { a.LastZone = zone; a.LastStage = number; }
				return Goods(a, "playseq", a.PlaySeq);
			};
			// playseq (the run going on) -> 5 diamonds.
			m_packets["tSetContinue"] = (q, a) =>
			{
				if (!Playing(a, q, null)) return Err(MESSAGE, "This run is over.");
				if (a.Diamond < CONTINUE_DIAMONDS) return Err(MESSAGE, "Not enough diamonds.");
				a.Diamond -= CONTINUE_DIAMONDS;
				return Goods(a);
			};
			// playseq, zone, stage, starcount (waves cleared, at most the stage's map rows), gold, exp -> the best star
			// count kept, gold and exp added (exp as ReplayExp leaves it, see AddExp), records and quests counted; once per
			// run.
			m_packets["tSetStageResult"] = (q, a) =>
			{
				if (!Playing(a, q, "Stage") || q.Int("zone") != a.PlayZone || q.Int("stage") != a.PlayStage) return Err(MESSAGE, "This run is unknown or over.");
				int stars = Math.Max(0, Math.Min(m_db.Waves(a.PlayZone, a.PlayStage).Count, q.Int("starcount")));
				int gold = Math.Max(0, Math.Min(MAX_RUN_GOLD, q.Int("gold"))), exp = ReplayExp(a, a.PlayZone, q.Int("exp"));
				string key = a.PlayZone + "-" + a.PlayStage;
				int best;
				a.Stars.TryGetValue(key, out best);
				if (stars > best || !a.Stars.ContainsKey(key)) a.Stars[key] = Math.Max(best, stars);
				a.PlayResulted = true;
				a.Gold = Math.Min(Account.MAX_GOLD, a.Gold + gold);
				a.StageMaxGold = Math.Max(a.StageMaxGold, gold);
				a.StageAccumGold += gold;
				a.StagePlayCount++;
				CountQuests(a, true, stars > 0, gold);
				List<object> levelUps = AddExp(a, exp);
				return Goods(a, "starcount", a.Stars[key], "levelup", levelUps);
			};
			// stage, zone, count (random boxes picked up), playseq -> that many chests (at most 5 and the stage's
			// waves), each drawn (see ChestType) and granted; once per run.
			m_packets["tGetStageReward"] = (q, a) =>
			{
				if (q.Str("playseq") != a.PlaySeq || a.PlaySeq == "" || a.PlayMode != "Stage" || a.PlayRewarded
					|| q.Int("zone") != a.PlayZone || q.Int("stage") != a.PlayStage) return Err(MESSAGE, "This run is unknown or rewarded already.");
				a.PlayRewarded = true;
				int chests = Math.Max(0, Math.Min(Math.Min(MAX_CHESTS, m_db.Waves(a.PlayZone, a.PlayStage).Count), q.Int("count")));
				int type = ChestType(a.PlayZone);
				List<object> rewards = new List<object>();
				for (int i = 0; i < chests && type > 0; i++) rewards.Add(Draw(a, type));
				return Ok("rewards", rewards);
			};
			// playseq, score, gold, wave, exp -> gold and exp added, the endless records (high score, accumulated score,
			// max gold and wave) kept, quests counted; replies the balances, the ranking and newrecord; once per run.
			m_packets["tSetInfinityResult"] = (q, a) =>
			{
				if (!Playing(a, q, "Infinite")) return Err(MESSAGE, "This run is unknown or over.");
				int score = Math.Max(0, q.Int("score")), gold = Math.Max(0, Math.Min(MAX_RUN_GOLD, q.Int("gold"))), wave = Math.Max(0, q.Int("wave"));
				bool record = score > a.InfHighScore;
				a.PlayResulted = true;
				a.Gold = Math.Min(Account.MAX_GOLD, a.Gold + gold);
				a.InfHighScore = Math.Max(a.InfHighScore, score);
				a.InfAccumScore += score;
				a.InfMaxGold = Math.Max(a.InfMaxGold, gold);
				a.InfMaxWave = Math.Max(a.InfMaxWave, wave);
				a.InfPlayCount++;
				a.InfAccumGold += gold;
				CountQuests(a, false, false, gold);
				List<object> levelUps = AddExp(a, q.Int("exp"));
				Dictionary<string, object> e = Goods(a, "newrecord", record, "levelup", levelUps);
				foreach (KeyValuePair<string, object> pair in RankView(a)) if (pair.Key != "error") e[pair.Key] = pair.Value;
				return e;
			};
		}

		/// <summary>The run of this playseq is going on (started, no result yet), in this mode when one is given.</summary>
		static bool Playing(Account a, Request q, string mode)
		{
			return a.PlaySeq != "" && q.Str("playseq") == a.PlaySeq && !a.PlayResulted && (mode == null || a.PlayMode == mode);
		}

		/// <summary>
		/// The chest gacha type of a zone: the lowest type outside 4-6 with rows of that zoneid, else of any zone, else
		/// the roulette's (4).
		/// </summary>
		int ChestType(int zone)
		{
			IEnumerable<Row> chests = m_db.Gacha.Where(r => r.I("type") < 4 || r.I("type") > 6);
			Row row = chests.Where(r => r.I("zoneid") == zone).OrderBy(r => r.I("type")).FirstOrDefault() ?? chests.OrderBy(r => r.I("type")).FirstOrDefault();
			return row == null ? 4 : row.I("type");
		}

		/// <summary>
		/// Adds run exp (the account keeps its total exp); the level is the highest "lv" of the level table whose
		/// accm_exp the total reaches. Each level gained mails its lv_rewardid x lv_rewardvalue; returns those levels.
		/// </summary>
		List<object> AddExp(Account a, int exp)
		{
			a.Exp = (int)Math.Min(int.MaxValue, (long)a.Exp + Math.Max(0, Math.Min(MAX_RUN_EXP, exp)));
			List<object> ups = new List<object>();
			foreach (Row r in m_db.Level.Where(r => r.I("lv") > a.Level && r.I("accm_exp") <= a.Exp).OrderBy(r => r.I("lv")))
			{
				a.Level = r.I("lv");
				if (r.I("lv_rewardid") > 0) SendMail(a, r.I("lv_rewardid"), r.I("lv_rewardvalue"), 1, "Level up", "Level " + a.Level);
				ups.Add(new Dictionary<string, object> { { "level", a.Level }, { "rewardid", r.I("lv_rewardid") }, { "count", r.I("lv_rewardvalue") } });
			}
			return ups;
		}

		/// <summary>
		/// A stage run's exp as the client's finish panel shows it: none in a zone two or more below the player's
		/// progress, half in the zone just below. The progress is the highest zone with stars, one more once its stage 3
		/// has them all (2 in zone 1, 5 elsewhere).
		/// </summary>
		static int ReplayExp(Account a, int zone, int exp)
		{
			int last = a.Stars.Where(p => p.Value > 0).Select(p => int.Parse(p.Key.Split('-')[0])).DefaultIfEmpty(1).Max(), stars;
			if (a.Stars.TryGetValue(last + "-3", out stars) && stars == (last == 1 ? 2 : 5)) last++;
			return last - 1 > zone ? 0 : last > zone ? exp / 2 : exp;
		}

		IEnumerable<Account> Ranking() { return m_accounts.Values.Where(o => o.InfHighScore > 0).OrderByDescending(o => o.InfHighScore); }

		/// <summary>The endless record: highscore, accumscore, rank (0 without a score), maxgold, rankpercent (0-100).</summary>
		Dictionary<string, object> RankView(Account a)
		{
			int total = Ranking().Count(), rank = a.InfHighScore > 0 ? 1 + m_accounts.Values.Count(o => o.InfHighScore > a.InfHighScore) : 0;
			return Ok("highscore", a.InfHighScore, "accumscore", a.InfAccumScore, "rank", rank, "maxgold", a.InfMaxGold,
				"rankpercent", total == 0 || rank == 0 ? 0 : Math.Round(rank * 100.0 / total, 2));
		}
	}
}
