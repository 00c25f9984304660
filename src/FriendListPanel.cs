/*
 * Shows one page of a friend list across a fixed row of item buttons. It adds paging, a
 * last-access line for the selected friend, and confirm flows for sending, cancelling, accepting,
 * denying and deleting friend links. The owner passes a list in through SetFriendList, and
 * bringInEnded wires the button listeners and draws the page. Every state change ends in
 * updateItemList, which redraws the page. Picking an item opens FriendInfoPanel. Delete, accept
 * and deny go through FriendsWarningPanel, then a web request, then a result popup. START,
 * COMPLETE, SELECTED, UPDATE and DELETE events let the owning tab panel lock its controls, show
 * loading and refetch.
 */
using UnityEngine;
using System.Collections.Generic;
using SelveLin;

public class FriendListPanel : BasePanel
{
	private 	const	int		ITEM_COUNT		 	= 4;
	
	public		GameObject						Page_Selector;
	
	public		BaseUIButton					Button_PrevPage;
	public		BaseUIButton					Button_NextPage;
	public		BaseUIButton					Button_DeleteFriend;
	
	public		FriendListItemButton[]			Button_FriendItemList;
	
	public		UIRadioButtonGroup				RadioButtonGroup;
	
	public		GUITextDelegator				GUIText_FriendInfo;
	public		GUITextDelegator				GUIText_Paging;
	
	public 		FriendInfoPanel					Panel_FriendInfo;
	public 		FriendsWarningPanel				Panel_Warning;
	
	/// <summary>
	/// True only when the last item event was ACCEPT; the delete button path sets it false. It is
	/// sent in the packet and picks the text of the result message.
	/// </summary>
	private 	bool							m_isAccept				= false;

	private 	int 							m_selectedIndex 		= 0; // unit : position in seq
	/// <summary>
	/// Zero-based page index; m_totalPageCount is the number of pages and is 0 for an empty list.
	/// </summary>
	private 	int 							m_currentPageIndex 		= 0;
	private 	int 							m_totalPageCount 		= 0;
	
	/// <summary>
	/// Friend targeted by the pending dialog and web request. It is read again when the reply
	/// arrives to choose the API key and message, and removed from the list by reference on
	/// success.
	/// </summary>
	private 	AccountFriendInfo				m_selectedFriendInfo 	= new AccountFriendInfo();

	/// <summary>
	/// Holds the same List object the caller passed to SetFriendList, so a removal after a
	/// successful request also changes the caller's list.
	/// </summary>
	private 	List<AccountFriendInfo> 		m_friendInfoList 		= null;
	
	
	public		void		SetFriendList( List<AccountFriendInfo> _friendInfoList )
	{
		m_friendInfoList = _friendInfoList;
		// Pages are rounded up: 9 friends over 4 buttons gives ceil(2.25) = 3 pages, and an empty
		// list gives 0, which keeps the page selector hidden in updateItemList.
		m_totalPageCount = Mathf.CeilToInt( (float)m_friendInfoList.Count / (float)Button_FriendItemList.Length );
	}
	
	public 		AccountFriendInfo 				GetSelectedFriendInfo()
	{
		return m_selectedFriendInfo;
	}
	
	protected	override	void	initialize()
	{
		// Both sub-panels are looked up by scene object name before base.initialize runs.
		// FriendPanel finds the same warning panel object.
		Panel_FriendInfo 	= GameObject.Find( "Panel_FriendInfo" ).GetComponent< FriendInfoPanel >();
		Panel_Warning 		= GameObject.Find( "Panel_FriendWarning" ).GetComponent< FriendsWarningPanel >();
		
		base.initialize();
		
	    m_currentPageIndex 	= 0;
		m_totalPageCount 	= 0;
		
		// -1 means nothing is selected, and the radio group is cleared to match.
		m_selectedIndex = -1;
		RadioButtonGroup.SetSelectByIndex( m_selectedIndex );
		
		m_friendInfoList = new List<AccountFriendInfo>();
		
		disableUIs();
	}
	
