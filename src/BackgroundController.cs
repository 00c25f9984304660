/*
 * Chooses which game backgrounds and animated background objects are shown for a zone and stage,
 * and switches a fever overlay on and off. SetBackground activates the first background, and
 * ChangeBackground fades the current one out and brings in the next. Both then update the animated
 * objects so they match the new zone and stage. The GameManager fever events swap this object's
 * listeners, so the overlay turns on and off in turn. A separate chain loads each background's
 * images from PNG files one after another, and dispatches "initialize" once every entry is done.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;
using System.Collections.Generic;

public class BackgroundController : DispatcherObject {

	/////////////////////////////////////////////
	// constant variables
	/////////////////////////////////////////////
	
	private const int BACKGROUND_COUNT_PER_ZONE = 5;
	
	/// <summary>
	/// Filename prefix: loading appends "zone-stage" plus ".png" or "_Back.png", for example
	/// Image_Game_2-3_Back.png.
	/// </summary>
	private const string BACKGROUND_IMAGE_NAME = "Image_Game_";

	/////////////////////////////////////////////
	// public variables
	/////////////////////////////////////////////

	public BackgroundActiveObject[] BackgroundActiveObjectList;
	/// <summary>
	/// Stored in blocks of five per zone, so entry (zone − 1) × 5 + (stage − 1) holds a given
	/// background; zone 2 stage 3 is index 7.
	/// </summary>
	public GameBackground[] BackgroundList;

	public SimpleSprite Image_FeverBackground;
	public SimpleSprite Image_Gradation;

	/////////////////////////////////////////////
	// private variables
	/////////////////////////////////////////////

	private int m_selectedZone;
	/// <summary>
	/// Stage within the selected zone, from 1 to 5 once a background has been set.
	/// </summary>
	private int m_selectedIndex;

	/// <summary>
	/// Next BackgroundList entry to load; it starts at 0 and each finished load advances it by one.
	/// </summary>
	private int m_loadedIndex;

	/////////////////////////////////////////////
	// unity event methods
	/////////////////////////////////////////////

	public override void Awake() {

		base.Awake();
	}

	void Start() {

		
	}

	void Update() {
	
		
	}

	/////////////////////////////////////////////
	// public methods
	/////////////////////////////////////////////

	public void Initialize() {

		// Hides every object and background, so nothing shows until SetBackground picks one.
		foreach (BackgroundActiveObject _activeObj in BackgroundActiveObjectList) {
			_activeObj.SetVisible(false);
		}

		foreach (GameBackground _background in BackgroundList) {
			_background.gameObject.SetActive(false);
		}

		Image_FeverBackground.gameObject.SetActive(false);
		
		// With zone and stage at 0, the index formula goes below zero, so SetBackground has to run
		// before ChangeBackground.
		m_selectedIndex = 0;
		m_selectedZone = 0;

		// Only the start listener is added here; the fever handlers then swap between start and
		// finish.
		GameManager.Instance.AddEventListener("fever start", onStartFeverMode);

		DispatchEvent(new BaseEvent("initialize", this.gameObject));
	}

	public void SetBackground(string _frontFileName, string _backFileName) {
		int zoneNumber = 1;
		int stageNumber = 1;

		// For "Image_Game_2-3", the last underscore part is "2-3", which splits into zone 2 and
		// stage 3.
		string[] frontTemp = _frontFileName.Split('_');
		string[] tempFileName = frontTemp[frontTemp.Length - 1].Split('-');

		// If the zone part isn't numeric, both numbers stay 1; a name with no dash, such as
		// "Image_Game_4", reads the same part twice and gives zone 4 stage 4.
		if (StringUtility.IsNumeric(tempFileName[0])) {
			zoneNumber = int.Parse(tempFileName[0]);
			if (StringUtility.IsNumeric(tempFileName[tempFileName.Length - 1])) {
				stageNumber = int.Parse(tempFileName[tempFileName.Length - 1]);
			}
		}

		SetBackground(zoneNumber, stageNumber);
	}

	public void SetBackground(int _zoneNumber, int _stageNumber) {

		m_selectedIndex = _stageNumber;
		m_selectedZone = _zoneNumber;

		
		
		// A zone whose first entry lies past the end of the list falls back to zone 2 in Infinite
		// mode and to zone 1 otherwise.
		if( (m_selectedZone - 1) * BACKGROUND_COUNT_PER_ZONE >= BackgroundList.Length) {
			if(GameDataManager.Instance.Mode == SelveLin.GameMode.Infinite) {
				m_selectedZone = 2;
			}
			else {
				m_selectedZone = 1;
			}
		}
		
		// Zone 1 stage 3 is never chosen here; stage 4 is shown instead.
		if (m_selectedZone == 1 && m_selectedIndex == 3) {
			m_selectedIndex = 4;
		}

		// Runs after the zone and stage corrections, so the objects match the background that is
		// actually shown.
		appliedActiveObject();

		// Zone 2 stage 4 gives 5 + 3 = 8.
		int dataIndex = ((m_selectedZone - 1) * BACKGROUND_COUNT_PER_ZONE) + (m_selectedIndex - 1);

		BackgroundList[dataIndex].gameObject.SetActive(true);
		Vector3 position = BackgroundList[dataIndex].transform.localPosition;
		position.z = 0f;
		BackgroundList[dataIndex].transform.localPosition = position;
	}

	public int GetSelectedBGForInfinity()
	{
		// Packs zone and stage into one number; zone 2 stage 4 gives 204.
		int num = m_selectedZone *100 + m_selectedIndex;
		return num;
	}

	public void ChangeBackground() {

		int beforeDataIndex = ((m_selectedZone - 1) * BACKGROUND_COUNT_PER_ZONE) + (m_selectedIndex - 1);
		GameBackground beforeBackground = BackgroundList[beforeDataIndex];

		Vector3 position = beforeBackground.transform.localPosition;
		// The outgoing background goes to z −1 while the incoming one is set to z 0, so the two
		// sit at different depths during the fade.
		position.z = -1f;
		beforeBackground.transform.localPosition = position;

		// 스테이지 넘기기
		m_selectedIndex++;
		// After stage 5 the stage wraps to 1; only Infinite mode also moves on to the next zone.
		if (m_selectedIndex > BACKGROUND_COUNT_PER_ZONE) {
			m_selectedIndex = 1;
			if(GameDataManager.Instance.Mode == SelveLin.GameMode.Infinite) {
				m_selectedZone++;
				// Past the last zone the cycle restarts at zone 2, so zone 1 appears only before
				// the first wrap.
				if( (m_selectedZone - 1) * BACKGROUND_COUNT_PER_ZONE >= BackgroundList.Length) {
					m_selectedZone = 2;
				}
			}
		}

		appliedActiveObject();

		int afterDataIndex = ((m_selectedZone - 1) * BACKGROUND_COUNT_PER_ZONE) + (m_selectedIndex - 1);
		GameBackground afterBackground = BackgroundList[afterDataIndex];

		position = afterBackground.transform.localPosition;
		position.z = 0f;
		afterBackground.transform.localPosition = position;

		beforeBackground.FadeOut();
		afterBackground.gameObject.SetActive(true);
	}
	
	//////////////////////////////////////////
	// private methods
	//////////////////////////////////////////
	
	private void loadingImageFromNativeFolder() {
		
		// Each pass loads one entry and waits for "loading" before moving on; once every entry is
		// done, "initialize" is sent.
		if (m_loadedIndex < BackgroundList.Length) {
			// Index 7 gives zone 7 / 5 = 1, plus 1 = 2, and stage 7 % 5 + 1 = 3.
			int zone = Mathf.FloorToInt(m_loadedIndex / (float)BACKGROUND_COUNT_PER_ZONE) + 1;
			int stage = Mathf.FloorToInt(m_loadedIndex % BACKGROUND_COUNT_PER_ZONE) + 1;
			
			// The handler removes itself on each event and the listener is added again for each
			// entry, so loads never overlap.
			AddEventListener("loading", onLoadedBackgroundImage);
			
			StartCoroutine(loadBackgroundImage(zone, stage, BackgroundList[m_loadedIndex]));
		} else {
			DispatchEvent(new BaseEvent("initialize", this.gameObject));
		}
	}
	
	private void appliedActiveObject() {
		
		foreach (var _item in BackgroundActiveObjectList) {
			bool check = true;
			
			// An item is shown when its zone matches and its stage is 0 (every stage of that zone)
			// or the current stage.
			if (_item.ZoneNumber == m_selectedZone) {
				if (_item.StageNumber == 0 || _item.StageNumber == m_selectedIndex) {
					// Active runs only when an item becomes visible, so an item that stays visible
					// keeps its running animation.
					if (_item.IsVisible() == false) {
						_item.SetVisible(true);
						_item.Active();
					}
				} else {
					check = false;
				}
			} else {
				check = false;
			}
			
			// Items that don't match are stopped with Inactive before being hidden.
			if (check == false && _item.IsVisible()) {
				_item.Inactive();
				_item.SetVisible(false);
			}
		}
		
	}
	
	private IEnumerator loadBackgroundImage(int _zone, int _stage, GameBackground _backgroundObj) {
		string zoneAndStageName = _zone.ToString() + "-" + _stage.ToString();

		//FROM LOCAL
		string imagePath = Application.dataPath + "/Resources/Backgrounds/GameImages/";

		// If the folder or a file is missing, that image stays as it is, but "loading" is still
		// dispatched so the chain carries on.
		if (Directory.Exists(imagePath)) {
			string frontImageFullPath = imagePath + BACKGROUND_IMAGE_NAME + zoneAndStageName + ".png";
			if( File.Exists(frontImageFullPath)) {
				// Backslashes become forward slashes so the path forms a valid file URL on
				// Windows.
				string url = "file:///" + frontImageFullPath.Replace("\\", "/");
				WWW www = new WWW(url);
				yield return www;
				Texture2D frontImage = www.texture;
				// The sprite is sized to the loaded texture, and its lower-left pixel is set at
				// (0, height).
				_backgroundObj.Image_Front.SetPixelDimensions(frontImage.width, frontImage.height);
				_backgroundObj.Image_Front.SetLowerLeftPixel(new Vector2(0, frontImage.height));
				_backgroundObj.Image_Front.SetTexture(frontImage);
			}

			string backImageFullPath = imagePath + BACKGROUND_IMAGE_NAME + zoneAndStageName + "_Back.png";
			if( File.Exists(backImageFullPath)) {
				string url = "file:///" + backImageFullPath.Replace("\\", "/");
				WWW www = new WWW(url);
				yield return www;
				Texture2D backImage = www.texture;
				_backgroundObj.Image_Back.SetPixelDimensions(backImage.width, backImage.height);
				_backgroundObj.Image_Back.SetLowerLeftPixel(new Vector2(0, backImage.height));
				_backgroundObj.Image_Back.SetTexture(backImage);
			}
		}

		DispatchEvent(new BaseEvent("loading", this.gameObject));

	}
	
	//////////////////////////////////////////
	// event receiver methods
	//////////////////////////////////////////

	private void onLoadedBackgroundImage(BaseEvent _event) {
		RemoveEventListener("loading", onLoadedBackgroundImage);
		
		m_loadedIndex++;
		loadingImageFromNativeFolder();
	}

	private void onStartFeverMode(BaseEvent _event) {
		GameManager.Instance.RemoveEventListener("fever start", onStartFeverMode);
		// Turning on the overlay and then waiting for "fever finish" means only one fever listener
		// is registered at a time.
		Image_FeverBackground.gameObject.SetActive(true);

		GameManager.Instance.AddEventListener("fever finish", onFinishFeverMode);
	}
	
	private void onFinishFeverMode(BaseEvent _event) {
		GameManager.Instance.RemoveEventListener("fever finish", onFinishFeverMode);
		// Hides the overlay and listens for the next fever start again.
		Image_FeverBackground.gameObject.SetActive(false);

		GameManager.Instance.AddEventListener("fever start", onStartFeverMode);
	}
}
