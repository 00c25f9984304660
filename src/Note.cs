/*
 * A note icon that shows one frame of a sprite sheet chosen by note type, with check and X
 * overlays that can be shown or hidden, and a scale that either hides it at zero or holds it
 * between the waiting and active sizes. Awake runs initialize, which caches the transform, sets
 * the type to None, hides both overlays and picks the None frame. SetNoteType then picks the frame
 * again. The overlay setters call SetActive only when the hierarchy state differs from the
 * request.
 */
using UnityEngine;

public class Note : DispatcherObject
{
	/// <summary>
	/// SetScale clamps to these bounds, and NoteIndicator also reuses them as a tween time and a
	/// loop count, so changing them changes those too.
	/// </summary>
	public const float WAITING_SCALE = 0.75f;
	public const float ACTIVE_SCALE = 1.0f;

	public SimpleSprite Image_X;
	public SimpleSprite Image_Check;
	public SimpleSprite Image_Note;

	private SelveLin.NoteType m_currentNoteType;
	private Transform m_transform;

	// Functions
	public override void Awake()
	{
        base.Awake();

		initialize();
	}

	// Use this for initialization
	void Start () {

	}

	public void SetNoteType(SelveLin.NoteType _type)
	{
		if( m_currentNoteType != _type )
		{
			m_currentNoteType = _type;
		}

		updateNoteImage();
	}

	public void SetVisibleCheck(bool _value)
	{
		// Because activeInHierarchy is tested, a hide request made while a parent is inactive
		// changes nothing, and the overlay shows again with its parent.
		if( Image_Check.gameObject.activeInHierarchy == true && _value == false )
		{
			Image_Check.gameObject.SetActive(false);
		}
		else if( Image_Check.gameObject.activeInHierarchy == false && _value == true )
		{
			Image_Check.gameObject.SetActive(true);
		}
	}

	public void SetVisibleX(bool _value)
	{
		if( Image_X.gameObject.activeInHierarchy == true && _value == false )
		{
			Image_X.gameObject.SetActive(false);
		}
		else if( Image_X.gameObject.activeInHierarchy == false && _value == true )
		{
			Image_X.gameObject.SetActive(true);
		}
	}

	public void SetEnable(bool _value)
	{
		Vector3 temp = m_transform.localScale;

		// Enabled resets the note to ACTIVE_SCALE and disabled collapses x and y to zero;
		// NoteIndicator reads that zero through GetScale to tell hidden notes apart.
		if( _value == true )
		{
			temp = new Vector3(Note.ACTIVE_SCALE, Note.ACTIVE_SCALE, 1.0f);
		}
		else
		{
			temp = new Vector3(0.0f, 0.0f, 1.0f);
		}

		m_transform.localScale = temp;
	}

    public float GetNoteWidth()
    {
        return Image_Note.width;
    }

	public void SetScale( float _scale )
	{
		// The clamp range is 0.75 to 1.0, so SetScale can never hide a note; only SetEnable(false)
		// gives zero scale.
		_scale = Mathf.Clamp(_scale, Note.WAITING_SCALE, Note.ACTIVE_SCALE);

		m_transform.localScale = new Vector3(_scale, _scale, 1.0f);
	}

	public float GetScale()
	{
		return m_transform.localScale.x;
	}

	// Internal functions
	void initialize()
	{
		// SetEnable, SetScale and GetScale use this cached transform, so they must not run before
		// Awake.
		m_transform = transform;

		m_currentNoteType = SelveLin.NoteType.None;

		SetVisibleCheck(false);
		SetVisibleX(false);

		updateNoteImage();
	}

	void updateNoteImage()
	{
		// Frames sit on a grid of pixelDimension cells: x is (column-1)*width and y is
		// row*height-1. With 64x64 cells, ColorTile gives (64, 127) and Jump gives (0, 63).
		Vector2 pixelDimension = Image_Note.pixelDimensions;
		Vector2 lowerLeftPixel = Image_Note.lowerLeftPixel;

		switch(m_currentNoteType)
		{
		case SelveLin.NoteType.ColorTile:
			lowerLeftPixel.x = pixelDimension.x * 2 - pixelDimension.x;
			lowerLeftPixel.y = pixelDimension.y * 2 - 1;
			break;

		case SelveLin.NoteType.Jump:
			lowerLeftPixel.x = pixelDimension.x * 1 - pixelDimension.x;
			lowerLeftPixel.y = pixelDimension.y * 1 - 1;
			break;

		case SelveLin.NoteType.DoubleJump:
			lowerLeftPixel.x = pixelDimension.x * 2 - pixelDimension.x;
			lowerLeftPixel.y = pixelDimension.y * 1 - 1;
			break;

		case SelveLin.NoteType.RollCave:
			lowerLeftPixel.x = pixelDimension.x * 1 - pixelDimension.x;
			lowerLeftPixel.y = pixelDimension.y * 2 - 1;
			break;

		// None and any unlisted type share Jump's frame.
		case SelveLin.NoteType.None:
		default:
			lowerLeftPixel.x = pixelDimension.x * 1 - pixelDimension.x;
			lowerLeftPixel.y = pixelDimension.y * 1 - 1;
			break;
		}

		Image_Note.SetLowerLeftPixel(lowerLeftPixel);
	}
}
