/*
 * Drives CSVParser and LevelDBParser through their event listeners and the Engine frame loop, then
 * checks the parsed grid, the progress reports and the level dictionary. parseCsv attaches its
 * listeners before calling Parse and runs Engine until COMPLETE sets its flag. parseLevels does
 * the same under a 30-frame limit and returns whether it finished, so failing input can be
 * asserted. Each test starts with Engine.Clear.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ParserTests
{
	/// <summary>
	/// Each PROGRESS event is appended to _progress as a {current, total} pair, and the grid is
	/// read only after COMPLETE has set the flag.
	/// </summary>
	private static string[,] parseCsv(CSVParser _csv, List<int[]> _progress)
	{
		bool completed = false;
		_csv.AddEventListener(ProgressEvent.PROGRESS, delegate(BaseEvent e)
		{
			ProgressEvent progress = (ProgressEvent)e;
			_progress.Add(new[] { progress.GetCurrent(), progress.GetTotal() });
		});
		_csv.AddEventListener(BaseEvent.COMPLETE, delegate { completed = true; });
		_csv.Parse();
		Engine.RunUntil(() => completed);
		Assert.True(completed);
		return (string[,])_csv.GetData();
	}

	/// <summary>
	/// Returns whether COMPLETE came within 30 frames. _levels is read either way, so a stopped
	/// parse still exposes the levels stored before it stopped.
	/// </summary>
	private static bool parseLevels(string[,] _grid, out Dictionary<int, SelveLin.LevelInfo> _levels)
	{
		bool completed = false;
		LevelDBParser parser = new LevelDBParser(_grid);
		parser.AddEventListener(BaseEvent.COMPLETE, delegate { completed = true; });
		parser.Parse();
		Engine.RunUntil(() => completed, 30);
		_levels = (Dictionary<int, SelveLin.LevelInfo>)parser.GetData();
		return completed;
	}

	[Fact]
	public void ALevelTableFromResourcesParsesIntoLevelInfos()
	{
		Engine.Clear();
		List<int[]> progress = new List<int[]>();
		string[,] grid = parseCsv(new CSVParser(Resources.Load("Test/LevelDB") as TextAsset), progress);

		// Four rows are the header with memo in column 6, then levels 0, 1 and 2. Only keys 1 and
		// 2 reach the dictionary.
		Assert.Equal(4, grid.GetLength(0));
		Assert.Equal("memo", grid[0, 6]);
		Assert.Equal(new[] { new[] { 0, 0 }, new[] { 100, 100 } }, progress);

		Dictionary<int, SelveLin.LevelInfo> levels;
		Assert.True(parseLevels(grid, out levels));
		// The unknown "memo" column is skipped and the level-0 row is left out.
		Assert.Equal(new[] { 1, 2 }, levels.Keys);
		Assert.Equal(200, levels[2].Exp);
		Assert.Equal(100, levels[2].AccumulationExp);
		Assert.Equal(2, levels[2].Rune_RefineMaxLv);
		Assert.Equal(10002, levels[2].LevelUPRewardID);
		Assert.Equal(5, levels[2].LevelUPRewardCount);
	}

	/// <summary>
	/// Level 1 is stored before the second data row fails, either by repeating lv 1 or by giving
	/// level 2 no exp field, so only key 1 remains.
	/// </summary>
	[Theory]
	[InlineData("lv,exp\n1,10\n1,20")]
	[InlineData("lv,exp\n1,10\n2")]
	public void BadLevelRowsStopTheParseWithoutComplete(string _csv)
	{
		Engine.Clear();
		string[,] grid = parseCsv(new CSVParser(_csv), new List<int[]>());

		Dictionary<int, SelveLin.LevelInfo> levels;
		Assert.False(parseLevels(grid, out levels));
		Assert.Equal(new[] { 1 }, levels.Keys);
	}

	[Fact]
	public void ARowLongerThanTheHeaderDropsItsExtraFields()
	{
		Engine.Clear();
		// 99 has no header column, so the grid stays two columns wide.
		string[,] grid = parseCsv(new CSVParser("lv,exp\n1,10,99"), new List<int[]>());
		Assert.Equal(new[,] { { "lv", "exp" }, { "1", "10" } }, grid);
	}
}
