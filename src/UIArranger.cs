using UnityEngine;

/// <summary>
/// Fits UI laid out for the base screen width to the real one. UI positions are pixels from the
/// screen centre.
/// </summary>
public static class UIArranger
{
	private const float BASE_SCREEN_WIDTH = 800.0f;


//=========================================================
// public functions
//---------------------------------------------------------
	/// <summary>
	/// Moves the object horizontally for the screen width. Anchored to an edge, it keeps its
	/// distance to the nearer side edge (the top bar counters stay in their corners); otherwise it
	/// keeps its place as a share of the width.
	/// </summary>
	public static void ArrangeHorizontalUI(GameObject _target, bool _isAnchoredToEdge)
	{
		Transform target = _target.transform;
		Vector3 position = target.localPosition;

		float baseHalfWidth = BASE_SCREEN_WIDTH * 0.5f;
		float halfWidth = Screen.width * 0.5f;

		if (_isAnchoredToEdge)
		{
			// On a wider screen a part left of the centre moves left and one right of it moves
			// right, by half the difference of the widths.
			if (position.x < 0.0f)
			{
				position.x = position.x + baseHalfWidth - halfWidth;
			}
			else if (position.x > 0.0f)
			{
				position.x = position.x - baseHalfWidth + halfWidth;
			}
		}
		else
		{
			position.x = position.x * halfWidth / baseHalfWidth;
		}

		target.localPosition = position;
	}
}
