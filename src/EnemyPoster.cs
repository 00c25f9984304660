/*
 * Shows one enemy poster cell from a sprite sheet chosen per zone and stage, in a locked or
 * unlocked variant. SetStageInfo swaps the material from Resources when needed and recomputes the
 * cell, but only when zone, stage or lock state differs from the stored values, which start as
 * zone 1, stage 1, locked.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(SimpleSprite))]
public class EnemyPoster : DispatcherObject 
{
	private const int HORIZONTAL_COUNT	= 3;
	private const int ZONE_COUNT_PER_IMAGE = 5;
	
	//
	//-------------------------------------------------------------
	
	private bool		m_isLock		= false;
	private int			m_npcID			= 0;
	private int			m_zoneNumber	= 0;
	private int			m_stageNumber	= 0;
	
	private SimpleSprite m_sprite		= null;

	//
	//-------------------------------------------------------------

	public EnemyPoster()
	:base(){}
	
	//
	//-------------------------------------------------------------
	
	override public void Awake()
	{
		base.Awake();
		
		//
		initialize();
	}

	// Use this for initialization
	void Start ()
	{
	}
	
	//
	//-------------------------------------------------------------
	
	public void SetStageInfo(int _zoneNumber, int _stageNumber, bool _isLock, string _imageName)
	{
		// Because of those defaults, a first call with zone 1, stage 1 and locked changes nothing,
		// not even the material.
		if(m_zoneNumber != _zoneNumber || m_stageNumber != _stageNumber || m_isLock != _isLock)
		{
			m_zoneNumber	= _zoneNumber;
			m_stageNumber	= _stageNumber;
			m_isLock		= _isLock;
			
			string paramMaterialName = "Mat_"+_imageName;
			// Unity appends " (Instance)" to a renderer's own material copy; stripping it lets the
			// name match "Mat_" + _imageName.
			string matName = gameObject.renderer.material.name.Replace(" (Instance)", string.Empty);
			
			Material currentMaterial = Resources.Load("EnemiesPosterMaterials/"+paramMaterialName) as Material;
			
			if(null != currentMaterial && matName != paramMaterialName)
			{
				m_sprite.SetMaterial(currentMaterial);
			}
			
			updateEnemyImage();
		}
	}

	//
	//-------------------------------------------------------------

	private void initialize()
	{
		m_sprite = gameObject.GetComponent<SimpleSprite>();
		
		//
		m_zoneNumber	= 1;
		m_stageNumber	= 1;
		m_isLock		= true;
	}
	
	private void updateEnemyImage()
	{
		Vector2 dimensions = m_sprite.pixelDimensions;
		Vector2 lowerLeftPixel = m_sprite.lowerLeftPixel;
		
		int zoneNumber = m_zoneNumber;
		// Folds the zone into rows 1 to 5: zone 7 gives 2, and zone 10 gives 5.
		while(zoneNumber > ZONE_COUNT_PER_IMAGE)
		{
			zoneNumber -= ZONE_COUNT_PER_IMAGE;
		}
		
		// Two columns per stage, the second for the locked picture: stage 3 with width 64 gives x
		// 256, or 320 when locked.
		lowerLeftPixel.x = dimensions.x*2.0f*m_stageNumber - dimensions.x*2.0f;
		lowerLeftPixel.y = dimensions.y*zoneNumber;
		
		if (m_isLock)
		{
			lowerLeftPixel.x += dimensions.x;
		}
		
		m_sprite.SetLowerLeftPixel(lowerLeftPixel);
	}
}