	protected	override		void	bringInEnded()
	{
		base.bringInEnded();
		
		// The radio selection is cleared on every bring-in. updateItemList then re-selects the
		// slot holding m_selectedIndex if that friend is on the current page.
		RadioButtonGroup.SetSelectByIndex( -1 );
		
		Button_PrevPage.AddEventListener( GUIEvent.SELECTED, 	onSelectedPagingButtons );
		Button_NextPage.AddEventListener( GUIEvent.SELECTED, 	onSelectedPagingButtons );
		Button_DeleteFriend.AddEventListener( GUIEvent.SELECTED, 	onSelectedDeleteFriendButton );
		
		for( int i = 0; i < Button_FriendItemList.Length; i++ )
		{
			Button_FriendItemList[ i ].AddEventListener( GUIEvent.SELECTED, 	onSelectedItemButtons );
			// ACCEPT and DELETE both go to onAcceptItemButton, which reads the event type to tell
			// them apart.
			Button_FriendItemList[ i ].AddEventListener( GUIEvent.ACCEPT, 	onAcceptItemButton );
			Button_FriendItemList[ i ].AddEventListener( GUIEvent.DELETE, 	onAcceptItemButton );
		}
	
		updateItemList();
	}
	
	protected	override		void	dismissStart()
	{
		disableUIs();
		
		Button_PrevPage.RemoveEventListener( GUIEvent.SELECTED, 	onSelectedPagingButtons );
		Button_NextPage.RemoveEventListener( GUIEvent.SELECTED, 	onSelectedPagingButtons );
		
		for( int i = 0; i < Button_FriendItemList.Length; i++ )
		{
			Button_FriendItemList[ i ].RemoveEventListener( GUIEvent.SELECTED, 			onSelectedItemButtons );
			Button_FriendItemList[ i ].RemoveEventListener( GUIEvent.ACCEPT, 	onAcceptItemButton );
			Button_FriendItemList[ i ].RemoveEventListener( GUIEvent.DELETE, 	onAcceptItemButton );
		}
		
		base.dismissStart();
	}
	
	private		void	disableUIs()
	{
		Button_PrevPage.SetEnable( false );
		Button_NextPage.SetEnable( false );
		
		for( int i = 0; i < Button_FriendItemList.Length; i++ )
			Button_FriendItemList[ i ].SetEnable( false );

		GUIText_FriendInfo.SetVisible( false );
		GUIText_Paging.SetVisible( false );
	}
	
