/*
 * Plays a startup logo sequence and then dismisses itself. Both logos start inactive. The
 * bringInEnded method makes them transparent and active, then fades the platform logo in and out
 * before the CI logo when the SDK kind is JSPaySDK, and otherwise fades only the CI logo. Each
 * fade is an iTween value tween: its update callback sets a logo's alpha, and its completion
 * callback starts the next stage. The chain ends with a 0.25 second pause and a call to Dismiss.
 */
using UnityEngine;
using System.Collections;

public class LogoPanel : BasePanel
{
	public SimpleSprite Image_PlatformLogo;
    public SimpleSprite Image_CILogo;

    /// <summary>
    /// The ease used when a logo fades in; SPREAD_OUT is used when it fades out.
    /// </summary>
    private const iTween.EaseType SPREAD_IN = iTween.EaseType.easeInQuart;
    private const iTween.EaseType SPREAD_OUT = iTween.EaseType.easeInCubic;

	/**********************************************************************
	 * Family method : Basic execution routine
	 **********************************************************************/ 
	protected override void initialize()
	{
        disableUIs();
		base.initialize();
    }

    protected override void bringInEnded()
    {
        base.bringInEnded();

        // Alpha is set to 0 before activation, so the logos do not appear at full opacity before
        // their tween starts.
        Image_PlatformLogo.SetColor(new Color(1.0f, 1.0f, 1.0f, 0.0f));
        Image_CILogo.SetColor(new Color(1.0f, 1.0f, 1.0f, 0.0f));

        Image_PlatformLogo.gameObject.SetActive(true);
        Image_CILogo.gameObject.SetActive(true);

        if(ChinaSDKMgr.Instance.SDK_Kind == CHINA_SDK.JSPaySDK)
        {
            spreadInPlaformLogo();
        }
        else
        {
            spreadInCILogo();
        }
    }

	protected override void dismissStart()
	{
        disableUIs();
		base.dismissStart();
	}

	/**********************************************************************
	 * Private method : Business logics - inspection
	 **********************************************************************/
	private void disableUIs()
	{
		Image_PlatformLogo.gameObject.SetActive(false);
        Image_CILogo.gameObject.SetActive(false);
	}

    /// <summary>
    /// Builds the iTween ValueTo arguments. The callbacks go by name to this panel's gameObject
    /// rather than to the tweened logo, so the handlers in this class receive them.
    /// </summary>
    private Hashtable createTweenData(float _from, float _to, float _time, float _delay, bool _isSpreadIn, string _updateListener, string _completeListener)
    {
        var tweenData = new Hashtable();
        tweenData.Add("from", _from);
        tweenData.Add("to", _to);
        tweenData.Add("time", _time);
        tweenData.Add("delay", _delay);
		tweenData.Add("easeType", _isSpreadIn ? SPREAD_IN : SPREAD_OUT);
        tweenData.Add("onupdatetarget", gameObject);
        tweenData.Add("onupdate", _updateListener);
        tweenData.Add("oncompletetarget", gameObject);
        tweenData.Add("oncomplete", _completeListener);
        return tweenData;
    }

    private void spreadInPlaformLogo()
    {
        // Fades in over 0.75 seconds after a 0.5 second delay; the fade-out waits 0.75 seconds and
        // then takes 0.5 seconds, so each logo takes about 2.5 seconds in total.
        var tweenData = createTweenData(0.0f, 1.0f, 0.75f, 0.5f, true, "onUpdatePlatform", "onCompleteSpreadInPlatform");
        iTween.ValueTo(Image_PlatformLogo.gameObject, tweenData);
    }

    private void spreadInCILogo()
    {
        var tweenData = createTweenData(0.0f, 1.0f, 0.75f, 0.5f, true, "onUpdateCI", "onCompleteSpreadInCI");
        iTween.ValueTo(Image_CILogo.gameObject, tweenData);
    }

    private void onUpdatePlatform(float _value)
    {
        Image_PlatformLogo.SetColor(new Color(1.0f, 1.0f, 1.0f, _value));
    }

    private void onCompleteSpreadInPlatform()
    {
        var tweenData = createTweenData(1.0f, 0.0f, 0.5f, 0.75f, false, "onUpdatePlatform", "onCompleteSpreadOutPlatform");
        iTween.ValueTo(Image_PlatformLogo.gameObject, tweenData);
    }

    private void onCompleteSpreadOutPlatform()
    {
        // Deactivates the faded platform logo before moving on to the CI logo.
        Image_PlatformLogo.gameObject.SetActive(false);
        spreadInCILogo();
    }

    private void onUpdateCI(float _value)
    {
        Image_CILogo.SetColor(new Color(1.0f, 1.0f, 1.0f, _value));
    }

    private void onCompleteSpreadInCI()
    {
        var tweenData = createTweenData(1.0f, 0.0f, 0.5f, 0.75f, false, "onUpdateCI", "onCompleteSpreadOutCI");
        iTween.ValueTo(Image_CILogo.gameObject, tweenData);
    }

    private void onCompleteSpreadOutCI()
    {
        Image_CILogo.gameObject.SetActive(false);
        // Short pause after the last logo disappears, before the panel dismisses.
        Invoke("onCompleteSpread", 0.25f);
    }

    private void onCompleteSpread()
    {
        Dismiss();
    }

}
