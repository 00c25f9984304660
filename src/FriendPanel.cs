/*
 * Runs a tabbed friends window that fetches the friend list and the waiting list from the web
 * service and hands them to three tab panels: two FriendListPanel tabs and a SearchFriendPanel.
 * While a fetch, inner popup or warning is open, it disables the close button and the unselected
 * tab buttons, then restores them. The tabs drive it with events: SELECTED and COMPLETE for inner
 * popups, START and COMPLETE for a server sync behind the loading panel, and UPDATE for a full
 * refetch.
 */
using UnityEngine;
using System.Collections.Generic;
using SelveLin;

public class FriendPanel : TabPanel
{
	public		FriendsWarningPanel				Panel_Warning;
	public		DataLoadingPanel				Panel_DataLoading;
	
	private		List<AccountFriendInfo>			m_friendInfoList 		= null;
	private		List<AccountFriendInfo>			m_waitFriendInfoList	= null;
	
	protected	override		void	initialize()
	{
		base.initialize();
		
		// This is the same warning panel object FriendListPanel uses. It is dismissed here so it
		// starts hidden.
		Panel_Warning 		= GameObject.Find( "Panel_FriendWarning" ).GetComponent< FriendsWarningPanel >();
		Panel_DataLoading 	= GameObject.Find( "Panel_DataLoading" ).GetComponent< DataLoadingPanel >();
		
		Panel_Warning.Dismiss();
		
		m_friendInfoList 		= new List<AccountFriendInfo>();
		m_waitFriendInfoList 	= new List<AccountFriendInfo>();
		
		disableUIs();
	}
	
	protected	override		void	bringInEnded()
	{
		base.bringInEnded();
		
		// OPEN and CLOSE listeners are swapped in onOpenWarningPanel and onCloseWarningPanel, so
		// only one is attached at a time.
		Panel_Warning.AddEventListener( GUIEvent.OPEN, 	onOpenWarningPanel );
		
		foreach( BasePanel panel in TabPanelList )
		{
			panel.AddEventListener( GUIEvent.SELECTED, 	onOpenInnerPanel );
			panel.AddEventListener( GUIEvent.COMPLETE, 	onCloseInnerPanel );
		}
		
		// Every bring-in refetches both lists from the server.
		requestFriendList();
	}
	
	protected	override		void	dismissStart()
	{
		foreach( BasePanel panel in TabPanelList )
		{
			panel.RemoveEventListener( GUIEvent.SELECTED, 	onOpenInnerPanel );
			panel.RemoveEventListener( GUIEvent.COMPLETE, 	onCloseInnerPanel );
		}
		
		disableUIs();
		
		base.dismissStart();
	}
	
	
	private		void	disableUIs()
	{
	}
	
	private		void		requestFriendList()
	{
		// The selected tab button's collider becomes a trigger and the other tab buttons are
		// disabled. onCloseDataLoadingPanelByFriendList undoes this, and the inner-panel and
		// warning handlers use the same pairing.
		foreach( BaseUIButton btn in RadioButtonList )
		{
			if( btn.IsSelected() )
				btn.collider.isTrigger = true;
			else
				btn.SetEnable( false );
		}
		
		if( Application.internetReachability != NetworkReachability.NotReachable )
		{
			Button_Close.SetEnable( false );
			
			Panel_DataLoading.BringIn();
			
			WebManager.Instance.AddEventListener( GUIEvent.NETWORK_ERROR,	onErrorNetwork );
			WebManager.Instance.AddEventListener( GUIEvent.COMPLETE, 		onCompleteReceiveFriendsData );
			WebManager.Instance.SendToWeb( WebPacketFactory.CreateGetFriendList ( UserDataManager.Instance.GetAccountSeq(),
																					UserDataManager.Instance.GetCertificationKey(), false ), false, false );
		}
		else
			WorldMapGUIManager.Instance.PopupPanelManager.OpenDiscardNetwork();
	}
	

	private		void		onErrorNetwork( BaseEvent _event )
	{
		WebManager.Instance.RemoveEventListener( GUIEvent.NETWORK_ERROR, 	onErrorNetwork );
		// Clears all WebManager listeners, including the COMPLETE handler for the list reply.
		WebManager.Instance.RemoveAllEventListener();
		
		WorldMapGUIManager.Instance.PopupPanelManager.OpenDiscardNetwork();
	}
	
