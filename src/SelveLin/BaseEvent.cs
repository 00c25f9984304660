namespace SelveLin
{
	/// <summary>
	/// The same event type constants under the SelveLin namespace (callers write
	/// SelveLin.BaseEvent.SELECTED and so on); they are inherited from the global BaseEvent, so
	/// both names give the same strings.
	/// </summary>
	public class BaseEvent : global::BaseEvent
	{
		public BaseEvent(string _type) : base(_type)
		{
		}
	}
}
