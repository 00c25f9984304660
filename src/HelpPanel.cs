/*
 * Shows a help overlay whose guide images are loaded from Resources according to the panel type.
 * While it is open it hides several world-map HUD texts, which dismissStart shows again. After
 * bring-in ends, the left and right guides move toward the screen edges. A touch-point sprite then
 * fades out and in repeatedly through chained iTween callbacks until dismissStart stops them.
 */
using UnityEngine;
using System.Collections;

public class HelpPanel : BasePanel
{
	#region MEMBERS (CONSTANT)
	private const string PREFIX_HELP_PATH 		= "HelpTextures/";
	private const string PREFIX_TEXTURE_NAME	= "Image_Help_";
	#endregion
	
	#region MEMBERS
	public SimpleSprite	Image_TouchGuidePoint;
	public SimpleSprite	Image_GuideCenter;
	public SimpleSprite	Image_GuideLeft;
	public SimpleSprite	Image_GuideRight;
	
	/// <summary>
	/// Chooses the textures and the HUD hiding in bringInStart. Only MainScene is handled; any
	/// other value loads nothing.
	/// </summary>
	private SelveLin.PanelType m_panelType;
	#endregion
	
	#region PROPERTIES
	public void SetPanelType(SelveLin.PanelType _panelType)
	{
		m_panelType = _panelType;
	}
	#endregion
	