	/// <summary>
	/// Redraws paging, every item slot, the last-access text and the delete button from the current
	/// list, page and selection. Call it after any change to those values. It also re-enables the
	/// buttons that disableUIs turned off.
	/// </summary>
	private		void	updateItemList()
	{
		Page_Selector.SetActive( false );
		GUIText_Paging.SetVisible( false );
		
		if( m_totalPageCount >= 1 )
		{
			Page_Selector.SetActive( true );
			GUIText_Paging.SetVisible( true );
			
			Button_PrevPage.SetEnable( true );
			Button_NextPage.SetEnable( true );

			// With a single page both arrows end up disabled, because index 0 is also the last
			// page.
			if( m_currentPageIndex == 0 )
				Button_PrevPage.SetEnable( false );
			
			if( m_currentPageIndex >= m_totalPageCount - 1 )
				Button_NextPage.SetEnable( false );
			
			// Shown one-based: page index 1 of 3 prints "2 / 3".
			GUIText_Paging.SetText( ( m_currentPageIndex + 1 ).ToString() + " / " + m_totalPageCount );
		}
		
		GUIText_FriendInfo.SetVisible( false );
		
		int		selectedPosIdx 	= -1;
		
		bool	isDeleteFriend	= true;
		
		// An empty list drops any selection and hides the delete button.
		if( m_friendInfoList.Count <= 0 )
		{
			m_selectedIndex = -1;
			isDeleteFriend = false;
		}
		
		Button_DeleteFriend.SetVisible( isDeleteFriend );
		
		// A negative index can arrive from onConfirmWarningPanel after the last friend is removed
		// (0 pages gives -1), so it is raised to 0 here.
		if( m_currentPageIndex < 0 )
			m_currentPageIndex = 0;
		
		
		for( int i = 0; i < Button_FriendItemList.Length; i++ )
		{
			// Maps a slot to its list index: page 1, slot 2 with 4 buttons gives 1 * 4 + 2 = 6.
			int	idxOnList 			= m_currentPageIndex * Button_FriendItemList.Length + i;
		
			FriendRelationShipType	friendRelationType	= FriendRelationShipType.None;
			string		friendNickname 		= string.Empty;
			int			friendClothID		= 1;
			int			friendSeq			= 0;
			int			friendLevel			= 0;
			int			friendRefineGrade	= 0;
			
			// Slots past the end of the list are disabled. They still get the placeholder values
			// below, so data from a previous page does not stay on them.
			if( idxOnList >= m_friendInfoList.Count )
				Button_FriendItemList[ i ].SetEnable( false );
			else
			{
				Button_FriendItemList[ i ].SetEnable( true );
				
				friendRelationType	= m_friendInfoList[ idxOnList ].Type;
				friendNickname 		= m_friendInfoList[ idxOnList ].Nickname;
				friendClothID		= m_friendInfoList[ idxOnList ].ClothID;
				friendLevel			= m_friendInfoList[ idxOnList ].Level;
				friendRefineGrade	= m_friendInfoList[ idxOnList ].CharRefineGrade;
			}
			
			Button_FriendItemList[ i ].SetFriendInfo( friendRelationType, friendClothID, friendNickname, friendLevel, friendRefineGrade );
			
			// The bounds check matters when the list has shrunk since the selection was made.
			if( m_selectedIndex == idxOnList && idxOnList < m_friendInfoList.Count )
			{
				string str = string.Empty;
			
				// Only a past timestamp builds an elapsed-time text; an equal or future one shows
				// the NOW string.
				if( System.DateTime.Compare( System.DateTime.Now, m_friendInfoList[ idxOnList ].LastActivityDateTime ) > 0 )
				{
					System.TimeSpan subTime = System.DateTime.Now - m_friendInfoList[ idxOnList ].LastActivityDateTime;

					// Days and hours are both listed when non-zero, for example "1 DAYS 3 HOURS"
					// plus the AGO text. Minutes are used only when both are zero: 12 minutes
					// gives "12 MINUTES", and under 5 minutes shows the FIVE text.
					if( subTime.Days > 0 )
						str += subTime.Days + " " + StringManager.Instance.GetData( (int)FriendDefine.FriendText.DAYS );
					
					if( subTime.Hours > 0 )
					{
						if( str != string.Empty )
							str += " ";
						
						str += subTime.Hours + " " + StringManager.Instance.GetData( (int)FriendDefine.FriendText.HOURS );
					}
					
					if( str == string.Empty )
					{
						if( subTime.Minutes < 5 )
							str = str + StringManager.Instance.GetData( (int)FriendDefine.FriendText.FIVE ) + StringManager.Instance.GetData( (int)FriendDefine.FriendText.MINUTES );
						else
							str += subTime.Minutes + " " + StringManager.Instance.GetData( (int)FriendDefine.FriendText.MINUTES );
					}
					
					str += StringManager.Instance.GetData( (int)FriendDefine.FriendText.AGO );
				}
				else
					str += StringManager.Instance.GetData( (int)FriendDefine.FriendText.NOW );
				
				GUIText_FriendInfo.SetText( "* " + StringManager.Instance.GetData( (int)FriendDefine.FriendText.LAST_ACCESS ) + " :\n   " + str );
				GUIText_FriendInfo.SetVisible( true );
				
				// Remembers which on-page slot holds the selection so the radio group can be
				// synced to it.
				selectedPosIdx 		= i;
			}
		}
		
		// TabPanel 바깥쪽이 터치되었을 때, 선택 해제 되는 문제
		if( RadioButtonGroup.GetSelectedIndex() != selectedPosIdx )
			RadioButtonGroup.SetSelectByIndex( selectedPosIdx );
		
		// Delete is enabled only when the selected friend is on the page being shown.
		Button_DeleteFriend.SetEnable( true );
		
		if( selectedPosIdx < 0)
			Button_DeleteFriend.SetEnable( false );
	}
	
	private		void	onSelectedPagingButtons( BaseEvent _event )
	{
		GameObject	target 			= _event.GetTarget();
		bool		isUpdateItem	= false;

		// Both arrows share this handler and are told apart by the event target; the bounds checks
		// make a press at either end do nothing.
		if( target == Button_NextPage.gameObject && m_currentPageIndex < m_totalPageCount - 1 )
		{
			isUpdateItem = true;
			m_currentPageIndex++;
		}
		else if( target == Button_PrevPage.gameObject && m_currentPageIndex > 0 )
		{
			isUpdateItem = true;
			m_currentPageIndex--;
		}
		
		if( isUpdateItem )
			updateItemList();
	}
	
