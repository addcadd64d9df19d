/*
 * Game mode for the hall. The gameState setter drives background music, and on return to the hall
 * it clears the room id, uses a pending invite and checks for a config update. Backend
 * notifications for invites, rank changes, last-room answers, restored link scenes and config
 * updates are subscribed in OnEnable and unsubscribed in OnDisable. autoEnterRoom marks that
 * automatic room re-entry has been settled, and AutoEnterRoom chooses between a linked room,
 * asking the server for the last room, or nothing.
 */
using SimpleJSON;
using System;
using UnityEngine;
using protocol.v2;

public class WorldMode : GameMode
{
	/// <summary>
	/// The initial value is set without running ChangeGameState.
	/// </summary>
	private GameState _gameState = GameState.InTheHall;

	public bool isInvite;

	public string inviteCode = string.Empty;

	public int inviteRoomID;

	private InviteFriendToRoomNotify inviteFriendToRoomNotify;

	public bool autoEnterRoom;

	public bool showSituationalDialogue;

	public Action<MoldType> openLastUIEvent;

	private AudioClip nightBackgroundSound;

	public GameState gameState
	{
		get
		{
			return _gameState;
		}
		set
		{
			_gameState = value;
			// This runs on every assignment, even an unchanged value, so setting InTheHall again
			// replays the music and invite steps.
			ChangeGameState();
		}
	}

	public override void PlayBackgroundMusic(bool start, string musicName)
	{
		base.PlayBackgroundMusic(start, musicName);
		if (start)
		{
			// M_P2 uses the clip loaded in InitData, which Start runs only after its own music
			// call.
			if (musicName.Equals("M_P2"))
			{
				GameMode.currentBackgroundMusic = AudioManager.PlayCycle(nightBackgroundSound);

			}
			else
			{
                GameMode.currentBackgroundMusic = AudioManager.PlayCycle(musicName);
			}
		}
	}

	private void ChangeGameState()
	{
		if (gameState == GameState.InTheHall)
		{
			GameManager.Instance.StaticVarManager.roomID = 0;
			// Music is on when the setting is missing or equal to 1; any other value turns it off.
			if (DataPool.Instance.clientSetting["settingBackgroundMusic"] == null || DataPool.Instance.clientSetting["settingBackgroundMusic"].AsInt == 1)
			{
				PlayBackgroundMusic(true, "M_M5");
			}
			else
			{
				PlayBackgroundMusic(false, string.Empty);
			}
			if (isInvite)
			{
				// The flag is cleared before the request, so an invite is used once.
				isInvite = false;
				GameBackend.EnterRoomRequest(inviteRoomID, inviteCode);
			}
			// A pending config update is offered on each return to the hall.
			OnUpdateConfigNotifyEvent();
		}
		else
		{
            PlayBackgroundMusic(false, string.Empty);
		}
	}

	public void LoadLastUI(MoldType moldType)
	{
		if (openLastUIEvent != null)
		{
			openLastUIEvent(moldType);
		}
	}

	public override void Start()
	{
		Resources.UnloadUnusedAssets();
		if (DataPool.Instance.clientSetting["settingBackgroundMusic"] == null || DataPool.Instance.clientSetting["settingBackgroundMusic"].AsInt == 1)
		{
			PlayBackgroundMusic(true, "M_M5");
		}
		else
		{
			PlayBackgroundMusic(false, "M_M5");
		}
		MainUI.ShowUI(MoldType.None);
		InitData();
	}

	private void InitData()
	{
		nightBackgroundSound = Resources.Load<AudioClip>("Music/M_P2");
	}

	public override void OnEnable()
	{
		GameBackend.inviteFriendToRoomNotifyEvent += OnInviteFriendToRoomNotifyEvent;
		GameBackend.logoutWorldEvent += OnLogoutWorldEvent;
		GameBackend.updateDanScoreEvent += OnUpdateDanScoreEvent;
		GameBackend.getLastRoomAnswerEvent += OnGetLastRoomAnswerEvent;
		MobLinkManager.restoreSceneEvent += OnRestoreSceneEvent;
		GameBackend.updateConfigNotifyEvent += OnUpdateConfigNotifyEvent;
	}