	private		void		onCompleteReceiveFriendsData( BaseEvent _event )
	{
		WebManager.Instance.RemoveEventListener( GUIEvent.NETWORK_ERROR, 	onErrorNetwork );
		WebManager.Instance.RemoveEventListener( GUIEvent.COMPLETE, 		onCompleteReceiveFriendsData );
		
		Button_Close.SetEnable( true );
		
		int		get_friend_list_error_cd 	= WebResultFactory.GetErrorCode( WebManager.Instance.GetHashtableResultData(), "tGetFriendList", 0 );
		// The reply has two result sections under one key: index 0 for friends and index 1 for
		// waiting requests.
		int		get_receive_list_error_cd 	= WebResultFactory.GetErrorCode( WebManager.Instance.GetHashtableResultData(), "tGetFriendList", 1 );
		
		// Succeeds when either section reports 0. The result then holds the friend list at index 0
		// and the waiting list at index 1.
		if( WebManager.Instance.GetHashtableResultData() != null && ( get_friend_list_error_cd == 0 || get_receive_list_error_cd == 0 ) )
		{
			List< List< AccountFriendInfo > >	result = WebResultFactory.CreateFriendInfoList( WebManager.Instance.GetHashtableResultData() );
			
			m_friendInfoList 		= result[ 0 ];
			m_waitFriendInfoList	= result[ 1 ];
			
			bool alarm=false;
			// Any waiting request lights the friend alarm on the world map and on the second tab
			// button.
			if(m_waitFriendInfoList.Count > 0)
				alarm = true;
			WorldMapGUIManager.Instance.SetFriendButtonAlarm(alarm);
			
			(RadioButtonList[1] as AlarmableUIButton).SetAlram(alarm, false);
			
		}
		else
		{
			if( get_friend_list_error_cd == (int)WebErrorCode.MESSAGE )
			{
				string 			errorMessage 	= WebResultFactory.GetErrorMessage( WebManager.Instance.GetHashtableResultData(), "tGetFriendList", 0 );

				WorldMapGUIManager.Instance.PopupPanelManager.OpenWarningPanel( errorMessage );
			}
		}
		
		( TabPanelList[ 0 ] as FriendListPanel ).SetFriendList( m_friendInfoList );
		( TabPanelList[ 1 ] as FriendListPanel ).SetFriendList( m_waitFriendInfoList );
		
		( TabPanelList[ 2 ] as SearchFriendPanel ).SetFriendLists( m_friendInfoList, m_waitFriendInfoList );
		
		// The tab lists are pushed whether or not the request succeeded, so on failure the tabs
		// keep the previous lists (empty on first load). The tabs are redrawn only after the
		// loading panel closes.
		Panel_DataLoading.AddEventListener( GUIEvent.CLOSE, onCloseDataLoadingPanelByFriendList );
		Panel_DataLoading.Dismiss();
	}
	
	private		void	onCloseDataLoadingPanelByFriendList( BaseEvent _event )
	{
		Panel_DataLoading.RemoveEventListener( GUIEvent.CLOSE, onCloseDataLoadingPanelByFriendList );
		
		foreach( BaseUIButton btn in RadioButtonList )
		{
			if( btn.IsSelected() )
				btn.collider.isTrigger = false;
			else
			{
				btn.SetEnable( true );
				btn.Image_Label.SetLabelState( LabelState.Disable );
			}	
		}
		
		foreach( BasePanel panel in TabPanelList )
		{
			if( panel.IsEnable() )
			{
				// An open tab is dismissed and then brought back in by onClosePanel, so its
				// bringInEnded runs again and it redraws from the new list.
				panel.AddEventListener( GUIEvent.CLOSE, onClosePanel );
				panel.Dismiss();
			}
			
			// START and UPDATE are attached only after a fetch finishes, so a tab cannot start a
			// sync while the lists are loading.
			panel.AddEventListener( GUIEvent.START, onStartSyncToServer );
			panel.AddEventListener( GUIEvent.UPDATE, onUpdatePanel );
		}
	}
	
