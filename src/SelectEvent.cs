using UnityEngine;

/// <summary>
/// An answer to a yes/no question: QuitPanel dispatches ANSWER with VALUE_YES (quit) or
/// VALUE_NO (cancel).
/// </summary>
public class SelectEvent : BaseEvent
{
	public const string ANSWER = "answer";

	public const string VALUE_YES = "yes";
	public const string VALUE_NO = "no";

	private string m_answer;

	public SelectEvent(string _type, string _answer, GameObject _target) : base(_type, _target)
	{
		m_answer = _answer;
	}

	public string GetAnswer()
	{
		return m_answer;
	}
}