	#region PRIVATE METHODS
	protected override void initialize()
	{
		base.initialize();
		disableUIs();
	}
	protected override void bringInStart()
	{
		base.bringInStart();
		
		string sCenterTextureName = string.Empty;
		string sLeftTextureName = string.Empty;
		string sRightTextureName = string.Empty;
		
		switch(m_panelType)
		{
			case SelveLin.PanelType.MainScene:
			{
				WorldMapGUIManager.Instance.Counter_Gold.Text_Goods.SetVisible(false);
				WorldMapGUIManager.Instance.Counter_Diamond.Text_Goods.SetVisible(false);
				WorldMapGUIManager.Instance.Counter_Star.Text_Goods.SetVisible(false);
				WorldMapGUIManager.Instance.Selector_Character.CharacterTooltip.GUIText_ToolTip.SetVisible(false);
				WorldMapGUIManager.Instance.Selector_Game.GUIText_InfinityHighScore.SetVisible(false);
				WorldMapGUIManager.Instance.Selector_Game.GUIText_InfinityRanking.SetVisible(false);
				
				sCenterTextureName	= PREFIX_TEXTURE_NAME + "Main_Center";
				sLeftTextureName 	= PREFIX_TEXTURE_NAME + "Main_Left";
				sRightTextureName 	= PREFIX_TEXTURE_NAME + "Main_Right";
			}
			break;
		}
		
		// A sprite gets a texture only when a name was chosen; sprites left unchosen stay inactive
		// from disableUIs.
		if(sLeftTextureName != string.Empty)
			appliedTextureBySprite(sLeftTextureName, Image_GuideLeft);
		if(sRightTextureName != string.Empty)
			appliedTextureBySprite(sRightTextureName, Image_GuideRight);
		if(sCenterTextureName != string.Empty)
			appliedTextureBySprite(sCenterTextureName, Image_GuideCenter);
	}
	protected override void bringInEnded()
	{
		base.bringInEnded();
		
		Vector3 vPosLeft	= Image_GuideLeft.transform.localPosition;
		Vector3 vPosRight	= Image_GuideRight.transform.localPosition;
		
		// x = ±(Screen.width - width) / 2. For a 1280-wide screen and a 300-wide sprite, this
		// gives -490 and 490, moving each guide toward its own side.
		vPosLeft.x	= (Screen.width - Image_GuideLeft.width) * -0.5f;
		vPosRight.x	= (Screen.width - Image_GuideRight.width) * 0.5f;
		
		Image_GuideLeft.transform.localPosition		= vPosLeft;
		Image_GuideRight.transform.localPosition	= vPosRight;
		
		processDecriptionEffect();
	}
	protected override void dismissStart()
	{
		// Stops the fade loop, which otherwise keeps restarting itself.
		iTween.Stop(gameObject);
		disableUIs();
		
		// HUD texts are shown again whatever panel type was set.
		WorldMapGUIManager.Instance.Counter_Gold.Text_Goods.SetVisible(true);
		WorldMapGUIManager.Instance.Counter_Diamond.Text_Goods.SetVisible(true);
		WorldMapGUIManager.Instance.Counter_Star.Text_Goods.SetVisible(true);
		WorldMapGUIManager.Instance.Selector_Character.CharacterTooltip.GUIText_ToolTip.SetVisible(true);
		WorldMapGUIManager.Instance.Selector_Game.GUIText_InfinityHighScore.SetVisible(true);
		WorldMapGUIManager.Instance.Selector_Game.GUIText_InfinityRanking.SetVisible(true);
		
		base.dismissStart();
	}
	private void disableUIs()
	{
		Image_GuideCenter.gameObject.SetActive(false);
		Image_GuideLeft.gameObject.SetActive(false);
		Image_GuideRight.gameObject.SetActive(false);
	}
	private void appliedTextureBySprite(string _textureName, SimpleSprite _sprite)
	{
		// The texture must exist under Resources/HelpTextures/. The whole image is mapped: pixel
		// dimensions equal the texture size, and the lower-left pixel is (0, height - 1).
		Texture2D	targetTexture	= Resources.Load(PREFIX_HELP_PATH + _textureName) as Texture2D;
		Vector2		vLowerLeft		= _sprite.lowerLeftPixel;
		Vector2		vPixelDimen		= new Vector2(targetTexture.width, targetTexture.height);
		
		vLowerLeft.x = 0;
		vLowerLeft.y = targetTexture.height - 1;
		
		_sprite.SetTexture(targetTexture);
		_sprite.SetPixelDimensions(vPixelDimen);
		_sprite.SetLowerLeftPixel(vLowerLeft);
		_sprite.SetSize(targetTexture.width, targetTexture.height);
		
		_sprite.gameObject.SetActive(true);
	}
	private void processDecriptionEffect()
	{
		// Fades the touch point's alpha from 1 to 0 over 0.6 s after a 0.2 s delay. iTween calls
		// onUpdateDescription and onCompleteDescriptionFadeOut by name on this object.
		Hashtable arguments = new Hashtable();
		arguments.Add("from",		1);
		arguments.Add("to",			0);
		arguments.Add("delay",		0.2f);
		arguments.Add("time",		0.6f);
		arguments.Add("easetype",	iTween.EaseType.easeOutExpo);
		arguments.Add("onupdate",	"onUpdateDescription");
		arguments.Add("oncomplete",	"onCompleteDescriptionFadeOut");
		iTween.ValueTo(gameObject, arguments);
	}
	private void onUpdateDescription(float _value)
	{
		Image_TouchGuidePoint.SetColor(new Color(1, 1, 1, _value));
	}
	private void onCompleteDescriptionFadeOut()
	{
		// Fades the alpha back from 0 to 1 over 0.6 s. Its completion restarts the first fade,
		// forming a loop that runs until iTween.Stop.
		Hashtable arguments = new Hashtable();
		arguments.Add("from",		0);
		arguments.Add("to",			1);
		arguments.Add("time",		0.6f);
		arguments.Add("easetype",	iTween.EaseType.easeInExpo);
		arguments.Add("onupdate",	"onUpdateDescription");
		arguments.Add("oncomplete",	"onCompleteDescriptionFadeIn");
		iTween.ValueTo(gameObject, arguments);
	}
	private void onCompleteDescriptionFadeIn()
	{
		processDecriptionEffect();
	}
	#endregion
}
