using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The gacha monster of the gacha panel. StartAnimation shakes the monster (tinted gold for a
/// diamond draw), then it makes way for the rewards, which pop up one after another in a centred
/// row with their counts, and "complete" is dispatched. The rewards stay shown until the next
/// draw.
/// </summary>
public class GachaMon : BaseUIObject
{
	private const float SHAKE_TIME = 1.0f;
	private const float REVEAL_TIME = 0.3f;
	private const float SHOW_TIME = 1.0f;
	private const float REWARD_GAP = 90.0f;

	private static readonly Vector3 SHAKE_AMOUNT = new Vector3(8.0f, 8.0f, 0.0f);
	private static readonly Vector3 PUNCH_AMOUNT = new Vector3(0.4f, 0.4f, 0.0f);
	private static readonly Color COLOR_NORMAL = Color.white;
	private static readonly Color COLOR_PREMIUM = new Color(1.0f, 0.85f, 0.25f, 1.0f);

	public SimpleSprite Image_Mon;
	public BaseItemImage[] Image_RewardList;
	public SpriteText[] Text_RewardCountList;

	private List<SelveLin.RewardInfo> m_rewardInfoList = new List<SelveLin.RewardInfo>();
	private int m_rewardCount;


//=========================================================
// unity event methods
//---------------------------------------------------------
	/// <summary>
	/// Neither the monster nor a reward shows before the first draw.
	/// </summary>
	public override void Awake()
	{
		base.Awake();

		hideRewards();
		Image_Mon.gameObject.SetActive(false);
	}

//=========================================================
// public functions
//---------------------------------------------------------
	public void SetRewardInfo(List<SelveLin.RewardInfo> _rewardInfoList)
	{
		m_rewardInfoList = _rewardInfoList ?? new List<SelveLin.RewardInfo>();
	}

	/// <summary>
	/// A diamond draw tints the monster gold. The count is the number of rewards shown, at most
	/// one per reward slot.
	/// </summary>
	public void SetQuality(bool _isPremium, int _count)
	{
		Image_Mon.SetColor(_isPremium ? COLOR_PREMIUM : COLOR_NORMAL);

		m_rewardCount = Mathf.Clamp(_count, 0, System.Math.Min(Image_RewardList.Length, Text_RewardCountList.Length));
	}

	public void StartAnimation()
	{
		// Started by name so that a new draw can stop one still running.
		StopCoroutine("processAnimation");
		hideRewards();

		Image_Mon.gameObject.SetActive(true);

		StartCoroutine("processAnimation");
	}

//=========================================================
// private functions
//---------------------------------------------------------
	private void hideRewards()
	{
		foreach (BaseItemImage image in Image_RewardList)
		{
			image.gameObject.SetActive(false);
		}

		foreach (SpriteText countText in Text_RewardCountList)
		{
			countText.gameObject.SetActive(false);
		}
	}

	private void showReward(int _index, int _count)
	{
		SelveLin.RewardInfo rewardInfo = m_rewardInfoList[_index];
		BaseItemImage image = Image_RewardList[_index];
		RuneImage runeImage = image as RuneImage;

		Vector3 position = image.transform.localPosition;
		position.x = REWARD_GAP * (_index - (_count - 1) * 0.5f);
		image.transform.localPosition = position;
		image.gameObject.SetActive(true);

		if (runeImage != null)
		{
			runeImage.SetRuneInfo(rewardInfo.RewardID, rewardInfo.Grade);
		}
		else
		{
			image.SetItemID(rewardInfo.RewardID);
		}

		iTween.PunchScale(image.gameObject, PUNCH_AMOUNT, REVEAL_TIME);

		// A negative count means "filled to the cap"; the amount is shown either way.
		SpriteText countText = Text_RewardCountList[_index];
		Vector3 textPosition = countText.transform.localPosition;
		textPosition.x = position.x;
		countText.transform.localPosition = textPosition;
		countText.Text = "x" + Mathf.Abs(rewardInfo.Count);
		countText.gameObject.SetActive(true);
	}

	private IEnumerator processAnimation()
	{
		iTween.ShakePosition(Image_Mon.gameObject, SHAKE_AMOUNT, SHAKE_TIME);

		yield return new WaitForSeconds(SHAKE_TIME);

		Image_Mon.gameObject.SetActive(false);

		int count = System.Math.Min(m_rewardCount, m_rewardInfoList.Count);

		for (int i = 0; i < count; i++)
		{
			showReward(i, count);

			yield return new WaitForSeconds(REVEAL_TIME);
		}

		yield return new WaitForSeconds(SHOW_TIME);

		DispatchEvent(new BaseEvent(BaseEvent.COMPLETE, gameObject));
	}
}
