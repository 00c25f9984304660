/*
 * Each test builds a small table, splits it into a string grid with CSVParser, gives the grid (or
 * an XML resource) to one table parser, and steps the static engine until COMPLETE or 30 frames
 * have passed. The result is then printed as a compact summary and compared with the expected
 * text. parseTable and parseXml choose the parser and the fields each summary shows. parse turns a
 * parse that never completes into STOPPED. Every test clears the engine first, so frames left from
 * an earlier test do not run into it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using SelveLin;
using UnityEngine;
using Xunit;

// The parser branches the shipped tables do not take, one test per parser family. Each row parses
// a small table and compares a summary of the result ("key:field:field;...") or "stopped" when
// the parse never completes.
public class DataParserTests
{
	/// <summary>
	/// parse returns this when no COMPLETE arrived within 30 frames; the rows use it wherever a
	/// table should be rejected.
	/// </summary>
	private const string STOPPED = "stopped";

	/// <summary>
	/// Runs the CSV split to its COMPLETE event (at most 30 frames) and casts the parser's data to
	/// a rows-by-columns grid of cell strings.
	/// </summary>
	private static string[,] splitCsv(string _csv)
	{
		bool completed = false;
		CSVParser csv = new CSVParser(_csv);
		csv.AddEventListener(BaseEvent.COMPLETE, delegate { completed = true; });
		csv.Parse();
		Engine.RunUntil(() => completed, 30);
		return (string[,])csv.GetData();
	}

	/// <summary>
	/// The listener is attached before Parse, so a COMPLETE dispatched from inside Parse itself is
	/// still counted.
	/// </summary>
	private static string parse(IParser _parser, Func<ICollection, string> _summary)
	{
		bool completed = false;
		_parser.AddEventListener(BaseEvent.COMPLETE, delegate { completed = true; });
		_parser.Parse();
		Engine.RunUntil(() => completed, 30);
		return completed ? _summary(_parser.GetData()) : STOPPED;
	}

	/// <summary>
	/// Joins one summary per dictionary entry with ";" in the dictionary's enumeration order. An
	/// empty dictionary gives "", which is what the header-only rows expect.
	/// </summary>
	private static string rows<T>(ICollection _data, Func<KeyValuePair<int, T>, string> _row)
	{
		return string.Join(";", ((Dictionary<int, T>)_data).Select(_row));
	}

	/// <summary>
	/// Prints each option as ID=Value joined by commas, e.g. option 3 with value 5 gives "3=5".
	/// </summary>
	private static string options(Dictionary<int, OptionValueInfo> _optionList)
	{
		return string.Join(",", _optionList.Values.Select(o => o.ID + "=" + o.Value));
	}

	/// <summary>
	/// Each case names the parser for one table and the fields its summary shows. "note" and any
	/// unknown name fall to the default case.
	/// </summary>
	private static string parseTable(string _table, string _csv)
	{
		string[,] grid = splitCsv(_csv);
		switch (_table)
		{
			// string.Join over a dictionary prints each pair as "[key, value]", e.g. "[3, 0.5]"
			// for the first char row.
			case "char": return parse(new CharDBParser(grid), d => rows<CharInfo>(d, p => p.Key + ":" + p.Value.Name + ":" + options(p.Value.OptionList) + ":" + string.Join(",", p.Value.IncreaseOptionValueList)));
			case "rune": return parse(new RuneDBParser(grid), d => rows<RuneInfo>(d, p => p.Key + ":" + p.Value.Type + ":" + options(p.Value.OptionList) + ":" + string.Join(",", p.Value.OptionIncreaseValueList)));
			case "cloth": return parse(new ClothDBParser(grid), d => rows<ClothInfo>(d, p => p.Key + ":" + p.Value.Char + ":" + p.Value.Name + ":" + p.Value.ImageID));
			case "item": return parse(new ItemDBParser(grid), d => rows<ItemInfo>(d, p => p.Key + ":" + p.Value.Name + ":" + p.Value.UseType));
			case "npc": return parse(new NpcDBParser(grid), d => rows<NPCInfo>(d, p => p.Key + ":" + p.Value.Name + ":" + p.Value.IconImage));
			case "option": return parse(new OptionDBParser(grid), d => rows<OptionInfo>(d, p => p.Key + ":" + p.Value.Name + ":" + p.Value.Des));
			case "message": return parse(new MessageDBParser(grid), d => rows<MessageInfo>(d, p => p.Key + ":" + p.Value.CharacterIndex + ":" + p.Value.Message));
			case "zone": return parse(new ZoneDBParser(grid), d => rows<ZoneInfo>(d, p => p.Key + ":" + p.Value.Name + ":" + string.Join(",", p.Value.Reward) + ":" + string.Join(",", p.Value.Value)));
			case "store": return parse(new StoreDBParser(grid), d => rows<List<StoreDBInfo>>(d, p => p.Key + ":" + string.Join(",", p.Value.Select(s => s.ItemID))));
			case "gacha": return parse(new GachaDBParser(grid), d => rows<List<GachaInfo>>(d, p => p.Key + ":" + string.Join(",", p.Value.Select(g => g.Reward + "x" + g.Rate))));
			case "infinity": return parse(new InfinityRewardDBParser(grid), d => rows<List<InfinityRewardInfo>>(d, p => p.Key + ":" + string.Join(",", p.Value.Select(i => i.ID + "/" + i.Rank + "/" + string.Join("+", i.RewardList.Select(r => r.RewardID + "x" + r.Count))))));
			case "quest": return parse(new DailyQuestDBParser(grid), d => rows<DailyQuestInfo>(d, p => p.Key + ":" + p.Value.Desc + ":" + p.Value.LimitCharacter));
			case "map": return parse(new MapDBParser(grid), d => rows<StageInfo>(d, p => p.Key + ":" + p.Value.Speed + ":" + p.Value.HoleTilePercent + ":" + p.Value.TrapPercent + ":" + p.Value.ColorTilePercent));
			// Note rows print their NoteList values, so the row "1,2,0,4,9" is expected as
			// "Jump,RollCave".
			default: return parse(new NoteDBParser(grid), d => rows<TileNoteInfo>(d, p => p.Key + ":" + string.Join(",", p.Value.NoteList)));
		}
	}

	/// <summary>
	/// Only "char" reads character entries; any other name is parsed as rune XML.
	/// </summary>
	private static string parseXml(string _table, string _file)
	{
		TextAsset textAsset = Resources.Load(_file) as TextAsset;
		if (_table == "char")
			return parse(new XMLCharDBParser(textAsset), d => rows<CharInfo>(d, p => p.Key + ":" + p.Value.Name + ":" + p.Value.Grade));
		return parse(new XMLRuneDBParser(textAsset), d => rows<RuneInfo>(d, p => p.Key + ":" + p.Value.Type + ":" + options(p.Value.OptionList) + ":" + string.Join(",", p.Value.OptionIncreaseValueList)));
	}

	[Theory]
	// A blank cell reads as 0 (text "0"), a blank line and key 0 are left out, unknown columns are skipped.
	[InlineData("cloth", "id,ch,namek,memo\n1101,,,x\n\n0,1,Template,\n1102,1,Cape,", "1101:0:0:101;1102:1:Cape:102")]
	[InlineData("item", "id,namek,use\n10011,,\n10011,Again,1", STOPPED)]
	[InlineData("item", "id,use\n10011,two", STOPPED)]
	[InlineData("npc", "n_id,n_namek,hero_icon\n1,Troll,", "1:Troll:0")]
	[InlineData("option", "o_id,o_type,namek,des\n0,1,Template,x\n3,1,Greed,", "3:Greed:0")]
	[InlineData("message", "id,ch,des\n1,2,SayCC NQhiNQNNbye", "1:2:Say, \"hi\"\nbye")]
	[InlineData("zone", "z_id,z_name,reward3,value1\n1,Woods,,7", "1:Woods:0,0,0:7,0,0")]
	[InlineData("zone", "z_id,z_name", "")]
	// Option groups: an option ID of 0 is not kept, a repeated option ID stops the parse, a hidden character is left out.
	[InlineData("char", "id,namek,opt1,val1,val_opt1,opt2,val2,visible\n1,Goblie,3,5,0.5,0,9,1\n2,Hidden,1,1,1,0,0,0", "1:Goblie:3=5:[3, 0.5]")]
	[InlineData("char", "id,opt1,val1,opt2,val2\n1,3,5,3,6", STOPPED)]
	[InlineData("char", "id,namek", "")]
	[InlineData("rune", "id,type,o_id1,value1,o_cooltime1,lv_opt2\n501,9,1,11,0,2\n502,4,0,5,0,", "501:Red_Physical:1=11:[B, 2];502:Green_Time::[B, 0]")]
	public void KeyedTablesDefaultBlankCellsAndLeaveOutKeyZero(string _table, string _csv, string _expected)
	{
		Engine.Clear();
		// In the message row CC reads as a comma, NQ as a double quote and NN as a line break. In
		// the zone row a blank reward3 and a missing value2/value3 fill the three slots with 0. A
		// repeated key or the text "two" in a numeric column gives STOPPED.
		Assert.Equal(_expected, parseTable(_table, _csv));
	}

	[Fact]
	public void DottedDecimalsReadTheSameUnderACommaCulture()
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		// The parser has to read "1.5" as one and a half even where the current culture's decimal
		// mark is a comma.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			Engine.Clear();
			// The summary prints in de-DE too: 1.5 as "1,5", where the current culture reads "15".
			Assert.Equal("1:Goblie:3=1,5:[3, 0,5]", parseTable("char", "id,namek,opt1,val1,val_opt1\n1,Goblie,3,1.5,0.5"));
		}
		finally
		{
			// Restored in finally so a failing assertion cannot leave de-DE set for later tests.
			CultureInfo.CurrentCulture = culture;
		}
	}

	[Theory]
	// Rows are grouped per key in file order; hidden rows, key 0 and empty rewards are left out.
	[InlineData("store", "tap_id,item_id,visible\n3,20001,1\n3,20002,0\n0,20003,1\n3,20004,\n3,20005,1", "3:20001,20005")]
	[InlineData("gacha", "type,reward,rate\n4,10001,\n0,10002,5\n4,10003,2.5", "4:10001x0,10003x2.5")]
	[InlineData("infinity", "id,type,reward1_id,value1,reward2_id,value2,rank\n1,1,10002,5,0,0,5p\n0,1,10001,1,0,0,1", "1:1/5p/10002x5")]
	[InlineData("infinity", "id,type,reward1_id,value1\n1,1,10002,", STOPPED)]
	// Daily quests keep the first of a repeated ID and leave out category 0.
	[InlineData("quest", "id,dq_category,dq_name,dq_charlimit\n1,1,First,2\n1,1,Again,0\n2,0,None,0\n3,1,,0", "1:First:Slime;3:0:None")]
	public void GroupedTablesKeepVisibleRowsPerKey(string _table, string _csv, string _expected)
	{
		Engine.Clear();
		// In the store row, visible 0, a blank visible cell and tab 0 drop 20002, 20004 and 20003.
		// In the gacha row a blank rate reads as 0. The quest row shows charlimit 2 printed as
		// Slime and a blank name as "0".
		Assert.Equal(_expected, parseTable(_table, _csv));
	}

	[Theory]
	// Map and note cells are not defaulted: a blank number stops the parse.
	[InlineData("map", "id,zone_id,stage,speed,hole,trap,c_tile\n1,1,1,0.5,-3,50,0", "1:1:0:0.5:0")]
	[InlineData("map", "id,zone_id,stage\n1,1,", STOPPED)]
	[InlineData("note", "id,1,2,3,4\n1,2,0,4,9", "1:Jump,RollCave")]
	[InlineData("note", "id,1,2\n1,2,", STOPPED)]
	public void StrictTablesStopOnABlankNumber(string _table, string _csv, string _expected)
	{
		Engine.Clear();
		// In the map row speed 0.5 is summarized as 1, hole -3 as 0 and trap 50 as 0.5.
		Assert.Equal(_expected, parseTable(_table, _csv));
	}

	[Theory]
	// Templates (id 0) and hidden characters are left out, unknown elements skipped; a repeated
	// id or a comment among the entries stops the parse; a non-numeric rune increase reads as 0.
	[InlineData("char", "Test/CharEntries", "2:Slime:A")]
	[InlineData("char", "Test/CharRepeated", STOPPED)]
	[InlineData("char", "Test/CharComment", STOPPED)]
	[InlineData("rune", "Test/RuneEntries", "501:Red_Physical:1=3:[C, 0],[B, 2]")]
	public void XmlTablesKeepVisibleEntries(string _table, string _file, string _expected)
	{
		// The XML inputs are text assets loaded from Resources under Test/.
		Engine.Clear();
		Assert.Equal(_expected, parseXml(_table, _file));
	}

	[Fact]
	public void StringRowsDecodeTheirSymbolsAndKeepRepeatedIndices()
	{
		Engine.Clear();
		// The rows cover a repeated index 1, an index of 0 and a blank string cell.
		StringDBParser parser = new StringDBParser(splitCsv("index,string,type\n1,aNNbCC cNQ,2\n1,again,9\n0,zero,1\n2,,5"));
		string result = parse(parser, d => string.Join(";", ((List<StringDataInfo>)d).Select(s => s.Index + ":" + s.Type + ":" + s.StringData)));
		// Both index-1 rows are kept and index 0 is dropped. The blank string reads as "0", and
		// types 2, 9 and 5 print as Label, Common and Loading.
		Assert.Equal("1:Label:a\nb, c\";1:Common:again;2:Loading:0", result);
	}

	[Fact]
	public void TheShippedStringTableHoldsEveryLabelAndTip()
	{
		Engine.Clear();
		StringManager strings = new GameObject("StringManager").AddComponent<StringManager>();
		StringDBParser parser = new StringDBParser(splitCsv((Resources.Load("DB/StringDB") as TextAsset).text));
		// The summary is used only for its side effect: every parsed row is fed into the
		// StringManager before the checks.
		parse(parser, d =>
		{
			foreach (StringDataInfo info in (List<StringDataInfo>)d)
				strings.AddStringData(info.Index, info.Type, info.StringData);
			return string.Empty;
		});

		// Every LabelType except None must resolve to text without "Not found".
		foreach (LabelType labelType in Enum.GetValues(typeof(LabelType)).Cast<LabelType>().Where(l => l != LabelType.None))
			Assert.DoesNotContain("Not found", strings.GetData((int)labelType));
		Assert.Equal("    ", strings.GetData((int)TermTextType.TERM_BLANK_FOURCHARS));
		Assert.Equal(3, strings.GetDataListByType(StringType.Loading).Count);
	}
}
