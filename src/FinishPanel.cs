/*
 * Runs the end-of-run results screen. Callers supply the earned item lists, the end type and the
 * side the window sits on, and then the bring-in sequence lays the panel out. It plays a
 * clear-stamp animation on success, spawns one icon per earned item, and counts gold and
 * experience up from zero with iTween value tweens. Controls stay locked until the gold tween
 * completes and calls enableUIs. A second path, through the close handler, may send a
 * friendly-point request to the web server and unlocks the controls when the reply arrives.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SelveLin;

public class FinishPanel : BasePanel
{
	/// <summary>
	/// Edge length for non-rune icons; rune icons are sized 20 by 20 in appliedIconByList.
	/// </summary>
	private const float ITEM_SIZE = 25f;
	private const float PANEL_POS_X = 170f;
	/// <summary>
	/// Offset of the clear stamp from the window centre; bringInEnded mirrors it to -150 when the
	/// window sits on the right.
	/// </summary>
	private const float CLEAR_STAMP_POS_X = 150f;
	private const float HIGH_SCORE_STAMP_POS_X = 200f;
	private const float TWEEN_TIME = 0.55f;
	private const float PUNCH_SCALE = 1.3f;
	private const float PUNCH_TIME = 0.4f;
	public GameObject Panel_Window;
	public GameObject Image_IconList_ForGold;
	public GameObject Image_IconList_ForExp;
	public SimpleSprite Image_Title;
	public SimpleSprite Image_Stamp_Clear;
	public SimpleSprite Image_Stamp_HighScore;
	public StageStarIndicator Indicator_Star;
	public SpriteText Text_GoldScale;
	public SpriteText Text_ExpScale;
	public SpriteText Text_Gold;
	public SpriteText Text_Exp;
	public GUITextDelegator GUIText_Desc;
	public BaseUIButton Button_Share;

	/// <summary>
	/// Both flags gate the friendly-point request in onCloseEveryplay, which sends it only when an
	/// upload has started and no payment has been recorded; bringInStart clears both on each
	/// showing.
	/// </summary>
	private bool m_isCompleteUpload = false;
	private bool m_isPaidFP = false;
	private bool m_isRight = false;
	private bool m_isClear = false;
	/// <summary>
	/// Item ID mapped to rune grade, with one icon per entry; the grade is read only for rune
	/// items. Both dictionaries must be set through SetItemIDList before the panel finishes
	/// bringing in, because representationFinish enumerates them without a null check.
	/// </summary>
	private Dictionary<int, RuneGrade> m_itemIDListForGold = null;
	private Dictionary<int, RuneGrade> m_itemIDListForExp = null;

	public void SetItemIDList(Dictionary<int, RuneGrade> _idListForGold, Dictionary<int, RuneGrade> _idListForExp)
	{
		m_itemIDListForGold = _idListForGold;
		m_itemIDListForExp = _idListForExp;
	}

	/// <summary>
	/// Of its work, only m_isClear and the title sprite frame take effect; m_isClear later drives
	/// the stamp animation and the full star count in bringInEnded.
	/// </summary>
	public void SetEndType(EndType _endType, bool _isHighScore)
	{
		string desc = "Failed !!!";

		switch(_endType) {
		case EndType.Success:
			desc = "Success !!!";
			break;
		case EndType.TimeUp:
			desc += " Time's Up...";
			break;
		case EndType.Fall:
			desc += " Fall Down...";
			break;
		case EndType.Die:
			desc += " Die...";
			break;
		}

		m_isClear = (_endType == EndType.Success ? true : false);

		Vector2 pixel = Image_Title.pixelDimensions;
		Vector2 lowerPixel = Image_Title.lowerLeftPixel;

		// On a failed stage run, the lower-left texel row moves to twice the frame height minus
		// one (height 64 gives y = 127), so a different region of the texture shows. In every
		// other case the value just read is written back unchanged.
		if(GameDataManager.Instance.Mode == GameMode.Stage && _endType != EndType.Success)
			lowerPixel.y = pixel.y * 2 - 1;

		Image_Title.SetLowerLeftPixel(lowerPixel);
	}

	public void SetDirection(bool _isRight)
	{
		m_isRight = _isRight;
	}

	/// <summary>
	/// Resets the side to left and clears the success flag, so SetDirection and SetEndType must run
	/// after this to take effect.
	/// </summary>
	protected override void initialize()
	{
		base.initialize();
		disableUIs();
		m_isRight = false;
		m_isClear = false;
	}

	protected override void bringInStart()
	{
		m_isCompleteUpload = false;
		m_isPaidFP = false;

		Vector3 pos = Panel_Window.transform.localPosition;
		float posX = Screen.width / 2;

		// The window goes to x = 170 when on the right or -170 when on the left.
		if(m_isRight)
			posX = PANEL_POS_X;
		else
			posX = -PANEL_POS_X;

		pos.x = posX;
		Panel_Window.transform.localPosition = pos;

		// The close button is centred at x = 0 and share is hidden for Chinese, or otherwise
		// whenever GetGettingItemCount is above zero; in any other case both keep their scene
		// positions.
		if(PreferenceManager.Instance.AppLanguage == Language.Chinese)
		{
			Vector3 btnClosePos = Button_Close.transform.localPosition;
			btnClosePos.x = 0f;
			Button_Close.transform.localPosition = btnClosePos;

			Button_Share.SetVisible(false);
		}
		else
		{
			if(GameManager.Instance.GetGettingItemCount() > 0)
			{
				Vector3 btnClosePos = Button_Close.transform.localPosition;
				btnClosePos.x = 0f;
				Button_Close.transform.localPosition = btnClosePos;
				
				Button_Share.SetVisible(false);
			}
		}

		GUIText_Desc.SetText(StringManager.Instance.GetData(49));
		// Everything is disabled before base.bringInStart, so nothing is visible or clickable
		// during the slide-in; the description set above reappears in bringInEnded.
		disableUIs();
		base.bringInStart();
	}

	protected override void bringInEnded ()
	{
		base.bringInEnded ();
		GUIText_Desc.SetVisible(true);
		Text_Gold.Text = string.Empty;
		Text_Exp.Text = string.Empty;
		Text_GoldScale.Text = string.Empty;
		Text_ExpScale.Text = string.Empty;

		// Paired with the removal in dismissStart so listeners do not pile up across showings.
		Button_Share.AddEventListener("selected", onSelectedEveryplayButton);

		// Both buttons stay disabled until onCompleteGold calls enableUIs after the one-second
		// gold count.
		Button_Close.SetEnable(false);
		Button_Share.SetEnable (false);

		int currWave = GameManager.Instance.GetCurrentWave ();

		// The clear stamp starts faint (alpha 0.2) and enlarged (scale 1.7) on the side opposite
		// the window. A 0.75 s easeInCubic tween from 0 to 1 then drives onUpdateClear and
		// onCompleteClear.
		if(m_isClear)
		{
			Vector3 pos = Image_Stamp_Clear.transform.localPosition;
			pos.x = CLEAR_STAMP_POS_X;
			
			if(m_isRight)
				pos.x *= -1;

			Image_Stamp_Clear.transform.localPosition = pos;
			Image_Stamp_Clear.gameObject.SetActive(true);
			Image_Stamp_Clear.SetColor(new Color(1, 1, 1, 0.2f));
			Image_Stamp_Clear.transform.localScale = new Vector3(1.7f, 1.7f, 1);

			Hashtable hash = new Hashtable();
			hash.Add("from", 0);
			hash.Add("to", 1);
			hash.Add("time", 0.75f);
			hash.Add("easetype", iTween.EaseType.easeInCubic);
			hash.Add("onupdatetarget", gameObject);
			hash.Add("onupdate", "onUpdateClear");
			hash.Add("oncompletetarget", gameObject);
			hash.Add("oncomplete", "onCompleteClear");
			iTween.ValueTo(Image_Stamp_Clear.gameObject, hash);

			// On a clear the indicator gets the full stage count instead of the wave reached, so
			// all stars show.
			currWave = GameDataManager.Instance.StageIDList.Length;
		}
			
		Indicator_Star.SetStarCount(currWave, GameDataManager.Instance.StageIDList.Length, true);

		representationFinish();
	}

	protected override void dismissStart()
	{
		Button_Share.RemoveEventListener("selected", onSelectedEveryplayButton);

		disableUIs();
		base.dismissStart();
	}

	/// <summary>
	/// Stops the running tweens before hiding, so no tween keeps firing update or complete
	/// callbacks into a hidden panel.
	/// </summary>
	private void disableUIs()
	{
		iTween.Stop(Text_Gold.gameObject);
		iTween.Stop(Text_Exp.gameObject);

		iTween.Stop(Image_Stamp_Clear.gameObject);

		Image_Stamp_Clear.gameObject.SetActive(false);
		Image_Stamp_HighScore.gameObject.SetActive(false);
		Indicator_Star.SetVisible(false);
		Button_Close.SetEnable(false);
		Button_Share.SetEnable(false);
		GUIText_Desc.SetVisible(false);
	}

	/// <summary>
	/// Reached when the gold count ends and again after the friendly-point exchange; the clear
	/// stamp is re-shown only on a clear.
	/// </summary>
	private void enableUIs()
	{
		Button_Close.SetEnable(true);

		if(PreferenceManager.Instance.AppLanguage == Language.Chinese)
			Button_Share.SetVisible(false);
		else
		{
			bool btnEnable = false;

			if(btnEnable)
			{
				if(GameDataManager.Instance.ZoneNumber == 1)
					btnEnable = false;
			}

			Button_Share.SetEnable(btnEnable);
		}

		Indicator_Star.SetVisible(true);
		GUIText_Desc.SetVisible(true);

		if(m_isClear)
			Image_Stamp_Clear.gameObject.SetActive(true);
	}

	/// <summary>
	/// Loads the prefab for the item's category and fills it: runes get their grade and size 20,
	/// other items their ID and size 25. Icons line up at x = 31.25 * _index, so index 2 sits at
	/// 62.5.
	/// </summary>
	private void appliedIconByList(int _itemID, int _index, Transform _parent, RuneGrade _grade)
	{
		string path = string.Empty;
		ItemCategory category = ItemUtility.GetItemCategoryByItemID(_itemID);
		
		switch(category) {
		case ItemCategory.Item:
			path = "Prefabs/Prefab_Icon_Item";
			break;
		case ItemCategory.Cloth:
			path = "Prefabs/Prefab_Icon_Cloth";
			break;
		case ItemCategory.Rune:
			path = "Prefabs/Prefab_Icon_Rune";
			break;
		}
		
		// The prefab root must carry a BaseItemImage, and the rune prefab must carry a RuneImage,
		// or the calls below hit a null reference.
		BaseItemImage image = (Instantiate(Resources.Load(path)) as GameObject).GetComponent<BaseItemImage>();
		
		if(category == ItemCategory.Rune) {
			(image as RuneImage).SetRuneInfo(_itemID, _grade);
			image.SetSize(20f, 20f);
		}
		else {
			image.SetItemID(_itemID);
			image.SetSize(ITEM_SIZE, ITEM_SIZE);
		}
		
		image.transform.parent = _parent;
		image.transform.localPosition = new Vector3(31.25f * _index, 0, -0.5f);
	}

	/// <summary>
	/// Indices restart at 0 for each list, so both rows begin at x = 0; icon order follows the
	/// dictionary's enumeration order.
	/// </summary>
	private void representationFinish()
	{
		int index = 0;
		
		foreach(KeyValuePair<int, RuneGrade> itemInfo in m_itemIDListForGold) {
			appliedIconByList(itemInfo.Key, index, Image_IconList_ForGold.transform, itemInfo.Value);
			index++;
		}
		
		index = 0;
		
		foreach(KeyValuePair<int, RuneGrade> itemInfo in m_itemIDListForExp) {
			appliedIconByList(itemInfo.Key, index, Image_IconList_ForExp.transform, itemInfo.Value);
			index++;
		}

		DispatchEvent(new TutorialEvent("finish scene", null));
		
		Indicator_Star.SetVisible(true);
		SoundManager.Instance.PlayEffect("30117");

		representationGoldAndExp();
	}
	
	private void representationGoldAndExp()
	{
		float time1 = 1f;
		float time2 = 1f;
		
		int coin = GameManager.Instance.GetTotalCoinCount();

		Hashtable hash = new Hashtable();
		hash.Add("from", 0);
		hash.Add("to", coin);
		hash.Add("time", time1);
		hash.Add("onupdatetarget", gameObject);
		hash.Add("onupdate", "onUpdateGold");
		hash.Add("oncompletetarget", gameObject);
		hash.Add("oncomplete", "onCompleteGold");
		SoundManager.Instance.PlayEffect("30118");
		iTween.ValueTo(Text_Gold.gameObject, hash);
		
		int exp = GameManager.Instance.GetExperience();

		// The displayed experience depends on zone progress. The last cleared zone counts one
		// higher when its stage 3 reaches the star target (2 in zone 1, 5 elsewhere). Example:
		// last cleared zone 3 at 5 stars gives 4. Playing zone 2 (4 - 1 > 2) shows 0, zone 3 (4 >
		// 3) shows half (45 becomes 22), and zone 4 or later shows the full amount.
		int lastZoneNumber = UserDataManager.Instance.GetClearLastZoneNumber();
		int starCount = (lastZoneNumber == 1)? 2 : 5;

		if(UserDataManager.Instance.GetClearStageInfo(lastZoneNumber, 3).StarCount == starCount)
			lastZoneNumber++;

		if(lastZoneNumber - 1 > GameDataManager.Instance.ZoneNumber)
		{
			exp = 0;
		}
		else if(lastZoneNumber > GameDataManager.Instance.ZoneNumber)
		{
			exp = Mathf.FloorToInt(exp * 0.5f);
		}

		Hashtable hash2 = new Hashtable();
		hash2.Add("from", 0);
		hash2.Add("to", exp);
		hash2.Add("time", time2);
		hash2.Add("onupdatetarget", gameObject);
		hash2.Add("onupdate", "onUpdateExp");
		hash2.Add("oncompletetarget", gameObject);
		hash2.Add("oncomplete", "onCompleteExp");
		iTween.ValueTo(Text_Exp.gameObject, hash2);
	}

	/// <summary>
	/// Format shared with gold: 0 or less shows "0", 1 to 99 show plainly, and larger values use
	/// the culture's group separator (12345 gives "12,345"). The "0,0" pattern alone would pad 5 to
	/// "05".
	/// </summary>
	private void onUpdateExp(float _value)
	{
		int exp = Mathf.FloorToInt(_value);
		Text_Exp.Text = (exp <= 0 ? "0" : (exp <= 99 ? exp.ToString() : string.Format("{0:0,0}", exp)));
	}
	
	/// <summary>
	/// Repeats the zone adjustment from representationGoldAndExp to write the exact final value;
	/// the two copies must stay in step or the number jumps when the count ends.
	/// </summary>
	private void onCompleteExp()
	{
		int exp = GameManager.Instance.GetExperience();

		int lastZoneNumber = UserDataManager.Instance.GetClearLastZoneNumber();
		int starCount = (lastZoneNumber == 1)? 2 : 5;
		
		if(UserDataManager.Instance.GetClearStageInfo(lastZoneNumber, 3).StarCount == starCount)
			lastZoneNumber++;
		
		if(lastZoneNumber - 1 > GameDataManager.Instance.ZoneNumber)
		{
			exp = 0;
		}
		else if(lastZoneNumber > GameDataManager.Instance.ZoneNumber)
		{
			exp = Mathf.FloorToInt(exp * 0.5f);
		}

		Text_Exp.Text = (exp <= 0 ? "0" : (exp <= 99 ? exp.ToString() : string.Format("{0:0,0}", exp)));
	}
	
	/// <summary>
	/// Maps tween progress 0 to 1 onto alpha 0.2 to 1 and scale 1.7 to 1; at 0.5 that gives alpha
	/// 0.6 and scale 1.35.
	/// </summary>
	private void onUpdateClear(float _value)
	{	
		Color color = Image_Stamp_Clear.Color;
		color.a = 0.2f + 0.8f * _value;
		Image_Stamp_Clear.SetColor(color);
		
		Vector3 scale = Image_Stamp_Clear.transform.localScale;
		scale.x = 1.7f - 0.7f * _value;
		scale.y = 1.7f - 0.7f * _value;
		Image_Stamp_Clear.transform.localScale = scale;
	}
	
	/// <summary>
	/// Snaps to alpha 1 and scale 1, then shakes Camera.allCameras[2] by 10 units on x for 0.75 s,
	/// which needs at least three enabled cameras.
	/// </summary>
	private void onCompleteClear()
	{
		Color color = Image_Stamp_Clear.Color;
		color.a = 1f;
		Image_Stamp_Clear.SetColor(color);
		
		Vector3 scale = Image_Stamp_Clear.transform.localScale;
		scale.x = 1f;
		scale.y = 1f;
		Image_Stamp_Clear.transform.localScale = scale;

		iTween.ShakePosition(Camera.allCameras[2].gameObject, new Vector3(10, 0, 0), 0.75f);
	}

	/// <summary>
	/// Same curve as onUpdateClear, applied to the high-score stamp.
	/// </summary>
	private void onUpdateHighScore(float _value)
	{	
		Color color = Image_Stamp_HighScore.Color;
		color.a = 0.2f + 0.8f * _value;
		Image_Stamp_HighScore.SetColor(color);
		
		Vector3 scale = Image_Stamp_HighScore.transform.localScale;
		scale.x = 1.7f - 0.7f * _value;
		scale.y = 1.7f - 0.7f * _value;
		Image_Stamp_HighScore.transform.localScale = scale;
	}
	
	private void onCompleteHighScore()
	{
		Color color = Image_Stamp_HighScore.Color;
		color.a = 1f;
		Image_Stamp_HighScore.SetColor(color);
		
		Vector3 scale = Image_Stamp_HighScore.transform.localScale;
		scale.x = 1f;
		scale.y = 1f;
		Image_Stamp_HighScore.transform.localScale = scale;
		
		iTween.ShakePosition(Camera.allCameras[2].gameObject, new Vector3(10, 0, 0), 0.75f);
	}
	
	private void onUpdateGold(float _value)
	{
		int gold = Mathf.FloorToInt(_value);
		Text_Gold.Text = (gold <= 0 ? "0" : (gold <= 99 ? gold.ToString() : string.Format("{0:0,0}", gold)));
	}
	
	/// <summary>
	/// Writes the exact coin total, since the last tween update may floor below it, then unlocks
	/// the controls.
	/// </summary>
	private void onCompleteGold()
	{
		int gold = GameManager.Instance.GetTotalCoinCount();
		Text_Gold.Text = (gold <= 0 ? "0" : (gold <= 99 ? gold.ToString() : string.Format("{0:0,0}", gold)));
		
		enableUIs ();
	}

	private void onSelectedEveryplayButton(BaseEvent _event)
	{
	}
	
	private void onStartUpload(int _videoID)
	{
		if(!m_isCompleteUpload)
			m_isCompleteUpload = true;
	}
	
	/// <summary>
	/// m_isPaidFP is set when the reply arrives, so later closes do not resend the request.
	/// Offline, a discard popup opens and the controls stay disabled.
	/// </summary>
	private void onCloseEveryplay()
	{
		if(m_isCompleteUpload && !m_isPaidFP)
		{
			if(Application.internetReachability != NetworkReachability.NotReachable)
			{
				WebManager.Instance.AddEventListener("network error", onErrorNetwork);
				WebManager.Instance.AddEventListener("complete", onCompleteTransferPaidFP);
				WebManager.Instance.SendToWeb(WebPacketFactory.CreateSetFriendlyPoint(UserDataManager.Instance.GetAccountSeq(), UserDataManager.Instance.GetCertificationKey(), 1), false, false);
			}
			else
			{
				GameGUIManager.Instance.PopupPanelManager.OpenDiscardNetwork();
			}
		}
		else
		{
			enableUIs();
			Button_Share.SetEnable(false);
		}
	}

	/// <summary>
	/// Clears the WebManager listeners and opens the discard popup; the controls are not re-enabled
	/// here.
	/// </summary>
	private void onErrorNetwork(BaseEvent _event)
	{
		WebManager.Instance.RemoveEventListener("network error", onErrorNetwork);
		WebManager.Instance.RemoveAllEventListener();
		
		GameGUIManager.Instance.PopupPanelManager.OpenDiscardNetwork();
	}
	
	/// <summary>
	/// m_isPaidFP is set and the controls return even when the server reports an error; the
	/// tracking event is sent only when there is no result table or the code is 0.
	/// </summary>
	private void onCompleteTransferPaidFP(BaseEvent _event)
	{
		WebManager.Instance.RemoveEventListener("network error", onErrorNetwork);
		WebManager.Instance.RemoveEventListener("complete", onCompleteTransferPaidFP);
		
		int errCode = WebResultFactory.GetErrorCode(WebManager.Instance.GetHashtableResultData(), "tSetFriendlyPoint");
		m_isPaidFP = true;
		
		enableUIs();
		Button_Share.SetEnable(false);
		
		if(WebManager.Instance.GetHashtableResultData() != null && errCode != 0)
			return;
		
		TapjoyDelegator.TrackEvent("화폐", "우정포인트", "에브리플레이", GameDataManager.Instance.ZoneNumber.ToString() + "-" + GameDataManager.Instance.StageNumber.ToString(), "우정 포인트 획득 수량", 10);
	}
	
	private void onCompleteTransferAchienement(bool _isSuccess)
	{
		Debug.Log("***** Achievement Transfer " + _isSuccess);
	}
}
