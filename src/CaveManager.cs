using UnityEngine;

/// <summary>
/// The tunnel roll between two enemies of GameScene: RollCave starts it, and it lasts
/// GameVariables.CAVE_ROLLING_TIME of unpaused play; the gauges stand still meanwhile.
/// </summary>
public class CaveManager : DispatcherObject
{
	public static CaveManager Instance
	{
		get
		{
			if (m_instance == null)
			{
				m_instance = FindObjectOfType<CaveManager>();
			}
			return m_instance;
		}
		private set { }
	}
	private static CaveManager m_instance;

	private float m_remainTime;

	private void Update()
	{
		if (m_remainTime > 0f && GameManager.Instance.IsPause() == false)
		{
			m_remainTime = Mathf.Max(0f, m_remainTime - Time.deltaTime);
		}
	}

//=========================================================
// public functions
//---------------------------------------------------------
	public void RollCave()
	{
		m_remainTime = GameVariables.CAVE_ROLLING_TIME;
	}

	public bool IsRollingCave()
	{
		return m_remainTime > 0f;
	}
}
