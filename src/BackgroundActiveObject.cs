using UnityEngine;

/// <summary>
/// The sprite component is required so that Awake can always fetch it.
/// </summary>
[RequireComponent(typeof(SimpleSprite))]
public class BackgroundActiveObject : BaseUIObject
{
	public int ZoneNumber;
	public int StageNumber;
	
	protected SimpleSprite m_sprite;
	
	#region MonoBehaviour Functions
	
	public override void Awake()
	{
		base.Awake();
		
		m_sprite = GetComponent<SimpleSprite>();
	}

	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	public virtual void Update ()
	{
	}
	
	#endregion

	/// <summary>
	/// Active and Inactive are empty hooks for subclasses to switch the background on and off.
	/// </summary>
	public virtual void Active()
	{
	}

	public virtual void Inactive()
	{
	}
}