	private		void	onSelectedItemButtons( BaseEvent _event )
	{
		int 			pressedButtonItemIdx 	= -1;
		GameObject		target 					= _event.GetTarget();
		
		for( int i = 0; i < Button_FriendItemList.Length; i++ )
		{
			if( Button_FriendItemList[ i ].gameObject == target )
			{
				// Converts the pressed slot into an index into the full list, so m_selectedIndex
				// survives paging.
				pressedButtonItemIdx = m_currentPageIndex * Button_FriendItemList.Length + i;
				break;
			}
		}
		
		if( pressedButtonItemIdx >= 0 )
		{
			m_selectedIndex = pressedButtonItemIdx;
			
			// Dispatching SELECTED makes FriendPanel lock its tabs and close button; the COMPLETE
			// sent when the info panel closes unlocks them.
			disableUIs();
			DispatchEvent( new BaseEvent( GUIEvent.SELECTED, gameObject ) );

			AccountFriendInfo	friendInfo 		= m_friendInfoList[ m_selectedIndex ];
			
			InfinityRankInfo	friendRankInfo 	= new InfinityRankInfo( friendInfo.FriendAccountSeq, friendInfo.Nickname, false,
																		friendInfo.Level, friendInfo.CharRefineGrade, 
																		friendInfo.ClothID, friendInfo.ClothGrade, 
																		friendInfo.RuneID, friendInfo.FriendRuneGrade, friendInfo.FriendRuneLevel, -1 );
			
			Panel_FriendInfo.SetFriendRankInfo( friendRankInfo, -1, true );
			// The CLOSE listener is added on each open and removed in onCloseFriendInfoPanel, so
			// only one is attached at a time.
			Panel_FriendInfo.AddEventListener( GUIEvent.CLOSE, onCloseFriendInfoPanel );
			Panel_FriendInfo.BringIn();
		}
	}
	
	private		void	onCloseFriendInfoPanel( BaseEvent _event )
	{
		Panel_FriendInfo.RemoveEventListener( GUIEvent.CLOSE, onCloseFriendInfoPanel );
		
		DispatchEvent( new BaseEvent( GUIEvent.COMPLETE, gameObject ) );
		
		// The redraw restores the controls that disableUIs turned off when the info panel opened.
		updateItemList();
	}
	
	private		void	onSelectedDeleteFriendButton( BaseEvent _event )
	{
		// Needs a selection; the delete button is only enabled when one is on the page.
		if( m_selectedIndex >= 0 )
		{
			m_isAccept = false;
			
			m_selectedFriendInfo = m_friendInfoList[ m_selectedIndex ];
			
			disableUIs();
			
			Panel_Warning.AddEventListener( GUIEvent.CONFIRM, 	onSelectedWarningPanel );
			Panel_Warning.AddEventListener( GUIEvent.CANCEL, 	onSelectedWarningPanel );
			
			string	warningStr = string.Empty;
			
			warningStr = StringManager.Instance.GetData( (int)FriendDefine.FriendText.DELETE );
			
			// For an incoming request (Accepting) the confirm text asks to deny instead of delete.
			if( m_selectedFriendInfo.Type == FriendRelationShipType.Accepting )
				warningStr =  StringManager.Instance.GetData( (int)FriendDefine.FriendText.DENIED );
			
			Panel_Warning.SetWarningInfo( true, warningStr, m_selectedFriendInfo.Nickname );
			Panel_Warning.BringIn();
		}
	}
	
