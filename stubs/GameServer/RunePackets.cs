// Stands in for the game's server (not rebuilt): the rune packets (equip, improve, grade upgrade, extract) and the
// rune refine table the server owns (sent with the account load as "runerefine").
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServerStandIn
{
	public partial class GameServer
	{
		const int MAX_RUNE_LEVEL = 10;

		/// <summary>
		/// The refine table row of a rune of this grade (1 C .. 3 A) at this refine level: gold and upgrade material
		/// (the material only for a grade upgrade), base success rate, the rate added per earlier failure, and the
		/// friend points of extracting it.
		/// </summary>
		static int RefineGold(int grade, int level) { return 300 * grade * level; }
		static int RefineMaterial(int grade, int level) { return 5 * grade * level; }
		static double RefineRate(int grade, int level) { return Math.Max(0.1, Math.Round(1 - 0.08 * (level - 1) - 0.1 * (grade - 1), 2)); }
		const double REFINE_FAIL_FIX = 0.05;
		static int ExtractPoints(int grade, int level) { return 10 * grade * level; }

		List<object> RefineTable()
		{
			List<object> rows = new List<object>();
			for (int grade = 1; grade <= 3; grade++)
				for (int level = 1; level <= MAX_RUNE_LEVEL; level++)
					rows.Add(new Dictionary<string, object> { { "grade", grade }, { "level", level }, { "gold", RefineGold(grade, level) },
						{ "material", RefineMaterial(grade, level) }, { "rate", RefineRate(grade, level) }, { "failfix", REFINE_FAIL_FIX },
						{ "fp", ExtractPoints(grade, level) } });
			return rows;
		}

		int MaxLevel(int runeID)
		{
			Row r = m_db.ById(m_db.Runes, runeID);
			return r != null && r.I("properties_max_refine") > 0 ? Math.Min(MAX_RUNE_LEVEL, r.I("properties_max_refine")) : MAX_RUNE_LEVEL;
		}

		void AddRunePackets()
		{
			// runeseq, materialseq, charindex, type, equip, failcount, tutorial (see WebPacketFactory.CreateSetRune).
			m_packets["tSetRune"] = (q, a) =>
			{
				Rune rune;
				if (!a.Runes.TryGetValue(q.Long("runeseq"), out rune)) return Err(MESSAGE, "No such rune.");
				if (!q.Is("type", "IMPROVE"))
				{
					// Equip on charindex (an owned character; its previous rune comes off) or take off.
					int ch = q.Int("charindex");
					if (!q.Flag("equip")) { rune.Char = 0; return Goods(a); }
					if (!a.Chars.ContainsKey(ch)) return Err(MESSAGE, "You do not have this character.");
					foreach (Rune worn in a.Runes.Values.Where(r => r.Char == ch)) worn.Char = 0;
					rune.Char = ch;
					return Goods(a);
				}
				long materialSeq = q.Long("materialseq");
				Rune material = null;
				bool upgrade = materialSeq == 0;
				int gold = RefineGold(rune.Grade, rune.Level), stuff = upgrade ? RefineMaterial(rune.Grade, rune.Level) : 0;
				double rate = RefineRate(rune.Grade, rune.Level);
				if (upgrade)
				{
					// Grade upgrade: at the highest refine level, below grade A; success -> grade + 1 at level 1.
					if (rune.Level < MaxLevel(rune.ID) || rune.Grade >= 3) return Err(MESSAGE, "This rune cannot be upgraded now.");
					if (a.RuneMaterial < stuff) return Err(MESSAGE, "Not enough upgrade material.");
				}
				else
				{
					// Improve: eats the material rune; success -> level + 1. The rate follows RuneImprovePanel: a material
					// of higher grade always succeeds, one grade lower x0.3, two lower x0.1, and each material level
					// above 1 adds 10% of it.
					if (materialSeq == q.Long("runeseq") || !a.Runes.TryGetValue(materialSeq, out material)) return Err(MESSAGE, "No such material rune.");
					if (material.Char != 0) return Err(MESSAGE, "Take the material rune off first.");
					if (rune.Level >= MaxLevel(rune.ID)) return Err(MESSAGE, "This rune is at its highest level.");
					int down = rune.Grade - material.Grade;
					rate = down < 0 ? 1 : rate * (down == 0 ? 1 : down == 1 ? 0.3 : 0.1);
					if (rate < 1) rate *= 1 + 0.1 * (material.Level - 1);
				}
				if (a.Gold < gold) return Err(MESSAGE, "Not enough gold.");
				a.Gold -= gold;
				a.RuneMaterial -= stuff;
				if (material != null) a.Runes.Remove(materialSeq);
				a.RuneRefineCount++;
				rate += REFINE_FAIL_FIX * Math.Min(Math.Max(0, q.Int("failcount")), a.RuneFailCount);
				bool success = (q.Flag("tutorial") && !a.TutorialDone) || m_random.NextDouble() < rate;
				a.RuneFailCount = success ? 0 : a.RuneFailCount + 1;
				if (success && upgrade) { rune.Grade++; rune.Level = 1; }
				else if (success) rune.Level++;
				return Goods(a, "error", success ? (upgrade ? 2 : 1) : (upgrade ? -2 : -1),
					"runes", new List<object> { RuneView(q.Long("runeseq"), rune) });
			};
			// runeseq (not worn) -> its friend points (see ExtractPoints), up to 30000; the rune is gone.
			m_packets["tSetRuneExtract"] = (q, a) =>
			{
				Rune rune;
				long seq = q.Long("runeseq");
				if (!a.Runes.TryGetValue(seq, out rune)) return Err(MESSAGE, "No such rune.");
				if (rune.Char != 0) return Err(MESSAGE, "Take the rune off first.");
				int points = ExtractPoints(rune.Grade, rune.Level);
				if (a.FriendPoint + points >= Account.MAX_FRIEND_POINT) return Err(MESSAGE, "You cannot hold more friend points.");
				a.FriendPoint += points;
				a.Runes.Remove(seq);
				return Goods(a);
			};
		}
	}
}
