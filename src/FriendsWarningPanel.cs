/*
 * Shows a confirmation dialog with a message, a nickname, a confirm button and an optional cancel
 * button, and turns button presses into CONFIRM or CANCEL events for whoever listens. Callers set
 * the content with SetWarningInfo before BringIn. bringInEnded then shows the text and enables the
 * buttons, and dismissStart hides and disables them.
 */
using UnityEngine;

public class FriendsWarningPanel : BasePanel
{
	public		BaseUIButton		Button_Confirm;
	public		BaseUIButton		Button_Cancel;
	
	public		GUITextDelegator 	GUIText_Nickname;
	public		GUITextDelegator	GUIText_Message;
	
	private 	bool				m_isShowCancel		= false;

    public override void Awake()
    {
        base.Awake();
    }
	
	public		void	SetWarningInfo( bool _isShowCancel, string _message, string _nickname = "" )
	{
		m_isShowCancel = _isShowCancel;
		Vector3	confirmPos	= Button_Confirm.transform.localPosition;
		
		if( m_isShowCancel )
		{
			Button_Cancel.SetVisible( true );
			// With Cancel shown, Confirm moves to x = -75 beside it; without Cancel it is centered
			// at x = 0.
			confirmPos.x = -75.0f;
		}
		else
		{
			Button_Cancel.SetVisible( false );
			confirmPos.x = 0.0f;
		}
		
		Button_Confirm.transform.localPosition = confirmPos;
		Button_Confirm.SetVisible( true );
		
		GUIText_Message.SetText( _message );
		GUIText_Nickname.SetText( _nickname );
	}

	protected	override	void	initialize()
	{
		base.initialize();
		
		disableUIs();
	}
	
	protected	override	void	bringInEnded()
	{
		base.bringInEnded();
	
		GUIText_Message.SetVisible( true );
		GUIText_Nickname.SetVisible( true );
		
		Button_Confirm.AddEventListener( GUIEvent.SELECTED, onSelectedButtons );
		Button_Cancel.AddEventListener( GUIEvent.SELECTED, onSelectedButtons );
		
		Button_Confirm.SetEnable( true );
		Button_Cancel.SetEnable( true );
	}
	
	protected	override	void	dismissStart()
	{
		Button_Confirm.RemoveEventListener( GUIEvent.SELECTED, onSelectedButtons );
		Button_Cancel.RemoveEventListener( GUIEvent.SELECTED, onSelectedButtons );

		disableUIs();
		
		base.dismissStart();
	}
	
	private		void		disableUIs()
	{
		Button_Cancel.SetEnable( false );
		Button_Confirm.SetEnable( false );
		
		Vector3	confirmPos	= Button_Confirm.transform.localPosition;
		// Resets Confirm to its two-button position, x = -75.
		confirmPos.x = -75.0f;
		Button_Confirm.transform.localPosition = confirmPos;

		GUIText_Nickname.SetVisible( false );
		GUIText_Message.SetVisible( false );
	}
	
	private		void	onSelectedButtons( BaseEvent _event )
	{
		GameObject		target = _event.GetTarget();
		
		// The event target decides which event is sent; any other target sends nothing.
		if( target == Button_Cancel.gameObject )
			DispatchEvent( new BaseEvent( GUIEvent.CANCEL, gameObject ) );
		else if( target == Button_Confirm.gameObject )
			DispatchEvent( new BaseEvent( GUIEvent.CONFIRM, gameObject ) );
	}
}
