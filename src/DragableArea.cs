/*
 * Turns the first touch into swipe events. A touch that begins inside a rectangle arms dragging,
 * and each move of at least MoveVelocity from the last anchor dispatches a direction name and
 * re-anchors. Lifting the finger dispatches "complete". The rectangle is rebuilt in Start and
 * whenever SetEnable(true) is called, so a moved object needs a re-enable for the area to follow.
 */
using UnityEngine;
using System;

public class DragableArea : BaseUIObject 
{
	public float MoveVelocity			= 1.0f;
	public Vector2 TouchableArea		= new Vector2();
	public bool IsVertical              = true;
	
	public Color TouchableGuideColor;
	
	private bool m_isDown				= false;
	private Vector2 m_touchDownPos		= new Vector2();
	private Rect m_actualArea			= new Rect();


	//
	//-------------------------------------------------------------

	public DragableArea()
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
		initialize();
	}
	
	// Update is called once per frame
	void Update ()
	{
		processTouch();
	}
	
	void OnDrawGizmos()
	{
		Vector3 position = transform.position;
		// Matches the hit rectangle: centered on x and extending upward from the object's y by
		// TouchableArea.y.
		position.y += TouchableArea.y*0.5f;
		
		Gizmos.color = TouchableGuideColor;
		Gizmos.DrawCube(position, new Vector3(TouchableArea.x, TouchableArea.y, 0.0f));
	}
	
	//
	//-------------------------------------------------------------

	override public void SetEnable(bool _value)
	{
		base.SetEnable(_value);
		
		//
		if (_value == true)
		{
			initialize();
		}
	}
	
	//
	//-------------------------------------------------------------
	
	private void initialize()
	{
		m_actualArea = new Rect(transform.position.x - TouchableArea.x*0.5f,
								transform.position.y,
								TouchableArea.x,
								TouchableArea.y);

		m_isDown = false;
		m_touchDownPos = new Vector2();
	}
	
	private void processTouch()
	{
		bool isMove = false;
		bool hasDirection = false;
		bool isDownOrLeft = false;
		string direction = string.Empty;
		
		if (m_isEnable == true && Input.touchCount > 0)
		{
			TouchPhase phase = Input.GetTouch(0).phase;
			Vector2 touchPos = convertTouchPosToWorldPos(Input.GetTouch(0).position);
			
			switch (phase)
			{
				case TouchPhase.Began :
					if (m_actualArea.Contains(touchPos))
					{
						m_isDown = true;
						m_touchDownPos = touchPos;
					}
					break;
				case TouchPhase.Moved :				
					// MoveVelocity acts as a distance threshold from the anchor, not as a speed.
					float value = MathUtility.Distance(m_touchDownPos, touchPos);
					if (Mathf.Abs(value) >= MoveVelocity && m_isDown == true)
					{
						if (IsVertical)
						{
							// In vertical mode a drag toward lower y emits "up" and one toward
							// higher y emits "down"; in horizontal mode a leftward drag emits
							// "left".
							if (m_touchDownPos.y > touchPos.y)
							{
								hasDirection = true;
								isDownOrLeft = false;
							}
							else if (m_touchDownPos.y < touchPos.y)
							{
								hasDirection = true;
								isDownOrLeft = true;
							}
						}
						else
						{
							if (m_touchDownPos.x > touchPos.x)
							{
								hasDirection = true;
								isDownOrLeft = true;
							}
							else if (m_touchDownPos.x < touchPos.x)
							{
								hasDirection = true;
								isDownOrLeft = false;
							}
						}

						if (hasDirection)
						{
							// Re-anchoring means a long drag emits one event per MoveVelocity of
							// travel.
							m_touchDownPos = touchPos;
							isMove = true;

							if (IsVertical)
							{
								direction = "up";
								if (isDownOrLeft)
								{
									direction = "down";
								}
							}
							else
							{
								direction = "right";
								if (isDownOrLeft)
								{
									direction = "left";
								}
							}						
						}
					}
					break;
				case TouchPhase.Ended :
					// Ended dispatches "complete" even for a touch that began outside the area;
					// Canceled and Stationary dispatch nothing.
					m_isDown = false;
					isMove = true;
					direction = "complete";
					break;
			}
		}
		
		if (isMove == true && direction != string.Empty)
		{
			DispatchEvent(new BaseEvent(direction, gameObject));
		}
	}
	
	private Vector2 convertTouchPosToWorldPos(Vector2 _touchPos)
	{
		Vector2 position = new Vector2();
		// Makes coordinates relative to the screen center: on a 1280x720 screen, a touch at (640,
		// 360) becomes (0, 0).
		position.x = Screen.width*-0.5f;
		position.y = Screen.height*-0.5f;
		position += _touchPos;
		return position;
	}
	
	private Vector2 convertTouchPosToWorldPos(float _x, float _y)
	{
		return convertTouchPosToWorldPos(new Vector2(_x, _y));
	}
}
