/*
 * Drives a start countdown display. Each SetCount call writes the number, lights one of three
 * lamps and fades the digit's alpha with an iTween value tween. A count of zero swaps the digit
 * for the start image. bringInStart returns every element to its unlit, hidden state, so lamps
 * switched on by earlier counts stay lit until the next bring-in. The blinker callbacks map a 0–1
 * tween value onto the blinker's vertical position between the hidden and shown heights.
 */
using UnityEngine;
using System.Collections;

public class CountDownPanel : BasePanel
{
	#region (variables)

	/// <summary>
	/// Local y values for the blinker; the 90-unit gap between them is the travel that the blinker
	/// callbacks interpolate.
	/// </summary>
	const float BLINKER_HIDE_POS_Y = 290f;
	const float BLINKER_SHOW_POS_Y = 200f;

	//////////////////////////////////////////////////////////////////////////
	public GameObject Blinker;
	public GameObject RedLight;
	public GameObject YellowLight;
	public GameObject GreenLight;
	public SimpleSprite Image_Start;
	public SpriteText Text_CountDown;

	#endregion

	/********************************************************************/
	#region ((public methods))

	//--------------------------------------------------------------------
	protected override void bringInStart()
	{
		base.bringInStart();

		Text_CountDown.Text = string.Empty;
		Image_Start.gameObject.SetActive(false);

		RedLight.SetActive(false);
		YellowLight.SetActive(false);
		GreenLight.SetActive(false);

		// Parks the blinker at the hidden height, which is the position onUpdateBringInBlinker
		// gives at value 0.
		Vector3 _position = Blinker.transform.localPosition;
		_position.y = BLINKER_HIDE_POS_Y;
		Blinker.transform.localPosition = _position;

		_position = Image_Start.transform.localPosition;
		_position.y = 0;
		Image_Start.transform.localPosition = _position;
	}
	//--------------------------------------------------------------------

	//--------------------------------------------------------------------
	protected override void bringInEnded()
	{
		base.bringInEnded();
	}
	//--------------------------------------------------------------------

	//--------------------------------------------------------------------
	protected override void dismissStart()
	{
		base.dismissStart();
	}
	//--------------------------------------------------------------------

	//--------------------------------------------------------------------
	protected override void dismissEnded()
	{
		// Collapses the panel's x and y scale to zero, leaving z at 1, before the base dismissal
		// handling runs.
		transform.localScale = new Vector3(0, 0, 1);
		base.dismissEnded();
	}
	//--------------------------------------------------------------------

	//--------------------------------------------------------------------
	public void SetCount(int _count)
	{
		// Lamps are only ever switched on here and never off, so after counts 3, 2 and 1 all three
		// are lit.
		Text_CountDown.Text = _count.ToString();

		switch(_count)
		{
			case 3:
				RedLight.SetActive(true);
			break;

			case 2:
				YellowLight.SetActive(true);
			break;

			case 1:
				GreenLight.SetActive(true);
			break;
		}

		// A nonzero count fades the digit's alpha from 1 to 0.2 over 0.85 s with a quartic
		// ease-in. iTween sends onUpdateFadeOut on each update and onCompleteFadeOut at the end,
		// both to this panel's own object. Because the tween starts at 1, a digit left at 0.2 by
		// the previous fade turns opaque again on the first update.
		if(_count != 0)
		{
			Hashtable _ht = new Hashtable();
			_ht.Add("from", 1);
			_ht.Add("to", 0.2f);
			_ht.Add("time", 0.85f);
			_ht.Add("easetype", iTween.EaseType.easeInQuart);
			_ht.Add("onupdate", "onUpdateFadeOut");
			_ht.Add("oncomplete", "onCompleteFadeOut");
			iTween.ValueTo(gameObject, _ht);
		}
		else
		{
			// Zero ends the countdown: no fade starts, the digit is cleared and the start image is
			// shown instead. A count outside 0–3 still gets the fade but lights no lamp.
			Text_CountDown.Text = string.Empty;
			Image_Start.gameObject.SetActive(true);
		}
	}
	//--------------------------------------------------------------------

	#endregion

	/********************************************************************/
	#region ((private methods))

	private void onUpdateBringInBlinker(float _value)
	{
		Vector3 _position = Blinker.transform.localPosition;
		// Value 0 gives 290 (hidden) and 1 gives 200 (shown); for example, 0.5 gives 290 - 45 =
		// 245.
		_position.y = BLINKER_HIDE_POS_Y - 90f * _value;
		Blinker.transform.localPosition = _position;
	}
	//--------------------------------------------------------------------

	//--------------------------------------------------------------------
	private void onCompleteBringInBlinker()
	{
		Vector3 _position = Blinker.transform.localPosition;
		// Snaps to the exact shown height, so the end position doesn't depend on the last update
		// value.
		_position.y = BLINKER_SHOW_POS_Y;
		Blinker.transform.localPosition = _position;
	}
	//--------------------------------------------------------------------

	//--------------------------------------------------------------------
	private void onUpdateDismissBlinker(float _value)
	{
		Vector3 _position = Blinker.transform.localPosition;
		// Mirror of the bring-in mapping: 0 gives 200 and 1 gives 290.
		_position.y = BLINKER_SHOW_POS_Y + 90f * _value;
		Blinker.transform.localPosition = _position;
	}
	//--------------------------------------------------------------------

	//--------------------------------------------------------------------
	private void onCompleteDismissBlinker()
	{
		Vector3 _position = Blinker.transform.localPosition;
		_position.y = BLINKER_HIDE_POS_Y;
		Blinker.transform.localPosition = _position;
	}
	//--------------------------------------------------------------------

	//--------------------------------------------------------------------
	private void onUpdateFadeOut(float _value)
	{
		Color _color = Text_CountDown.Color;
		// Only alpha changes; the text's colour channels are kept.
		_color.a = _value;

		Text_CountDown.SetColor(_color);
	}
	//--------------------------------------------------------------------

	//--------------------------------------------------------------------
	private void onCompleteFadeOut()
	{
		// Clears the digit once it has faded to 0.2 alpha, so it doesn't linger faintly.
		Text_CountDown.Text = string.Empty;
	}
	//--------------------------------------------------------------------
	#endregion
}