	private		void	onAcceptItemButton( BaseEvent _event )
	{
		int 			pressedButtonItemIdx 	= -1;
		
		// ACCEPT and DELETE item events both arrive here; the event type sets m_isAccept, so it
		// picks between an accept and a delete or deny.
		m_isAccept = ( _event.GetEventType() == GUIEvent.ACCEPT );
		
		GameObject		target 					= _event.GetTarget();
		
		for( int i = 0; i < Button_FriendItemList.Length; i++ )
		{
			if( Button_FriendItemList[ i ].gameObject == target )
			{
				pressedButtonItemIdx = i;
				break;
			}
		}
		
		if( pressedButtonItemIdx >= 0 )
		{
			// Here pressedButtonItemIdx is the slot number, so the list index is worked out
			// separately, the same way as in updateItemList.
			int	idxOnList 			= m_currentPageIndex * Button_FriendItemList.Length + pressedButtonItemIdx;
		
			m_selectedFriendInfo = m_friendInfoList[ idxOnList ];
			
			disableUIs();
			
			Panel_Warning.AddEventListener( GUIEvent.CONFIRM, 	onSelectedWarningPanel );
			Panel_Warning.AddEventListener( GUIEvent.CANCEL, 	onSelectedWarningPanel );
			
			string	warningStr = string.Empty;
			
			if( m_isAccept == true )
			{
				warningStr = StringManager.Instance.GetData( (int)FriendDefine.FriendText.ACCEPT );
			}
			else
			{
				warningStr = StringManager.Instance.GetData( (int)FriendDefine.FriendText.DELETE );
				
				if( m_selectedFriendInfo.Type == FriendRelationShipType.Accepting )
					warningStr =  StringManager.Instance.GetData( (int)FriendDefine.FriendText.DENIED );
			}
			
			Panel_Warning.SetWarningInfo( true, warningStr, m_selectedFriendInfo.Nickname );
			Panel_Warning.BringIn();
		}
	}
	
	
	private		void	onSelectedWarningPanel( BaseEvent _event )
	{
		// Both listeners are removed first, so either answer ends this dialog's subscription.
		Panel_Warning.RemoveEventListener( GUIEvent.CONFIRM, 	onSelectedWarningPanel );
		Panel_Warning.RemoveEventListener( GUIEvent.CANCEL, 	onSelectedWarningPanel );
		
		string	eventType = _event.GetEventType();
		
		if( eventType == GUIEvent.CONFIRM )
		{
			// START makes FriendPanel show the loading panel and wait for this panel's COMPLETE.
			DispatchEvent( new BaseEvent( GUIEvent.START, gameObject ) );
			
			Dictionary< string, string >		packetDict 		= new Dictionary< string, string >();

			// NotRelation and Friend build a request packet and Accepting builds an accept packet,
			// each carrying m_isAccept. Any other type leaves the dictionary empty, so no request
			// is sent and the dialog just closes.
			switch( m_selectedFriendInfo.Type )
			{
				case	FriendRelationShipType.NotRelation:
				case	FriendRelationShipType.Friend:
					packetDict = WebPacketFactory.CreateSetRequestFriend( UserDataManager.Instance.GetAccountSeq(),
																				UserDataManager.Instance.GetCertificationKey(),
																				m_selectedFriendInfo.FriendAccountSeq, m_isAccept );
					break;
				case	FriendRelationShipType.Accepting:
					packetDict = WebPacketFactory.CreateSetAcceptFriend( 	UserDataManager.Instance.GetAccountSeq(),
																			UserDataManager.Instance.GetCertificationKey(),
																			m_selectedFriendInfo.FriendAccountSeq, m_isAccept );
					break;
			}
			
			if( packetDict.Count > 0 )
			{
				// Without connectivity no request goes out and the network popup opens instead.
				if( Application.internetReachability != NetworkReachability.NotReachable )
				{
					WebManager.Instance.AddEventListener( GUIEvent.NETWORK_ERROR,	onErrorNetwork );
					WebManager.Instance.AddEventListener( GUIEvent.COMPLETE, 		onCompleteTransferRelatedFriend );
					WebManager.Instance.SendToWeb( packetDict, false, false );
				}
				else
					WorldMapGUIManager.Instance.PopupPanelManager.OpenDiscardNetwork();
			}
			else
			{
				Panel_Warning.AddEventListener( GUIEvent.CLOSE, onCloseWarningPanel );
				Panel_Warning.Dismiss();
			}
		}
		else if( eventType == GUIEvent.CANCEL )
		{
			Panel_Warning.AddEventListener( GUIEvent.CLOSE, onCloseWarningPanel );
			Panel_Warning.Dismiss();
		}
	}
	
	private		void	onErrorNetwork( BaseEvent _event )
	{
		WebManager.Instance.RemoveEventListener( GUIEvent.NETWORK_ERROR, 	onErrorNetwork );
		// Clears every WebManager listener, including the COMPLETE handler, so a late reply is not
		// handled here.
		WebManager.Instance.RemoveAllEventListener();
		
		WorldMapGUIManager.Instance.PopupPanelManager.OpenDiscardNetwork();
	}
	
