/*
 * These tests show that the dispatcher keeps listeners as (type, listener) pairs, and adding the
 * same pair twice keeps one. DispatchEvent returns whether any listener of the event's type was
 * called. It calls listeners in the order they were added, working on a snapshot of the list.
 */
using System.Collections.Generic;
using Xunit;

public class EventDispatcherTests
{
	[Fact]
	public void APairIsStoredOnceAndOneRemoveTakesItAway()
	{
		EventDispatcher dispatcher = new EventDispatcher();
		int calls = 0;
		EventListener listener = delegate { calls++; };

		dispatcher.AddEventListener("selected", listener);
		dispatcher.AddEventListener("selected", listener);
		// The event built from BaseEvent.SELECTED reaches the listener registered under
		// "selected", and calls stays at 1 after two adds.
		Assert.True(dispatcher.DispatchEvent(new BaseEvent(BaseEvent.SELECTED)));
		Assert.Equal(1, calls);

		dispatcher.RemoveEventListener("selected", listener);
		Assert.False(dispatcher.HasEventListener("selected", listener));
		// With no listener left for the type, DispatchEvent returns false.
		Assert.False(dispatcher.DispatchEvent(new BaseEvent("selected")));
		Assert.Equal(1, calls);
	}

	[Fact]
	public void DispatchCallsTheListenersOfTheTypeInOrderOnACopy()
	{
		EventDispatcher dispatcher = new EventDispatcher();
		List<string> heard = new List<string>();
		EventListener late = delegate { heard.Add("late"); };
		EventListener second = delegate { heard.Add("second"); };
		EventListener first = null;
		first = delegate(BaseEvent e)
		{
			heard.Add("first");
			// Changes made while dispatching take effect from the next dispatch on.
			dispatcher.RemoveEventListener("close", second);
			dispatcher.AddEventListener("close", late);
		};
		dispatcher.AddEventListener("close", first);
		dispatcher.AddEventListener("close", second);
		dispatcher.AddEventListener("open", delegate { heard.Add("open"); });

		dispatcher.DispatchEvent(new BaseEvent(BaseEvent.CLOSE));
		Assert.Equal(new[] { "first", "second" }, heard);

		heard.Clear();
		dispatcher.DispatchEvent(new BaseEvent(BaseEvent.CLOSE));
		Assert.Equal(new[] { "first", "late" }, heard);
	}

	[Fact]
	public void RemoveTakesOnlyTheMatchingPairAndRemoveAllEmptiesTheDispatcher()
	{
		EventDispatcher dispatcher = new EventDispatcher();
		EventListener listener = delegate { };
		dispatcher.AddEventListener("open", listener);
		dispatcher.AddEventListener("close", listener);

		// A new anonymous method is another delegate, so this matches no stored pair and the
		// "close" listener stays.
		dispatcher.RemoveEventListener("close", delegate { });
		dispatcher.RemoveEventListener("open", listener);
		Assert.False(dispatcher.HasEventListener("open", listener));
		Assert.True(dispatcher.HasEventListener("close", listener));

		dispatcher.RemoveAllEventListener();
		Assert.False(dispatcher.DispatchEvent(new BaseEvent("close")));
	}
}