	private		void	onOpenInnerPanel( BaseEvent _event )
	{
		Button_Close.SetEnable( false );
		
		foreach( BaseUIButton btn in RadioButtonList )
		{
			if( btn.IsSelected() )
				btn.collider.isTrigger = true;
			else
				btn.SetEnable( false );
		}
	}
	
	private		void	onCloseInnerPanel( BaseEvent _event )
	{
		Button_Close.SetEnable( true );
		
		foreach( BaseUIButton btn in RadioButtonList )
		{
			if( btn.IsSelected() )
				btn.collider.isTrigger = false;
			else
			{
				btn.SetEnable( true );
				btn.Image_Label.SetLabelState( LabelState.Disable );
			}	
		}
	}
	
	private		void	onOpenWarningPanel( BaseEvent _event )
	{
		Panel_Warning.RemoveEventListener( GUIEvent.OPEN, 	onOpenWarningPanel );
		
		Panel_Warning.AddEventListener( GUIEvent.CLOSE, 	onCloseWarningPanel );
		
		Button_Close.SetEnable( false );	
		
		foreach( BaseUIButton btn in RadioButtonList )
		{
			if( btn.IsSelected() )
				btn.collider.isTrigger = true;
			else
				btn.SetEnable( false );
		}
	}
	
	private		void	onCloseWarningPanel( BaseEvent _event )
	{
		Panel_Warning.RemoveEventListener( GUIEvent.CLOSE, 	onCloseWarningPanel );
		
		Panel_Warning.AddEventListener( GUIEvent.OPEN, 	onOpenWarningPanel );
		
		Button_Close.SetEnable( true );
		
		foreach( BaseUIButton btn in RadioButtonList )
		{
			if( btn.IsSelected() )
				btn.collider.isTrigger = false;
			else
			{
				btn.SetEnable( true );
				btn.Image_Label.SetLabelState( LabelState.Disable );
			}	
		}
	}
	
	private		void	onStartSyncToServer( BaseEvent _event )
	{
		Panel_DataLoading.BringIn();
		
		Button_Close.SetEnable( false );
		
		foreach( BasePanel panel in TabPanelList )
		{
			// During a sync START and UPDATE are detached from every tab, and only the panel that
			// sent START gets a COMPLETE listener.
			panel.RemoveEventListener( GUIEvent.START, onStartSyncToServer );
			panel.RemoveEventListener( GUIEvent.UPDATE, onUpdatePanel );
			
			if( panel.gameObject == _event.GetTarget() )
				panel.AddEventListener( GUIEvent.COMPLETE, onCompleteSyncToServer );
		}
	}
	
	private		void	onCompleteSyncToServer( BaseEvent _event )
	{
		Panel_DataLoading.Dismiss();
		
		Button_Close.SetEnable( true );
		
		foreach( BasePanel panel in TabPanelList )
		{
			if( panel.gameObject == _event.GetTarget() )
				panel.RemoveEventListener( GUIEvent.COMPLETE, onCompleteSyncToServer );

			// Once the sync ends, every tab can start a sync or request a refetch again.
			panel.AddEventListener( GUIEvent.START, onStartSyncToServer );
			panel.AddEventListener( GUIEvent.UPDATE, onUpdatePanel );
		}
	}
	
	private		void	onUpdatePanel( BaseEvent _event )
	{
		Button_Close.SetEnable( false );
		
		foreach( BasePanel panel in TabPanelList )
		{
			// Listeners are detached before refetching; onCloseDataLoadingPanelByFriendList
			// attaches them again.
			panel.RemoveEventListener( GUIEvent.START, onStartSyncToServer );
			panel.RemoveEventListener( GUIEvent.UPDATE, onUpdatePanel );
		}
		
		requestFriendList();
	}

	private		void	onClosePanel( BaseEvent _event )
	{
		GameObject		target = _event.GetTarget();
		
		// The closed panel's CLOSE listener is removed and the panel is brought straight back in.
		if( target != null )
		{
			BasePanel		panel = target.GetComponent< BasePanel >();
			panel.RemoveEventListener( GUIEvent.CLOSE, 	onClosePanel );
			panel.BringIn();
		}
	}
}
