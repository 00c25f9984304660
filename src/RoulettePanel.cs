/*
 * Runs a reward roulette. When the panel finishes opening, it fills the wheel's slots with
 * randomly ordered reward icons from the gacha list, makes sure the won reward lands in one of
 * them and remembers that slot. Pressing start animates the board in three chained iTween
 * rotations, each leg's oncomplete callback starting the next, while processEffect cycles the
 * effect sprites' frames every quarter second. The last leg stops the board at the angle of the
 * won slot. The compensation panel then grants the reward, and when it closes this panel dismisses
 * itself. SetRewardInfo must be called before the bring-in ends for the won slot to be chosen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RoulettePanel : BasePanel
{
	private const int ROULETTE_COUNT = 5;
	private const int EFFECT_MAX_COUNT = 3;
	/// <summary>
	/// X of the first effect frame in the sprite sheet; each further frame starts one frame width
	/// to the right.
	/// </summary>
	private const float EFFECT_LOWER_LEFT_X = 178.0f;

	public BaseUIButton Button_Start;
	public SimpleSprite Image_RouletteBoard;
	public SimpleSprite[] Image_EffectList;
	public GameObject[] Obj_SlotList;
	public RouletteCompensationPanel Panel_Compensation;

	/// <summary>
	/// Keeps processEffect rescheduling itself; it is set when the spin starts.
	/// </summary>
	private bool m_isRouletting;
	private int m_effectCount;
	/// <summary>
	/// Index into Obj_SlotList of the slot holding the won reward; onCompleteRotateRoulette turns
	/// it into the board's final extra angle.
	/// </summary>
	private int m_selectedIndex;
	private SelveLin.RewardInfo m_rewardInfo;
	/// <summary>
	/// Icons instantiated into the slots; dismissEnded destroys them so the next bring-in starts
	/// from empty slots.
	/// </summary>
	private List<BaseItemImage> m_itemList;

	public void SetRewardInfo(SelveLin.RewardInfo _rewardInfo)
	{
		m_rewardInfo = _rewardInfo;
	}

	protected override void initialize()
	{
		base.initialize();

		m_selectedIndex = 0;
		// Placeholder so the reward comparisons in bringInEnded have an object to read until
		// SetRewardInfo supplies the real one.
		m_rewardInfo = new SelveLin.RewardInfo();

		m_itemList = new List<BaseItemImage>();

		Panel_Compensation.Dismiss();
		disableUIs();
	}

	protected override void bringInStart()
	{
		// Resets the board to zero rotation. The spin only adds fixed amounts, so the stop angle
		// depends on starting from zero.
		Image_RouletteBoard.transform.rotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 0.0f));

		disableUIs();
		base.bringInStart();
	}

	protected override void bringInEnded()
	{
		base.bringInEnded();

		List<SelveLin.GachaInfo> gachaInfoList = new List<SelveLin.GachaInfo>();
		foreach(SelveLin.GachaInfo gachaInfo in DBManager.Instance.GetGachaInfoListByType(4))
		{
			gachaInfoList.Add(gachaInfo);
		}

		// Fills one slot per gacha entry but never more slots than exist. With 3 entries and 8
		// slots, loopCount starts at 3 and is decremented first, so only slots 2, 1 and 0 get
		// icons.
		int loopCount = gachaInfoList.Count;
		if(gachaInfoList.Count > Obj_SlotList.Length) loopCount = Obj_SlotList.Length;

		m_selectedIndex = 0;
		while(loopCount > 0)
		{
			loopCount--;

			SelveLin.GachaInfo gachaInfo = gachaInfoList[Random.Range(0, gachaInfoList.Count)];
			// The last slot takes the won reward if the random draws have not placed it yet.
			int rewardIndex = gachaInfoList.FindIndex(info => info.Reward == m_rewardInfo.RewardID);
			if(loopCount == 0 && rewardIndex >= 0) gachaInfo = gachaInfoList[rewardIndex];
			// Removing the picked entry keeps a reward from appearing in two slots.
			gachaInfoList.Remove(gachaInfo);

			// Slots are filled from the last index down, so loopCount is already the index of the
			// slot receiving this reward. If the won reward is not in the gacha list at all,
			// m_selectedIndex stays 0.
			if(gachaInfo.Reward == m_rewardInfo.RewardID) m_selectedIndex = loopCount;

			string path = string.Empty;

			// The icon prefab is chosen by the reward's item category.
			switch(ItemUtility.GetItemCategoryByItemID(gachaInfo.Reward))
			{
			case SelveLin.ItemCategory.Item:
				path = "Prefabs/Prefab_Icon_Item";
				break;
			case SelveLin.ItemCategory.Cloth:
				path = "Prefabs/Prefab_Icon_Cloth";
				break;
			case SelveLin.ItemCategory.Rune:
				path = "Prefabs/Prefab_Icon_Rune";
				break;
			}

			BaseItemImage itemImage = (Instantiate(Resources.Load(path)) as GameObject).GetComponent<BaseItemImage>();
			itemImage.SetItemID(gachaInfo.Reward);
			itemImage.SetSize(50.0f, 50.0f);
			// The icon copies the slot's rotation and becomes its child, sitting just in front of
			// it at z = -1, so it turns with the board.
			itemImage.transform.rotation = Quaternion.Euler(Obj_SlotList[loopCount].transform.rotation.eulerAngles);
			itemImage.transform.parent = Obj_SlotList[loopCount].transform;
			itemImage.transform.localPosition = new Vector3(0.0f, 0.0f, -1.0f);

			m_itemList.Add(itemImage);
		}

		// The start button only becomes usable once every icon is placed.
		Button_Start.AddEventListener("selected", onSelectedStartButton);
		Button_Start.SetEnable(true);
	}

	protected override void dismissStart()
	{
		disableUIs();
		Button_Start.RemoveEventListener("selected", onSelectedStartButton);
		base.dismissStart();
	}

	protected override void dismissEnded()
	{
		// Takes the first icon each pass, removing it from the list before destroying its
		// GameObject, until the list is empty.
		while(m_itemList.Count > 0)
		{
			BaseItemImage itemImage = m_itemList[0];
			m_itemList.Remove(itemImage);
			GameObject.Destroy(itemImage.gameObject);
		}

		base.dismissEnded();
	}

	private void disableUIs()
	{
		Button_Start.SetEnable(false);

		foreach(SimpleSprite effectSprite in Image_EffectList)
		{
			effectSprite.gameObject.SetActive(false);
		}
	}

	private void startRoulette()
	{
		// m_effectCount is incremented before first use, so the first frame shown is frame 1.
		m_effectCount = 0;
		m_isRouletting = true;

		foreach(SimpleSprite effectSprite in Image_EffectList)
		{
			effectSprite.gameObject.SetActive(true);
		}
		// Schedules the first effect frame change a quarter second in.
		base.Invoke("processEffect", 0.25f);

		Hashtable rouletteHash = new Hashtable();
		// First leg: two full turns over 2 seconds, speeding up (easeInQuad); its completion
		// starts the constant-speed leg.
		rouletteHash.Add("amount", new Vector3(0.0f, 0.0f, 720.0f));
		rouletteHash.Add("time", 2.0f);
		rouletteHash.Add("easetype", iTween.EaseType.easeInQuad);
		rouletteHash.Add("oncompletetarget", this.gameObject);
		rouletteHash.Add("oncomplete", "onCompleteRouletteStart");

		iTween.RotateAdd(Image_RouletteBoard.gameObject, rouletteHash);
	}

	private void processEffect()
	{
		if(m_isRouletting)
		{
			m_effectCount++;
			// Wraps the frame index so it runs 1, 2, 0, 1, ... with EFFECT_MAX_COUNT = 3.
			if(m_effectCount >= EFFECT_MAX_COUNT) m_effectCount = 0;

			// All effect sprites use the first one's frame width; e.g. a width of 60 gives frame x
			// positions 178, 238 and 298.
			Vector2 pixelDimension = Image_EffectList[0].pixelDimensions;
			foreach(SimpleSprite effectSprite in Image_EffectList)
			{
				Vector2 lowerLeftPixel = effectSprite.lowerLeftPixel;
				lowerLeftPixel.x = EFFECT_LOWER_LEFT_X + (pixelDimension.x * m_effectCount);
				effectSprite.SetLowerLeftPixel(lowerLeftPixel);
			}

			// Reschedules itself every 0.25 s for as long as m_isRouletting stays true.
			base.Invoke("processEffect", 0.25f);
		}
	}

	private void openCompensationPanel()
	{
		// Grants the reward as a daily reward before the compensation panel shows it.
		ItemUtility.ProcessGettingReward(m_rewardInfo, SelveLin.RewardGettingType.DailyReward, string.Empty);
		Panel_Compensation.SetRewardInfo(m_rewardInfo);

		Panel_Compensation.AddEventListener("close", onCloseCompensationPanel);
		Panel_Compensation.BringIn();
	}

	private void onCompleteTransferAchievements(bool _isSuccess)
	{
		Debug.Log("***** Achievement Transfer " + _isSuccess);
	}

	private void onSelectedStartButton(BaseEvent _event)
	{
		// Unsubscribing and disabling first means a second tap cannot start another spin.
		Button_Start.RemoveEventListener("selected", onSelectedStartButton);
		Button_Start.SetEnable(false);
		startRoulette();
	}

	private void onCompleteRouletteStart()
	{
		Hashtable rouletteHash = new Hashtable();
		// Second leg: four more turns at constant speed over 2 seconds.
		rouletteHash.Add("amount", new Vector3(0.0f, 0.0f, 1440.0f));
		rouletteHash.Add("time", 2.0f);
		rouletteHash.Add("easetype", iTween.EaseType.linear);
		rouletteHash.Add("oncompletetarget", this.gameObject);
		rouletteHash.Add("oncomplete", "onCompleteRotateRoulette");

		iTween.RotateAdd(Image_RouletteBoard.gameObject, rouletteHash);
	}

	private void onCompleteRotateRoulette()
	{
		// The final leg adds two turns plus 45 degrees per slot index and slows to a stop.
		// Together with the earlier 720 and 1440, the board turns 2880 + 45 * index degrees, which
		// is 45 * index from its zero start. For index 3 the extra amount is 135 and mod is 0.375,
		// so the leg turns 855 degrees over 2.375 s.
		float amount = (45.0f * m_selectedIndex);
		float mod = (amount / 360.0f);

		Hashtable rouletteHash = new Hashtable();
		rouletteHash.Add("amount", new Vector3(0.0f, 0.0f, 720.0f + amount));
		rouletteHash.Add("time", 2.0f + mod);
		rouletteHash.Add("easetype", iTween.EaseType.easeOutQuad);
		rouletteHash.Add("oncompletetarget", this.gameObject);
		rouletteHash.Add("oncomplete", "onCompleteRoulette");

		iTween.RotateAdd(Image_RouletteBoard.gameObject, rouletteHash);
	}

	private void onCompleteRoulette()
	{
		// Pauses a quarter second after the board stops, then opens the reward panel.
		base.Invoke("openCompensationPanel", 0.25f);
	}

	private void onCloseCompensationPanel(BaseEvent _event)
	{
		// Closing the compensation panel also closes the roulette; the listener is removed so a
		// later open adds just one.
		Panel_Compensation.RemoveEventListener("close", onCloseCompensationPanel);
		Dismiss();
	}
}
