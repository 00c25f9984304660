/*
 * Drives one tile's type, material and attached effect object. SetTileType with no effect applies
 * the type at once through updateTileType, which clears old effects and loads a material. With a
 * fade effect it instead runs an iTween scale tween, applies the type when the tween ends and then
 * dispatches "complete". A request made while a tween runs is stored in m_nextType and
 * m_nextEffect, then replayed by onCompleteEffect, which listens to this tile's own "complete", so
 * only the latest pending request is kept. While a tween runs, the pause and resume handlers swap
 * their GameManager listeners.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using SelveLin;

public class Tile : DispatcherObject 
{
	//--------------------------------------------
	// 변수 선언
	//--------------------------------------------
	// 타일과 플레이어 캐릭터가 충돌했는지 유무
	bool m_isCollision;

	// 타일의 타입
	TileType m_type;

	// Renderer 컴포넌트
	Renderer m_renderer;

	// 현재 타일의 연출 유무
	bool m_isEffecting;

	// 현재 타일의 연출에서 사용되는 타일 타입
	TileType m_currType;

	// 다음 타입으로 변환되는 타일 타입
	TileType m_nextType;

	// 다음 타일의 연출 타입
	TileEffectType m_nextEffect;

	// 타일 오브젝트
	GameObject m_tileObj;


	//--------------------------------------------
	// 메소드 선언
	//--------------------------------------------
	public override void Awake()
	{
		base.Awake ();

		initializeTile ();
	}
	
	/// <summary>
	/// Runs on every enable, so a reactivated tile rebuilds its material and effect object from
	/// m_type. The renderer is cached on first use.
	/// </summary>
	void OnEnable()
	{
		if(m_renderer == null)
		{
			m_renderer = gameObject.renderer;
		}

		updateTileType ();
	}

	public TileType GetTileType()
	{
		return m_type;
	}

	/// <summary>
	/// Unlike SetTileType, this queues even a no-effect request made mid-tween instead of applying
	/// it at once. The HasEventListener check keeps onCompleteEffect registered only once, so the
	/// queued change replays once, and a later call before completion overwrites the earlier
	/// request.
	/// </summary>
	public void SetNextTileType(TileType _type, TileEffectType _effectType = TileEffectType.None)
	{
		if(m_isEffecting)
		{
			m_nextEffect = _effectType;
			m_nextType = _type;

			if(HasEventListener("complete", onCompleteEffect) == false)
			{
				AddEventListener("complete", onCompleteEffect);
			}
		}
		else
		{
			SetTileType (_type, false, _effectType);
		}
	}

	// 타일 타입 설정
	public void SetTileType(TileType _type, bool _isClear = false, TileEffectType _effectType = TileEffectType.None)
	{
		if(_effectType == TileEffectType.None)
		{
			// Outside zone 1 stage 1, a RandomBox becomes Normal when GetCurrentWave() + 1 <=
			// GetGettingItemCount(). For example, wave 2 with count 3 gives 3 <= 3, so the tile
			// shows as Normal; with count 4 it stays a RandomBox.
			if(_type == TileType.RandomBox)
			{
				// 1-1 스테이지가 아닌데
				if(GameDataManager.Instance.ZoneNumber != 1 || GameDataManager.Instance.StageNumber != 1)
				{
					// 뽑아야 하는 목표 아이템이 아니라면 기본 타일로 출력한다.
					if(GameManager.Instance.GetCurrentWave() + 1 <= GameManager.Instance.GetGettingItemCount())
					{
						_type = TileType.Normal;

					}
				}
			}

			// 결승선 타일이 아닌경우에만
			if(m_type != TileType.Finish)
			{
				// Once m_type is Finish, no call through this path changes it again. Clearing a
				// Normal tile reruns updateTileType, which rolls a fresh random Normal material.
				if(m_type != _type || (_isClear && m_type == TileType.Normal)) // 타일 종류가 다르거나 기본 타일을 초기화할 경우, 타일을 갱신한다.
				{
					m_type = _type;
					updateTileType();
				}
				else // 같은 타일이라면, 연출 오브젝트를 비활성화 시킨다.
				{
					if(m_tileObj != null)
					{
						m_tileObj.SetActive(false);
					}
				}
			}
			else
			{
				if(m_tileObj != null)
				{
					m_tileObj.SetActive(false);
				}
			}

			// A no-effect call also clears the tween flag, so the Hole branch below has to set it
			// again after its nested call.
			m_isEffecting = false;
		}
		else
		{
			if(m_isEffecting)
			{
				m_nextEffect = _effectType;
				m_nextType = _type;
				
				if(HasEventListener("complete", onCompleteEffect) == false)
				{
					AddEventListener("complete", onCompleteEffect);
				}
			}
			else
			{
				m_isEffecting = true;

				// onCompleteEffectTween applies m_currType. m_type keeps the old value until then,
				// so GetTileType reports the old type during the tween.
				m_currType = _type;
				
				// 게임 일시 정지 이벤트
				GameManager.Instance.AddEventListener("game pause", onPauseGame);

				// Fade-In 될 때는 타일의 타입을 보이지 않는 타입으로 대체한다.
				if(m_type == TileType.Hole)
				{
					// When the tile is currently a Hole, the target type is applied at once
					// through the no-effect path. That path clears m_isEffecting, so the flag is
					// set again for the tween.
					SetTileType(m_currType, _isClear, TileEffectType.None);
					m_isEffecting = true;
				}
				
				Hashtable tweenHashtable = new Hashtable();
				
				float fromValue = 0.0f;
				float toValue = 1.0f;
				float duration = 0.3f;
				iTween.EaseType easeType = iTween.EaseType.easeOutSine;
				
				if(_effectType == TileEffectType.FadeOut)
				{
					fromValue = 1.0f;
					toValue = 0.0f;
					easeType = iTween.EaseType.easeInQuart;
				}
				
				// Scale starts at the from value, so a fade-in does not show one frame at full
				// size. Only x and y change; z is left alone, and Wall reads z as the tile size.
				Vector3 scaleValue = gameObject.transform.localScale;
				
				scaleValue.x = scaleValue.y = fromValue;
				
				gameObject.transform.localScale = scaleValue;
				
				tweenHashtable.Add("from", fromValue);
				tweenHashtable.Add("to", toValue);
				tweenHashtable.Add("time", duration);
				tweenHashtable.Add("easetype", easeType);
				// iTween finds these callbacks by method name, so renaming onUpdateEffectTween or
				// onCompleteEffectTween breaks the effect without a compile error.
				tweenHashtable.Add("onupdate", "onUpdateEffectTween");
				tweenHashtable.Add("oncomplete", "onCompleteEffectTween");
				
				iTween.ValueTo(gameObject, tweenHashtable);
			}
		}
	}

	/// <summary>
	/// Pause and resume hand off to each other: each removes its own listener and registers the
	/// other. As a result, each pause or start event is handled once per state change.
	/// </summary>
	void onPauseGame(BaseEvent _event)
	{
		GameManager.Instance.RemoveEventListener("game pause", onPauseGame);
		
		iTween.Pause (gameObject);
		
		GameManager.Instance.AddEventListener ("game start", onResumeGame);
	}

	void onResumeGame(BaseEvent _event)
	{
		GameManager.Instance.RemoveEventListener ("game start", onResumeGame);
		
		iTween.Resume (gameObject);
		
		GameManager.Instance.AddEventListener("game pause", onPauseGame);
	}

	// Fade-Out/In 애니메이션 진행중에 호출되는 이벤트 함수
	void onUpdateEffectTween(float _value)
	{
		Vector3 scaleValue = gameObject.transform.localScale;
		
		scaleValue.x = scaleValue.y = _value;
		
		gameObject.transform.localScale = scaleValue;
	}

	// Fade-Out/In 애니메이션 종료시 호출되는 이벤트 함수
	void onCompleteEffectTween()
	{
		// Both listeners are removed because either one may be registered, depending on whether
		// the game was paused when the tween ended.
		GameManager.Instance.RemoveEventListener("game pause", onPauseGame);
		GameManager.Instance.RemoveEventListener("game start", onResumeGame);

		m_isEffecting = false;
		
		Vector3 scaleValue = gameObject.transform.localScale;
		
		// Scale returns to 1 whichever way the tween ran. For example, a FadeOut to Hole scales
		// 1→0 and then shows a full-size tile of the new type.
		scaleValue.x = scaleValue.y = 1.0f;
		
		gameObject.transform.localScale = scaleValue;
		
		// The type is applied before dispatching, so listeners, including onCompleteEffect with a
		// queued request, see the final type.
		SetTileType (m_currType, false, TileEffectType.None);

		DispatchEvent (new BaseEvent ("complete", gameObject));
	}

	void onCompleteEffect(BaseEvent _event)
	{
		RemoveEventListener("complete", onCompleteEffect);
		// The listener is removed before the queued call, which may itself start a new tween. A
		// request queued during that new tween registers the listener again.
		SetTileType(m_nextType, false, m_nextEffect);
		
		m_nextEffect = TileEffectType.None;
	}

	// 타일의 충돌 상태 설정
	public void CheckCollision()
	{
		// Marking a collision also hides the tile's effect object.
		m_isCollision = true;

		if(m_tileObj != null)
		{
			m_tileObj.SetActive(false);
		}
	}

	// 타일의 충돌 상태 초기화
	public void ResetCollision()
	{
		m_isCollision = false;
	}

	// 타일의 충돌 상태 호출
	public bool IsCollision()
	{
		return m_isCollision;
	}

	/// <summary>
	/// Shows the effect object for the current type, building it first if none exists. Types not
	/// named in these branches show nothing.
	/// </summary>
	public void EffectOn()
	{
		// Purple and Red make no object in appliedColorEffectObj, so m_tileObj can stay null here.
		if(m_type == TileType.SilverStar || m_type == TileType.GoldStar || m_type == TileType.RainbowStar || m_type == TileType.Purple || m_type == TileType.Red)
		{
			if(m_tileObj != null)
			{
				if(m_tileObj.activeInHierarchy == false)
				{
					m_tileObj.SetActive(true);
				}
			}
			else
			{
				appliedColorEffectObj();
				if(m_tileObj != null)
				{
					m_tileObj.SetActive(true);
				}
			}
		}
		else if(m_type == TileType.GoldCoin || m_type == TileType.SilverCoin || m_type == TileType.RainbowCoin)
		{
			if(m_tileObj != null)
			{
				if(m_tileObj.activeInHierarchy == false)
				{
					m_tileObj.SetActive(true);
				}
			}
			else
			{
				appliedAddCoinEffectObj();
				m_tileObj.SetActive(true);
			}
		}
		else if(m_type == TileType.EnemySkill_Stone)
		{
			if(m_tileObj != null)
			{
				if(m_tileObj.activeInHierarchy == false)
				{
					m_tileObj.SetActive(true);
				}
			}
			else
			{
				appliedStoneEffectObj();
				m_tileObj.SetActive(true);
			}
		}
		else if(m_type == TileType.EnemySkill_Gear)
		{
			if(m_tileObj != null)
			{
				if(m_tileObj.activeInHierarchy == false)
				{
					m_tileObj.SetActive(true);
				}
			}
			else
			{
				appliedGearEffectObj();
				m_tileObj.SetActive(true);
			}
		}
		else if(m_type == TileType.EnemySkill_Spear)
		{
			if(m_tileObj != null)
			{
				if(m_tileObj.activeInHierarchy == false)
				{
					m_tileObj.SetActive(true);
				}
			}
			else
			{
				appliedSpearsEffectObj();
				m_tileObj.SetActive(true);
			}
		}
		else if(m_type == TileType.EnemySkill_Cylinder)
		{
			if(m_tileObj != null)
			{
				if(m_tileObj.activeInHierarchy == false)
				{
					m_tileObj.SetActive(true);
				}
			}
			else
			{
				appliedCylinderEffectObj();
				m_tileObj.SetActive(true);
			}
		}
		else if(m_type == TileType.EnemySkill_Bomb)
		{
			if(m_tileObj != null)
			{
				if(m_tileObj.activeInHierarchy == false)
				{
					m_tileObj.SetActive(true);
				}
			}
			else
			{
				appliedBombEffectObj();
				m_tileObj.SetActive(true);
			}
		}
		else if(m_type == TileType.RandomBox)
		{
			if(m_tileObj != null)
			{
				if(m_tileObj.activeInHierarchy == false)
				{
					m_tileObj.SetActive(true);
				}
			}
			else
			{
				appliedRandomBoxEffectObj();
				m_tileObj.SetActive(true);
			}
		}
		else if(m_type == TileType.Rainbow)
		{
			if(m_tileObj != null)
			{
				if(m_tileObj.activeInHierarchy == false)
				{
					m_tileObj.SetActive(true);
				}
			}
			else
			{
				appliedFlowerEffectObj();
				m_tileObj.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Builds a hidden effect object if none exists, without showing it. Of the coin types only
	/// GoldCoin is built here; SilverCoin and RainbowCoin get theirs from EffectOn or
	/// updateTileType.
	/// </summary>
	public void UpdateTileEffect()
	{
		if(m_tileObj == null)
		{
			if(m_type == TileType.GoldStar || m_type == TileType.Red || m_type == TileType.RainbowStar || m_type == TileType.SilverStar || m_type == TileType.Purple)
			{
				appliedColorEffectObj();
			}
			else if(m_type == TileType.GoldCoin)
			{
				appliedAddCoinEffectObj();
			}
			else if(m_type == TileType.RandomBox)
			{
				appliedRandomBoxEffectObj();
			}
			else if(m_type == TileType.Rainbow)
			{
				appliedFlowerEffectObj();
			}
			else if(m_type == TileType.EnemySkill_Spear)
			{
				appliedSpearsEffectObj();
			}
			else if(m_type == TileType.EnemySkill_Gear)
			{
				appliedGearEffectObj();
			}
			else if(m_type == TileType.EnemySkill_Stone)
			{
				appliedStoneEffectObj();
			}
			else if(m_type == TileType.EnemySkill_Cylinder)
			{
				appliedCylinderEffectObj();
			}
			else if(m_type == TileType.EnemySkill_Bomb)
			{
				appliedBombEffectObj();
			}
		}
	}

	void initializeTile()
	{
		// 기본 타일이 기본 속성이다.
		m_type = TileType.Normal;
		
		// 현재 타일은 연출중이 아니다.
		m_isEffecting = false;
		
		// 다음 연출은 없다.
		m_nextEffect = TileEffectType.None;
		
		// 타일의 충돌 체크를 초기화한다.
		ResetCollision ();
	}
	
	void appliedTileEffectObjByResourcePath(string _path)
	{
		// Each call makes a new instance from Resources. If the asset is not a GameObject, the
		// cast gives null and nothing is attached.
		GameObject obj = Instantiate(Resources.Load(_path)) as GameObject;
		
		if(obj != null)
		{
			appliedTileEffectObj(obj);
			
			m_tileObj.SetActive(false);
		}
	}
	
	void appliedTileEffectObj(GameObject _obj)
	{
		m_tileObj = _obj;
		
		Vector3 scaleValue = m_tileObj.transform.localScale;

		scaleValue.Scale( transform.localScale.normalized * -1.0f);
		
		// The rotation comes from the tile's parent, so the tile must have one. After parenting,
		// the zero local position centers the object on the tile.
		m_tileObj.transform.rotation = transform.parent.transform.rotation;
		
		m_tileObj.transform.parent = gameObject.transform;
		m_tileObj.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
	}
	
	void appliedSpearsEffectObj()
	{
		// Each helper's type guard makes it do nothing when it is called for another type.
		if(m_type == TileType.EnemySkill_Spear)
		{
			appliedTileEffectObj (TileObjectManager.Instance.GetTrapSpearObj ());
			
			m_tileObj.SetActive(false);
		}
	}
	
	void appliedGearEffectObj()
	{
		if(m_type == TileType.EnemySkill_Gear)
		{
			appliedTileEffectObj (TileObjectManager.Instance.GetTrapGearObj ());
			
			m_tileObj.SetActive(false);
		}
	}
	
	void appliedStoneEffectObj()
	{
		if(m_type == TileType.EnemySkill_Stone)
		{
			appliedTileEffectObj (TileObjectManager.Instance.GetTrapStoneObj ());
			
			m_tileObj.SetActive(false);
		}
	}
	
	void appliedCylinderEffectObj()
	{
		if(m_type == TileType.EnemySkill_Cylinder)
		{
			appliedTileEffectObj (TileObjectManager.Instance.GetTrapCylinderObj ());
			
			m_tileObj.SetActive(false);
		}
	}
	
	void appliedBombEffectObj()
	{
		if(m_type == TileType.EnemySkill_Bomb)
		{
			appliedTileEffectObj (TileObjectManager.Instance.GetTrapBombObj ());
			
			m_tileObj.SetActive(false);
		}
	}

	void appliedColorEffectObj()
	{
		if(m_type == TileType.GoldStar || m_type == TileType.Red || m_type == TileType.RainbowStar || m_type == TileType.SilverStar || m_type == TileType.Purple)
		{
			GameObject resObj = null;
			
			// Red and Purple fall through to default, leave resObj null and attach nothing.
			switch(m_type)
			{
			case TileType.GoldStar:
				resObj = TileObjectManager.Instance.GetGoldStarObj();
				
				break;
			case TileType.SilverStar:
				resObj = TileObjectManager.Instance.GetSilverStarObj();
				
				break;
			case TileType.RainbowStar:
				resObj = TileObjectManager.Instance.GetRainbowStarObj();
				
				break;
				
			default:
				break;
			}
			
			if(resObj != null)
			{
				appliedTileEffectObj(resObj);
				
				m_tileObj.SetActive(false);
			}
		}
	}
	
	void appliedRandomBoxEffectObj()
	{
		if(m_type == TileType.RandomBox)
		{
			appliedTileEffectObj (TileObjectManager.Instance.GetRandomBoxObj ());
			
			m_tileObj.SetActive(false);
		}
	}
	
	void appliedFlowerEffectObj()
	{
		if(m_type == TileType.Rainbow)
		{
			appliedTileEffectObjByResourcePath("Prefabs/Prefab_RainbowFlower");
		}
	}
	
	void appliedAddCoinEffectObj()
	{
		switch(m_type)
		{
		case TileType.GoldCoin:
			appliedTileEffectObjByResourcePath("Prefabs/Prefab_GoldCoin");

			break;
		case TileType.SilverCoin:
			appliedTileEffectObjByResourcePath("Prefabs/Prefab_SilverCoin");
			
			break;
		case TileType.RainbowCoin:
			appliedTileEffectObjByResourcePath("Prefabs/Prefab_RainbowCoin");
			
			break;

		default:
			break;
		}
	}
	
	void destroyTileObj()
	{
		if(m_tileObj != null)
		{
			// The object is not destroyed here. It is reactivated, handed to its TileEffecter's
			// Reset and then forgotten by this tile, so it must carry a TileEffecter.
			m_tileObj.SetActive(true);
			
			m_tileObj.GetComponent<TileEffecter>().Reset();
			
			m_tileObj = null;
		}
	}

	void updateTileType()
	{
		// 타일의 타입이 변경되면, 현재 타일 이펙트 오브젝트를 삭제한다.
		if(m_tileObj != null)
		{
			destroyTileObj();
		}
		
		// 타일의 타입이 변경되면, 현재 타일이 갖고있던 이펙트를 모두 삭제한다.
		BaseEffect[] effects = gameObject.GetComponentsInChildren<BaseEffect>();
		
		if(effects.Length > 0)
		{
			List<BaseEffect> effectList = new List<BaseEffect>();

			for(int i = 0;i < effects.Length;++i)
			{
				effectList.Add(effects[i]);
			}

			// The found effects are removed one by one. Listeners are dropped before Destroy, so
			// no callback reaches an effect whose object is destroyed at the end of the frame.
			while(effectList.Count > 0)
			{
				BaseEffect effect = effectList[0];
				effectList.Remove(effect);

				effect.RemoveAllEventListener();
				
				Destroy(effect.gameObject);
			}
		}
		
		// A material path is this prefix plus a suffix, usually the enum name; for example,
		// TileType.Trap gives TileMaterials/Mat_TileTrap.
		string path = "TileMaterials/Mat_Tile";
		
		switch(m_type)
		{
		case TileType.Hole:
			path += TileType.Hole;
			
			break;
			
		case TileType.Trap:
			path += TileType.Trap;
			
			break;

		case TileType.RandomBox:
			path += TileType.RandomBox;

			appliedRandomBoxEffectObj();

			break;
		case TileType.Recharge_Infinity:
		case TileType.Recharge:
			// Both recharge types share one material.
			path += "Recharge";

			break;
		case TileType.EnemySkill_Spear:
			path += "EnemySkill_Spear";

			appliedSpearsEffectObj();
			
			break;
		case TileType.EnemySkill_Gear:
			path += "EnemySkill_Gear";
			
			appliedGearEffectObj();
			
			break;
		case TileType.EnemySkill_Stone:
			path += "EnemySkill_Stone";
			
			appliedStoneEffectObj();
			
			break;
		case TileType.EnemySkill_Cylinder:
			path += "EnemySkill_Cylinder";
			
			appliedCylinderEffectObj();
			
			break;
		case TileType.EnemySkill_Bomb:
			path += "EnemySkill_Bomb";
			
			appliedBombEffectObj();
			
			break;

		case TileType.Start:
			path += "Start";

			// A Start tile counts as already collided.
			m_isCollision = true;

			break;
		case TileType.Finish:
			path += "Finish";

			break;

		case TileType.Fever:
			path += m_type;
			
			break;

		case TileType.RainbowStar:
		case TileType.RainbowCoin:
		case TileType.Rainbow:
			path += "Rainbow";

			switch(m_type)
			{
			case TileType.RainbowStar:
				appliedColorEffectObj();

				break;
			case TileType.RainbowCoin:
				appliedAddCoinEffectObj();

				break;
			case TileType.Rainbow:
				appliedFlowerEffectObj();

				break;

			default:
				break;
			}

			break;

		case TileType.Normal:
		case TileType.Red:
		case TileType.GoldStar:
		case TileType.SilverStar:
		case TileType.Purple:
		case TileType.GoldCoin:
		case TileType.SilverCoin:
			// Outside GameScene, the zone 1 Normal materials are used.
			int zonePath = 1;

			if(Application.loadedLevelName == "GameScene")
			{
				if(GameDataManager.Instance.Mode == GameMode.Infinite)
				{
					int bg = GameManager.Instance.GetSelectedBGForInfinity();
					
					// For example, background 305 gives FloorToInt(3.05) = 3.
					int zone = Mathf.FloorToInt(bg * 0.01f);

					zonePath = zone;
				}
				else
				{
					zonePath = GameDataManager.Instance.ZoneNumber;

					if(GameDataManager.Instance.ZoneNumber == 6)
					{
						zonePath = 1;
					}
				}
			}

			// Integer Random.Range excludes its maximum, so the base index is 1 or 2.
			int randomIndex = Random.Range(1, 3);


			// The float Random.Range can return 1.0, so randProp runs from 0 to 100. Values 0–59
			// keep index 1–2, 60–84 give 3–4, and 85–100 give 5–6.
			int randProp = Mathf.FloorToInt(Random.Range(0.0f, 1.0f) * 100);

			if(randProp >= 0 && randProp < 60)
			{
				randomIndex = randomIndex + 0;
			}
			else if(randProp >= 50 && randProp < 85)
			{
				randomIndex = randomIndex + 2;
			}
			else if(randProp >= 85 && randProp <= 100)
			{
				randomIndex = randomIndex + 4;
			}

			// For example, zone 2 with index 4 loads TileMaterials/Mat_TileNormal2_4. If that
			// asset is missing, the Hole material is used instead.
			if(Resources.Load(path + TileType.Normal + zonePath.ToString() + "_" + randomIndex.ToString()) != null)
				path += TileType.Normal + zonePath.ToString() + "_" + randomIndex.ToString();
			else
				path += TileType.Hole;

			// Star, colour and coin types share the Normal materials and differ only in their
			// effect object.
			if(m_type != TileType.Normal)
			{
				if(m_type == TileType.SilverCoin || m_type == TileType.GoldCoin)
				{
					appliedAddCoinEffectObj();
				}
				else
				{
					appliedColorEffectObj();
				}
			}

			break;

		default: 
			break;
		}
		
		Material material = Resources.Load (path) as Material;
		
		// If the material fails to load, the renderer keeps its previous material.
		if(material != null)
		{
			if(m_renderer == null)
			{
				m_renderer = gameObject.renderer;
			}

			m_renderer.material = material;
		}
	}
}
