/*
 * Exercises the StringManager singleton's indexed string table, built fresh after Engine.Clear,
 * through adds, lookup by index and lookup by type.
 */
using UnityEngine;
using Xunit;

public class StringManagerTests
{
	[Fact]
	public void TheFirstWriteOfAnIndexWinsAndAMissShowsTheIndex()
	{
		Engine.Clear();
		new GameObject("StringManager").AddComponent<StringManager>();
		StringManager strings = StringManager.Instance;

		strings.AddStringData(7, StringType.Label, "Start");
		// Index 7 is already taken, so this entry is dropped and never reaches the Message list.
		strings.AddStringData(7, StringType.Message, "Other");
		strings.AddStringData(8, StringType.Label, "Shop");

		Assert.Equal("Start", strings.GetData(7));
		Assert.Equal(new[] { "Start", "Shop" }, strings.GetDataListByType(StringType.Label));
		Assert.Empty(strings.GetDataListByType(StringType.Message));
		Assert.Equal("Not found string by (9)", strings.GetData(9));
	}
}
