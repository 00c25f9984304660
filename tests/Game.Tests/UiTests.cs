/*
 * Drives UI components in the test engine: create clears the engine, adds the component to a new
 * GameObject and steps one frame, and record logs event type names from listeners attached before
 * the actions under test. Each test then feeds BringIn calls, key presses, taps or elapsed time
 * and checks the log and the objects' state.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class UiTests
{
	private static T create<T>(string _name) where T : Component
	{
		Engine.Clear();
		T component = new GameObject(_name).AddComponent<T>();
		EngineHost.Step();
		return component;
	}

	private static List<string> record(DispatcherObject _dispatcher, params string[] _types)
	{
		List<string> heard = new List<string>();
		foreach (string type in _types)
			_dispatcher.AddEventListener(type, delegate(BaseEvent e) { heard.Add(e.GetEventType()); });
		return heard;
	}

	[Fact]
	public void APanelComesInAndGoesOnceAndTheBackKeyClosesItOnlyWhileCloseIsEnabled()
	{
		BasePanel panel = create<BasePanel>("Panel_Test");
		List<string> heard = record(panel, "open", "opened", "close");

		panel.BringIn();
		// The second BringIn while the first is still running must not add more events; the
		// expected log has one open and one opened.
		panel.BringIn();
		Engine.RunUntil(() => panel.IsOpended());
		Assert.Equal(new[] { "open", "opened" }, heard);
		Assert.True(panel.Button_Close.IsEnable());

		// With the close button disabled, the panel is still active a full second after Escape, so
		// the back key depends on the button's enabled state.
		panel.Button_Close.SetEnable(false);
		EngineHost.KeyDown(KeyCode.Escape);
		EngineHost.Run(1f);
		Assert.True(panel.gameObject.activeSelf);

		panel.Button_Close.SetEnable(true);
		EngineHost.KeyDown(KeyCode.Escape);
		Engine.RunUntil(() => !panel.IsOpended());
		Assert.Equal(new[] { "open", "opened", "close" }, heard);
		Assert.False(panel.gameObject.activeSelf);
		Assert.False(panel.Button_Close.IsEnable());
	}

	[Fact]
	public void AButtonDispatchesSelectedAndFlipsItsSelectionOnlyWhileEnabled()
	{
		BaseUIButton button = create<BaseUIButton>("Button_Test");
		List<string> heard = record(button, BaseEvent.SELECTED);

		EZHost.Tap(button.gameObject);
		Assert.Equal(new[] { "selected" }, heard);
		Assert.True(button.IsSelected());

		EZHost.Tap(button.gameObject);
		Assert.False(button.IsSelected());

		button.SetEnable(false);
		Assert.Throws<System.InvalidOperationException>(() => EZHost.Tap(button.gameObject));
		// The two enabled taps gave two selected events; the rejected tap adds none.
		Assert.Equal(2, heard.Count);
	}

	[Fact]
	public void TappingATabButtonSwapsTheInnerPanels()
	{
		TabPanel tabs = create<TabPanel>("Panel_Tabs");
		tabs.BringIn();
		Engine.RunUntil(() => tabs.TabPanelList[0].IsOpended());

		EZHost.Tap(tabs.RadioButtonList[1].gameObject);
		Engine.RunUntil(() => tabs.TabPanelList[1].IsOpended() && !tabs.TabPanelList[0].IsOpended());
		Assert.True(tabs.TabPanelList[1].IsOpended());
		Assert.False(tabs.TabPanelList[0].gameObject.activeSelf);
		// The group index follows the tapped button, so index 1 pairs with the second inner panel
		// being the open one.
		Assert.Equal(1, tabs.RadioButtonGroup.GetSelectedIndex());

		tabs.Dismiss();
		Engine.RunUntil(() => !tabs.IsOpended());
		Assert.False(tabs.TabPanelList[1].IsEnable());
	}

	[Fact]
	public void TheSpeedBannerSlidesInAndOutThenReportsComplete()
	{
		SpeedChangeIndicator indicator = create<SpeedChangeIndicator>("Indicator_Speed");
		List<string> heard = record(indicator, BaseEvent.COMPLETE);
		indicator.Initialze();
		indicator.IndicateSpeedChange(false);
		float start = indicator.Image_SpeedUp.transform.localPosition.x;

		EngineHost.Run(0.75f);
		Assert.True(indicator.Image_SpeedUp.gameObject.activeSelf);
		// After 0.75 s the banner sits 1.25 widths right of its start; the last argument compares
		// to one decimal place.
		Assert.Equal(start + indicator.Image_SpeedUp.width * 1.25f, indicator.Image_SpeedUp.transform.localPosition.x, 1);

		Engine.RunUntil(() => heard.Count > 0);
		Assert.Equal(new[] { "complete" }, heard);
		Assert.False(indicator.Image_SpeedUp.gameObject.activeSelf);
		Assert.Equal(start, indicator.Image_SpeedUp.transform.localPosition.x, 1);
	}
}
