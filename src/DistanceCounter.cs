/*
 * Shows a distance in meters on the Text_Distance label; Initialize resets it to zero, and each
 * SetDistance call stores the value and rewrites the label at once.
 */
using UnityEngine;

public class DistanceCounter : DispatcherObject 
{
	public SpriteText Text_Distance			= null;
	
	//
	//-------------------------------------------------------------
	
	private float m_distance				= 0.0f;

	//
	//-------------------------------------------------------------

	public DistanceCounter()
		:base(){}
	
	//
	//-------------------------------------------------------------
	
	override public void Awake()
	{
		base.Awake();
	}
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	//
	//-------------------------------------------------------------
	
	public void Initialize()
	{
		SetDistance(0.0f);
	}
	
	public void SetDistance(float _distance)
	{
		m_distance = _distance;
		
		//
		updateDistance();
	}
	
	//
	//-------------------------------------------------------------

	private void updateDistance()
	{
		// Negative input is clamped and stored as zero, so the label never shows a minus sign.
		if (m_distance < 0.0f)
		{
			m_distance = 0.0f;
		}

		// "{0:0}" rounds to a whole number, so 12.6 displays as "13 m".
		Text_Distance.Text = string.Format("{0:0}",m_distance) + " m";
	}
}
