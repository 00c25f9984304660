// Stands in for the game's server (not rebuilt): its copy of the game's data tables, read from the same files the
// game reads (src/Resources/DB): CSV with the column names on the first line, as the game's *DBParser classes read
// them, and XML (CharDB, RuneDB) with one row per element of the root.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace GameServerStandIn
{
	/// <summary>A table row: cells by lower-case column name.</summary>
	sealed class Row
	{
		readonly Dictionary<string, string> m_cells;
		public Row(Dictionary<string, string> cells) { m_cells = cells; }
		public string S(string col) { string v; return m_cells.TryGetValue(col, out v) ? v : ""; }
		public int I(string col) { return (int)F(col); }
		public float F(string col) { float v; return float.TryParse(S(col), NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0f; }
	}

	/// <summary>
	/// The tables, each found by its columns (so the file names do not matter). An XML row's columns are the
	/// element's attributes and, as "child_attribute", its children's (e.g. price_gold of &lt;price gold="1000"/&gt;).
	/// </summary>
	sealed class Tables
	{
		readonly List<List<Row>> m_tables = new List<List<Row>>();
		readonly List<HashSet<string>> m_columns = new List<HashSet<string>>();

		public Tables(string folder)
		{
			if (!Directory.Exists(folder)) { Console.Error.WriteLine("GameServer: no data folder " + folder); return; }
			foreach (string file in Directory.GetFiles(folder).OrderBy(f => f, StringComparer.Ordinal))
			{
				List<Row> rows = new List<Row>();
				HashSet<string> columns = new HashSet<string>();
				if (file.EndsWith(".xml", StringComparison.OrdinalIgnoreCase))
					foreach (XElement e in XElement.Load(file).Elements())
					{
						Dictionary<string, string> row = e.Attributes().ToDictionary(a => a.Name.LocalName.ToLowerInvariant(), a => a.Value.Trim());
						foreach (XElement child in e.Elements())
							foreach (XAttribute a in child.Attributes()) row[(child.Name.LocalName + "_" + a.Name.LocalName).ToLowerInvariant()] = a.Value.Trim();
						columns.UnionWith(row.Keys);
						rows.Add(new Row(row));
					}
				else
				{
					string[] lines = File.ReadAllText(file).Trim().Split('\n');
					string[] names = lines[0].Trim().Split(',').Select(c => c.Trim().ToLowerInvariant()).ToArray();
					columns.UnionWith(names);
					for (int i = 1; i < lines.Length; i++)
					{
						string[] cells = lines[i].Trim().Split(',');
						Dictionary<string, string> row = new Dictionary<string, string>();
						for (int c = 0; c < names.Length && c < cells.Length; c++) row[names[c]] = cells[c].Trim();
						rows.Add(new Row(row));
					}
				}
				m_tables.Add(rows);
				m_columns.Add(columns);
			}
		}

		/// <summary>The rows of the first table that has all these columns (empty if none).</summary>
		List<Row> Find(params string[] columns)
		{
			for (int i = 0; i < m_tables.Count; i++)
				if (columns.All(c => m_columns[i].Contains(c))) return m_tables[i];
			return new List<Row>();
		}

		public List<Row> Store { get { return Find("tap_id", "item_id", "cost_dia"); } }
		public List<Row> Gacha { get { return Find("rclass_fix", "reward", "rate"); } }
		public List<Row> Cloth { get { return Find("ch_cloth_icon", "m_type"); } }
		public List<Row> Map { get { return Find("zone_id", "stage", "npc_id"); } }
		public List<Row> Level { get { return Find("lv", "accm_exp"); } }
		public List<Row> Quest { get { return Find("dq_reward", "dq_value"); } }
		public List<Row> Chars { get { return Find("price_gold", "price_diamond", "properties_max_refine"); } }   // CharDB.xml
		public List<Row> Runes { get { return Find("option_increase_c", "properties_max_refine"); } }          // RuneDB.xml
		public List<Row> Items { get { return Find("use", "accum", "icon"); } }

		/// <summary>The store row of an item (visible rows first); null if none.</summary>
		public Row StoreItem(int itemID)
		{
			return Store.Where(r => r.I("item_id") == itemID).OrderByDescending(r => r.I("visible") == 1).FirstOrDefault();
		}

		public Row ById(List<Row> table, int id, string col = "id") { return table.FirstOrDefault(r => r.I(col) == id); }

		/// <summary>The map rows (one per wave) of a zone's stage, in ID order.</summary>
		public List<Row> Waves(int zone, int stage)
		{
			return Map.Where(r => r.I("zone_id") == zone && r.I("stage") == stage).OrderBy(r => r.I("id")).ToList();
		}
	}
}
