using UnityEngine;

/// <summary>
/// An icon: one frame of the icon sheet on the SimpleSprite of its object. The frames of a sheet
/// lie in one row, frame 1 leftmost, each as large as the sprite's pixelDimensions. Item, cloth
/// and rune ids count from the first id of their range (ItemUtility's ranges), so each category's
/// prefab has its own sheet; smaller numbers are frame numbers themselves (the friend-type icons).
/// </summary>
[RequireComponent(typeof(SimpleSprite))]
public class BaseItemImage : BaseUIObject
{
	private const int RUNE_ID_MIN = 501;
	private const int CLOTH_ID_MIN = 1101;
	private const int ITEM_ID_MIN = 10001;

	private SimpleSprite m_sprite;


//=========================================================
// public functions
//---------------------------------------------------------
	public override void Awake()
	{
		base.Awake();

		m_sprite = GetComponent<SimpleSprite>();
	}

	public virtual void SetItemID(int _itemID)
	{
		setFrame(getFrameByID(_itemID), 1);
	}

	public void SetSize(float _width, float _height)
	{
		getSprite().SetSize(_width, _height);
	}

	public void SetColor(Color _color)
	{
		getSprite().SetColor(_color);
	}

	public Color GetColor()
	{
		return getSprite().Color;
	}

//=========================================================
// protected functions
//---------------------------------------------------------
	protected static int getFrameByID(int _id)
	{
		int frame = _id;

		if (_id >= ITEM_ID_MIN)
		{
			frame = _id - ITEM_ID_MIN + 1;
		}
		else if (_id >= CLOTH_ID_MIN)
		{
			frame = _id - CLOTH_ID_MIN + 1;
		}
		else if (_id >= RUNE_ID_MIN)
		{
			frame = _id - RUNE_ID_MIN + 1;
		}

		return frame;
	}

	/// <summary>
	/// Column and row count from 1. The lower-left pixel is measured from the top of the sheet,
	/// so row 1 ends at one frame height; below 1 gives the first frame.
	/// </summary>
	protected void setFrame(int _column, int _row)
	{
		SimpleSprite sprite = getSprite();
		Vector2 pixelDimensions = sprite.pixelDimensions;

		Vector2 lowerLeftPixel = new Vector2();
		lowerLeftPixel.x = pixelDimensions.x * Mathf.Max(_column - 1, 0);
		lowerLeftPixel.y = pixelDimensions.y * Mathf.Max(_row, 1);

		sprite.SetLowerLeftPixel(lowerLeftPixel);
	}

//=========================================================
// private functions
//---------------------------------------------------------
	/// <summary>
	/// An icon may be set before its object was first activated (and so before Awake).
	/// </summary>
	private SimpleSprite getSprite()
	{
		if (m_sprite == null)
		{
			m_sprite = GetComponent<SimpleSprite>();
		}

		return m_sprite;
	}
}
