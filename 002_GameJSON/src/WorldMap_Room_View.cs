/*
 * Lists friends' multiplayer rooms in the normal game mode and lets the player join one by tapping
 * it. ShouldEnterScene rebuilds the room list from the lobby every time. With no rooms it shows a
 * dialog and refuses to enter; otherwise it builds a reversed adapter whose click actions join a
 * room by its friend's uid. _ReloadView re-enters this same view with a room list stored in the
 * view data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TOS;

public class WorldMap_Room_View : ListView
{
	public const string		KEY_ROOMS_LIST = "KEY_ROOMS_LIST";
	
	MenuTitleBarSize					_titleSize;
	
	List<MPRoom>						_rooms;
	
	#region ListView

	ListViewAdapter						adapter;
	static float						_storedPosition = 0;
	public static List<Helper>			_friends;
	public static List<Helper>			_guildMenbers;
	public static bool					doInitFrineds;
	public static bool					doInitGuildMenbers;
	
	#endregion

	/// <summary>
	/// Each room entry is keyed by a friend's player uid. playerCount and playerLimit stay 0 unless
	/// set after construction.
	/// </summary>
	public class MPRoom
	{
		Floor _floor;
		public MPGame.GameMode type;
		public int playerCount;
		public int playerLimit;
		public int friendPlayersID;
		bool _isPlaying;
		
		public MPRoom(){}
		
		public MPRoom(MPGame.GameMode type, int uid, bool isPlaying)
		{
			this.type = type;
			this.friendPlayersID = uid;
			this._isPlaying = isPlaying;
		}

		#region Accessors
		public Floor floor
		{
			get { return _floor; }
			set { _floor = value; }
		}

		public bool isPlaying
		{
			get { return _isPlaying; }
			set { _isPlaying = value; }
		}

		#endregion
	}
	
	#region Implemented from View
	
	public override void Setup(View.ViewData data = null) 
	{
		base.Setup(data);
		_rightBtnName = Locale.t("MENU_136");
	}
	
	public override bool ShouldEnterScene() 
	{
		InitRoomList();
		
		// Returning false keeps the view from entering. The dialog's OK button then switches to
		// the multiplayer menu.
		if(_rooms.Count == 0)
		{
			AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
			var dialogBuilder = new DialogBuilder();
 			dialogBuilder.SetTitle(Locale.t("DIALOG_41"), 0.0f, 0.0f);
			dialogBuilder.SetMessage(Locale.t("DIALOG_354"), 0.0f, 0.0f);
			dialogBuilder.AddButton(Locale.t("LABEL_OK"), () =>
			{
				ViewController.SwitchView(ViewIndex.MULTIPLAY_NORMALMENU);
			},false,true,500,false,0,false,false);
			dialogBuilder.Show();
			
			return false;
		}
		
		_titleName = Locale.t("LABEL_536");
		
		_RenewAdapter();		
		// Reversing the adapter puts the last room from the lobby first in the list.
		adapter.Reverse();
		
		listPrefab = ListPrefab.Create(this.transform, (position)=>{
			_storedPosition = position;
		});
		listPrefab.Setup(adapter, ResourcesManager.PrefabLoader.ID.ScrollMenuOptionRoom_Prefab, _storedPosition,false,ScrollAlign.LEFT, 35.0f,false);
		
		return base.ShouldEnterScene();
	}
	
	public void _ReloadView(List<MPRoom> rooms)
	{
		// View data is created when none exists, so the room list always has somewhere to be
		// stored before the switch.
		if(_viewData == null){
			_viewData = new ViewData();
		}
		
		_viewData.setParamObject(KEY_ROOMS_LIST, rooms);
		
		ViewController.SwitchView(this.viewIdentifier, _viewData);
	}
	
	void EnterRoom(int uid)
	{
		MPLobbyLogic.GetInstance().JoinRoom(uid.ToString());
	}

	public override void SetupTitleBar() 
	{
		base.SetupTitleBar();
	}
	
	void _RenewAdapter()
	{
		adapter = new ListViewAdapter();
		foreach(var room in _rooms)
		{
			// The click action plays the click sound and joins using the room's friend uid.
			// EnterRoom passes that uid to the lobby as a decimal string.
			Action onClick = ()=>{
				AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
				EnterRoom(room.friendPlayersID);
			};
			
			adapter.Add(room, onClick);
		}
	}
	
	public override bool ShouldExitScene()
	{
		if(Arrow.instance != null)
			Arrow.instance.Kill();
		return base.ShouldExitScene();
	}

	public override void OnExitDidFinish()
	{
		// Moves the title size object back under this view when one is set.
		if(_titleSize != null)
			_titleSize.transform.parent = this.transform;
		base.OnExitDidFinish();
	}
	
	public override void BackPressed() 
	{
		ViewController.SwitchView(ViewIndex.MULTIPLAY_NORMALMENU);
		AudioController.sfx.Play(SfxId.BACK_PRESS);
		base.BackPressed();
	}

	public override void OnItemTapped(object data, ScrollMenuOption listOption)
	{
		// not handle 
	}

	public override void RightPressed ()
	{
        RandaomJoinMPRoom();
	}
	
	List<SortingOptions.Option> _CreateSortingOptions()
	{
		var options = new List<SortingOptions.Option>();
		return options;
	}
	
	#endregion
	
	public void DummyGetRooms(Action<List<MPRoom>> onSuccess, Action onFailed)
	{
		List<MPRoom> rooms = new List<MPRoom>();
		// Builds three identical rooms in normal mode, all marked playing and all using the first
		// friend's uid, so at least one friend must exist.
		for(int i = 0; i <3; i++)
			rooms.Add(new MPRoom(MPGame.GameMode.Normal,Game.runtimeData.friends[0].uid, true));
		onSuccess(rooms);
	}

	public void InitRoomList(){
		List<MPRoom> serverList = new List<MPRoom>();
		var roomList = MPLobbyLogic.GetInstance().GetFriendRoomListWithGameMode(MPGame.GameMode.Normal);
		// A null or empty lobby list leaves _rooms as a new empty list rather than null.
		// ShouldEnterScene depends on this, since it reads _rooms.Count.
		if(roomList != null && roomList.Count > 0)
		{
			foreach (var iter in roomList) 
			{
				var curRoom = new MPRoom(MPGame.GameMode.Normal, iter.playerUidAsInt, iter.isPlaying);
				serverList.Add(curRoom);  
			}
		}
		_rooms = serverList;
	}
	
	public void UpdateRoomList(){
	}
	
	public void RandaomJoinMPRoom(){
	}
}