	public override void OnDisable()
	{
		GameBackend.inviteFriendToRoomNotifyEvent -= OnInviteFriendToRoomNotifyEvent;
		GameBackend.logoutWorldEvent -= OnLogoutWorldEvent;
		GameBackend.updateDanScoreEvent -= OnUpdateDanScoreEvent;
		GameBackend.getLastRoomAnswerEvent -= OnGetLastRoomAnswerEvent;
		MobLinkManager.restoreSceneEvent -= OnRestoreSceneEvent;
		GameBackend.updateConfigNotifyEvent -= OnUpdateConfigNotifyEvent;
	}

	private void OnUpdateConfigNotifyEvent()
	{
		if (!GameManager.Instance.StaticVarManager.isNeedUpdateConfig)
		{
			return;
		}
		// While a match is running in the room (process not 0) the prompt waits; returning to the
		// hall calls this again.
		if (gameState == GameState.InTheRoom)
		{
			RoomUI topUI = GameManager.Instance.GUIManager.GetTopUI<RoomUI>();
			if (topUI != null && topUI.roomInfo.baseInfo.process != 0)
			{
				return;
			}
		}
		UpdateConfig();
	}

	private void OnGetLastRoomAnswerEvent(GetLastRoomAnswer obj)
	{
		// This only acts when the server reports a running room and automatic entry has not been
		// settled yet.
		if (obj.room != null && obj.room.process != 0 && !autoEnterRoom)
		{
			for (int i = 0; i < obj.room.sit.Count; i++)
			{
				if (obj.room.sit[i].key != DataPool.Instance.LocalUID)
				{
					continue;
				}
				// Looks up the local player's seat. A value of 1 asks before entering, since the
				// player has died this round; any other value re-enters at once and returns.
				if (obj.room.sit[i].value == 1)
				{
					MessageBox.MsgBox(L10N.Localize("你本次对局已死亡，是否进入"), string.Empty, true, delegate(bool sure)
					{
						if (sure)
						{
							autoEnterRoom = true;
							GameBackend.EnterRoomRequest(obj.room.roomId);
						}
					});
				}
				else
				{
					autoEnterRoom = true;
					GameBackend.EnterRoomRequest(obj.room.roomId);
					return;
				}
			}
		}
		// Reached in every case except the direct re-entry, so one answer settles automatic entry
		// even when the player declines.
		autoEnterRoom = true;
	}

	private void OnRestoreSceneEvent()
	{
		if (gameState == GameState.InTheHall)
		{
			GameBackend.EnterRoomRequest(MobLinkManager.GetInstance().roomid);
		}
		// The link is cleared whether or not it was used, so it is handled only once.
		MobLinkManager.GetInstance().roomid = -1;
	}

	private void OnUpdateDanScoreEvent(int lastScore)
	{
		SystemSettingConfig.RankSeasonConfig.RankDanInfo currentRankDanInfo = GameManager.Instance.ConfigManager.SystemSettingConfig.rankSeasonConfig.GetCurrentRankDanInfo(DataPool.Instance.localPlayer.seasonScore);
		SystemSettingConfig.RankSeasonConfig.RankDanInfo lastRankDanInfo = GameManager.Instance.ConfigManager.SystemSettingConfig.rankSeasonConfig.GetCurrentRankDanInfo(lastScore);
		// A lastScore of -1 asks for a season check. The first run only records nowSeasonKey. A
		// new season records the key and shows the inherit screen. The same season falls through
		// to the normal comparison.
		if (lastScore == -1)
		{
			if (DataPool.Instance.clientSetting["currentSeason"] == null)
			{
				DataPool.Instance.clientSetting["currentSeason"] = GameManager.Instance.ConfigManager.SystemSettingConfig.rankSeasonConfig.nowSeasonKey;
				GameBackend.RequestSaveClientSettings(DataPool.Instance.clientSetting.ToString());
				return;
			}
			if (DataPool.Instance.clientSetting["currentSeason"].Value != GameManager.Instance.ConfigManager.SystemSettingConfig.rankSeasonConfig.nowSeasonKey)
			{
				DataPool.Instance.clientSetting["currentSeason"] = GameManager.Instance.ConfigManager.SystemSettingConfig.rankSeasonConfig.nowSeasonKey;
				GameBackend.RequestSaveClientSettings(DataPool.Instance.clientSetting.ToString());
				DanUpgradeUI.ShowUI(currentRankDanInfo, lastRankDanInfo, DanUpgradeUI.ShowType.inherit);
				return;
			}
		}
		// A change of dan shows an upgrade when the score rose and a downgrade otherwise. Example:
		// 900 going to 1200 across a dan boundary shows the upgrade.
		if (currentRankDanInfo.key != lastRankDanInfo.key)
		{
			if (DataPool.Instance.localPlayer.seasonScore > lastScore)
			{
				DanUpgradeUI.ShowUI(currentRankDanInfo, lastRankDanInfo, DanUpgradeUI.ShowType.Upgrade);
			}
			else
			{
				DanUpgradeUI.ShowUI(currentRankDanInfo, lastRankDanInfo, DanUpgradeUI.ShowType.downgrading);
			}
		}
	}

