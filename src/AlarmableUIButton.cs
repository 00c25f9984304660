using System.Collections;
using UnityEngine;

/// <summary>
/// A button with an alarm badge (new mail, friend requests, a rune to equip).
/// </summary>
public class AlarmableUIButton : BaseUIButton
{
	private const float ALARM_SCALE_RATE = 1.2f;
	private const float ALARM_TIME = 0.4f;

	public SimpleSprite Image_Alarm;

	private Vector3 m_alarmScale;
	private bool m_hasAlarmScale;


//=========================================================
// public functions
//---------------------------------------------------------
	/// <summary>
	/// Shows or hides the badge; with _isAnimation a shown badge keeps pulsing.
	/// </summary>
	public void SetAlram(bool _isAlarm, bool _isAnimation)
	{
		// The badge's own scale is kept from before its first pulse, so stopping a pulse halfway
		// puts it back.
		if (m_hasAlarmScale == false)
		{
			m_alarmScale = Image_Alarm.transform.localScale;
			m_hasAlarmScale = true;
		}

		iTween.Stop(Image_Alarm.gameObject);
		Image_Alarm.transform.localScale = m_alarmScale;

		Image_Alarm.gameObject.SetActive(_isAlarm);

		if (_isAlarm && _isAnimation)
		{
			Vector3 scale = m_alarmScale * ALARM_SCALE_RATE;
			scale.z = m_alarmScale.z;

			Hashtable tween = new Hashtable();
			tween.Add("scale", scale);
			tween.Add("time", ALARM_TIME);
			tween.Add("easetype", iTween.EaseType.easeInOutQuad);
			tween.Add("looptype", iTween.LoopType.pingPong);

			iTween.ScaleTo(Image_Alarm.gameObject, tween);
		}
	}
}
