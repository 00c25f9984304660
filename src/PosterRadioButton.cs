/*
 * A radio button that shows one stage's poster, name, completion mark and star count; its enabled
 * state follows stage-clear progress. SetStageInfo works out completion and availability from
 * UserDataManager and DBManager. updatePosterImage then picks the background frame from the radio
 * value and shows a question mark while the button is disabled. initialize caches the required
 * UIRadioBtn and subscribes to its value changes, so SetValue and SetEnable depend on it having
 * run.
 */
using UnityEngine;

[RequireComponent(typeof(UIRadioBtn))]
public class PosterRadioButton : BaseUIButton
{
	public SimpleSprite Image_Background = null;
	public SimpleSprite Image_Complete = null;
	public SimpleSprite Image_Question = null;
	public EnemyPoster Image_EnemyPoster = null;
	public StageStarIndicator Indicator_Star = null;
	public GUITextDelegator GUIText_Name = null;

	private UIRadioBtn m_radioButton = null;

    public override void Awake( ) {
        base.Awake();
    }
	
	void Start () {
	
	}

	void Update () {
	
	}

	public void SetStageInfo( SelveLin.StageInfo _stageInfo )
	{
		if( GUIText_Name != null )
		{
			GUIText_Name.SetText( DBManager.Instance.GetNPCInfoByID( _stageInfo.NPC_ID ).Name );
		}

		SelveLin.UserClearStageInfo clearInfo = UserDataManager.Instance.GetClearStageInfo( _stageInfo.Zone, _stageInfo.Stage );
		bool isEnable = false;

		bool isComplete = false;
		// A stage counts as complete once its stars reach the number of stage entries DBManager
		// holds for that zone and stage.
		if( UserDataManager.Instance.GetClearStageInfo( _stageInfo.Zone, _stageInfo.Stage ).StarCount >= 
			DBManager.Instance.GetStageInfoList( _stageInfo.Zone, _stageInfo.Stage ).Count )
		{
			isComplete = true;
		}

		if( !isEnable )
		{

			// Once any stage is cleared, a stage opens when the stage before it is complete, and
			// stage 1 of a zone checks stage 3 of the previous zone instead. With nothing cleared,
			// only zone 1 stage 1 is open.
			if( UserDataManager.Instance.GetClearStageCount() > 0 )
			{
				if( _stageInfo.Stage != 1 )
				{
					if( UserDataManager.Instance.GetClearStageInfo( _stageInfo.Zone, _stageInfo.Stage - 1 ).StarCount >= 
						DBManager.Instance.GetStageInfoList( _stageInfo.Zone, _stageInfo.Stage - 1 ).Count )
					{
						isEnable = true;
					}
				}
				else
				{
					if( UserDataManager.Instance.GetClearStageInfo( _stageInfo.Zone - 1, 3 ).StarCount >= 
						DBManager.Instance.GetStageInfoList( _stageInfo.Zone - 1, 3 ).Count )
					{
						isEnable = true;
					}
				}			
			}
			else
			{
				if( _stageInfo.Zone == 1 && _stageInfo.Stage == 1 )
				{
					isEnable = true;
				}
			}
		}


		Image_Complete.gameObject.SetActive( isComplete );
		// SetEnable also sets the radio control's enabled flag, which the later updatePosterImage
		// call reads for the question mark.
		SetEnable( isEnable );
		
		// The poster is drawn locked whenever the button is disabled.
		Image_EnemyPoster.SetStageInfo( _stageInfo.Zone, _stageInfo.Stage, !isEnable, _stageInfo.Poster_ImageName );

		Indicator_Star.SetStarCount( clearInfo.StarCount, DBManager.Instance.GetStageInfoList( _stageInfo.Zone, _stageInfo.Stage ).Count , false );
		Indicator_Star.SetVisible( true );

		updatePosterImage();
	}

	public void SetValue( bool _value )
	{
		m_radioButton.Value = _value;
	}

	public void SetVisibleName( bool _value )
	{
		if( GUIText_Name != null )
		{
			GUIText_Name.SetVisible( _value );
		}
	}

	public override void SetEnable( bool _value )
	{
		base.SetEnable(_value);
		m_radioButton.controlIsEnabled = _value;
	}
	
	protected override void initialize()
	{
		base.initialize();

		m_radioButton = gameObject.GetComponent<UIRadioBtn>();
		m_radioButton.AddValueChangedDelegate( onChangeValue );

		Indicator_Star.SetVisible( false );

		updatePosterImage();
	}

	/// <summary>
	/// The background atlas holds frames of equal width side by side. Unselected uses the second
	/// frame, where x equals the frame width (128 for a 128-pixel frame), and selected uses the
	/// first frame at x 0.
	/// </summary>
	private void updatePosterImage()
	{
		Vector2 pixelDimension = Image_Background.pixelDimensions;
		Vector2 lowerLeftPixel = Image_Background.lowerLeftPixel;
		const float lowerLeftValue = 2f;

		lowerLeftPixel.x = pixelDimension.x * lowerLeftValue - pixelDimension.x;

		if( m_radioButton.Value == true )
		{
			lowerLeftPixel.x = pixelDimension.x * 1 - pixelDimension.x;
		}

		if( Image_Question != null )
		{
			Image_Question.gameObject.SetActive( !m_radioButton.controlIsEnabled );
		}

		Image_Background.SetLowerLeftPixel( lowerLeftPixel );
	}

	/// <summary>
	/// Called on every radio value change, so the frame follows the selection.
	/// </summary>
	private void onChangeValue( IUIObject _obj )
	{
		updatePosterImage();
	}


}