	private void OnInviteFriendToRoomNotifyEvent(InviteFriendToRoomNotify obj)
	{
		// Invites only prompt in the hall and only from a listed friend; all others are dropped.
		if (gameState == GameState.InTheHall)
		{
            FriendData friendData = DataPool.Instance.FriendDataList().Find((FriendData info) => info.uid == obj.fromUid);
            if (friendData != null)
			{
				MessageBox.MsgBox(string.Format("你的好友{0}邀请你进入房间", friendData.name), null, true, delegate(bool sure)
				{
					if (sure)
					{
						GameBackend.EnterRoomRequest(obj.roomId, obj.inviteCode);
					}
				});
			}
		}
	}

	/// <summary>
	/// Stored here and used the next time gameState becomes InTheHall.
	/// </summary>
	public void SetInviteOrFollow(bool _isInvite, int _inviteRoomID, string _inviteCode)
	{
		isInvite = _isInvite;
		inviteCode = _inviteCode;
		inviteRoomID = _inviteRoomID;
	}

	/// <summary>
	/// Returns true when the mode has no entry config or its unlock condition holds. Otherwise it
	/// shows the unlock text and returns false.
	/// </summary>
	public bool EnterOrCreateRoom(MoldType moldType)
	{
		SystemSettingConfig.EnterRoomConfig.EnterRoomData enterRoomDataByMoldType = GameManager.Instance.ConfigManager.SystemSettingConfig.enterRoomConfig.GetEnterRoomDataByMoldType(moldType);
		if (enterRoomDataByMoldType == null)
		{
			return true;
		}
		if (ConditionManager.Instance.TestCondition(enterRoomDataByMoldType.deblockingCon))
		{
			return true;
		}
		MessageBox.Prompt(GameManager.Instance.ConfigManager.SystemSettingConfig.enterRoomConfig.GetEnterRoomDataByMoldType(moldType).deblockingDes);
		return false;
	}

	public void AutoEnterRoom()
	{
		// A value of -1 means no room is waiting from a link.
		if (MobLinkManager.GetInstance().roomid != -1)
		{
			GameBackend.EnterRoomRequest(MobLinkManager.GetInstance().roomid);
			MobLinkManager.GetInstance().roomid = -1;
		}
		else if (DataPool.Instance.localPlayer.lastRoomId != 0)
		{
			GameBackend.GetLastRoomRequest();
		}
		else
		{
			GameMode.currentMode.GetWorldMode().autoEnterRoom = true;
		}
	}

	public void UpdateConfig()
	{
		MessageBox.MsgBox(L10N.Localize("有新配置需要更新,点击更新吧！"), string.Empty, false, delegate(bool sure)
		{
			if (sure)
			{
				// The flag is cleared only on confirm, before logging out, clearing the game and
				// reloading the start scene.
				GameManager.Instance.StaticVarManager.isNeedUpdateConfig = false;
				PlatformManager.Current.Logout();
				GameManager.Instance.Clear();
				LoadingIndicator.Show();
				StreamingSceneManager.LoadingScene("start");
			}
		});
	}
}
