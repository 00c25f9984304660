using System.Collections;
using UnityEngine;

/// <summary>
/// One background of the game scene: a front and a back image. BackgroundController switches
/// them on; the one being left fades out and then switches itself off.
/// </summary>
public class GameBackground : MonoBehaviour
{
	private const float FADE_OUT_TIME = 1.0f;

	public SimpleSprite Image_Back;
	public SimpleSprite Image_Front;


//=========================================================
// public functions
//---------------------------------------------------------
	public void FadeOut()
	{
		iTween.Stop(gameObject);

		Hashtable tween = new Hashtable();
		tween.Add("from", 1.0f);
		tween.Add("to", 0.0f);
		tween.Add("time", FADE_OUT_TIME);
		tween.Add("easetype", iTween.EaseType.linear);
		tween.Add("onupdate", "onUpdateFadeOut");
		tween.Add("oncomplete", "onCompleteFadeOut");

		iTween.ValueTo(gameObject, tween);
	}

//=========================================================
// private functions
//---------------------------------------------------------
	private void setAlpha(float _alpha)
	{
		Color color = Image_Front.Color;
		color.a = _alpha;
		Image_Front.SetColor(color);

		color = Image_Back.Color;
		color.a = _alpha;
		Image_Back.SetColor(color);
	}

//=========================================================
// event listeners
//---------------------------------------------------------
	private void onUpdateFadeOut(float _alpha)
	{
		setAlpha(_alpha);
	}

	/// <summary>
	/// Switched off opaque again, so it shows whole the next time it is switched on.
	/// </summary>
	private void onCompleteFadeOut()
	{
		gameObject.SetActive(false);

		setAlpha(1.0f);
	}
}