	private		void	onCompleteTransferRelatedFriend( BaseEvent _event )
	{
		WebManager.Instance.RemoveEventListener( GUIEvent.NETWORK_ERROR, 	onErrorNetwork );
		WebManager.Instance.RemoveEventListener( GUIEvent.COMPLETE, 		onCompleteTransferRelatedFriend );
		
		string	apiKey 			= string.Empty;
		string	resultMessage 	= string.Empty;
		
		// The relationship type picks the result key, and it must match the packet chosen in
		// onSelectedWarningPanel.
		switch( m_selectedFriendInfo.Type )
		{
			case	FriendRelationShipType.NotRelation:
			case	FriendRelationShipType.Friend:
				
				apiKey = "tSetRequestFriend";
				if( m_isAccept )
					resultMessage = StringManager.Instance.GetData( (int)FriendDefine.FriendText.SUCCESS_REQUEST );
				else
				{
					resultMessage = StringManager.Instance.GetData( (int)FriendDefine.FriendText.SUCCESS_CANCEL );
					// After a cancel the entry's selection is dropped.
					m_selectedIndex = -1;
				}
				
				break;
			
			case	FriendRelationShipType.Accepting:
				
				apiKey = "tSetAcceptFriend";
				if( m_isAccept )
					resultMessage = StringManager.Instance.GetData( (int)FriendDefine.FriendText.SUCCESS_ACCEPT );
				else
					resultMessage = StringManager.Instance.GetData( (int)FriendDefine.FriendText.SUCCESS_DENIEDE );
				
				break;
		}
		
		// COMPLETE ends FriendPanel's loading state, and SELECTED locks its tabs again while the
		// result popup is shown.
		DispatchEvent( new BaseEvent( GUIEvent.COMPLETE, gameObject ) );
		DispatchEvent( new BaseEvent( GUIEvent.SELECTED, gameObject ) ); // 선택 해제
		
		if( apiKey != string.Empty )
		{
			int		error_cd 	= WebResultFactory.GetErrorCode( WebManager.Instance.GetHashtableResultData(), apiKey, 0 );
			
			// Codes 0 to -5, or a missing result table, show a confirm-only result popup. Code 0
			// removes the friend and dispatches DELETE, -1 to -3 keep the success text, and -4 and
			// -5 replace it.
			if( WebManager.Instance.GetHashtableResultData() == null || ( error_cd <= 0 && error_cd >= -5 ) )
			{
				switch( error_cd )
				{
					case 0: // 정상 작동
						m_friendInfoList.Remove( m_selectedFriendInfo );
						DispatchEvent( new BaseEvent( GUIEvent.DELETE, gameObject ) );
						break;
					case -1:
					case -2:
					case -3:
						break;
					case -4:
						resultMessage = StringManager.Instance.GetData( (int)FriendDefine.FriendText.EXIST_FRIEND );
						break;
					case -5:
						resultMessage = StringManager.Instance.GetData( (int)NoticeData.NOTICE_DATA_CODE.NOTICE_NOT_EXISTS );
						break;
				}
				
				//전체 리스트의 페이지 갱신
				m_totalPageCount = Mathf.CeilToInt( (float)m_friendInfoList.Count / (float)Button_FriendItemList.Length );
				
				Panel_Warning.AddEventListener( GUIEvent.CONFIRM, 	onConfirmWarningPanel );
				// false hides Cancel, so the popup only offers Confirm.
				Panel_Warning.SetWarningInfo( false, resultMessage, m_selectedFriendInfo.Nickname );
				Panel_Warning.BringIn();
			}
			else if( error_cd == (int)WebErrorCode.MESSAGE )
			{
				// For the MESSAGE code the server's own text is shown through the shared popup
				// manager.
				string 			errorMessage 	= WebResultFactory.GetErrorMessage( WebManager.Instance.GetHashtableResultData(), apiKey, 0 );
				
				WorldMapGUIManager.Instance.PopupPanelManager.OpenWarningPanel( errorMessage );
			}
		}
	}
	
	
	private		void	onConfirmWarningPanel( BaseEvent _event )
	{
		Panel_Warning.RemoveEventListener( GUIEvent.CONFIRM, onConfirmWarningPanel );
		
		Panel_Warning.AddEventListener( GUIEvent.CLOSE, onCloseWarningPanel );
		Panel_Warning.Dismiss();
		
		// UPDATE makes FriendPanel refetch both lists. The page index is then clamped: 5 friends
		// on page index 1, minus one, gives 1 page, so the index goes to 0.
		DispatchEvent( new BaseEvent( GUIEvent.UPDATE, gameObject ) );
		
		if( m_currentPageIndex >= m_totalPageCount )
			m_currentPageIndex = m_totalPageCount - 1;
	}
	
	private		void	onCloseWarningPanel( BaseEvent _event )
	{
		// Closing the dialog ends the flow; the redraw re-enables the UI that disableUIs turned
		// off.
		Panel_Warning.RemoveEventListener( GUIEvent.CLOSE, onCloseWarningPanel );
		
		updateItemList();
	}
}
