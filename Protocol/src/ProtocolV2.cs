// The game's network protocol (protocol.v2) as protobuf-net contracts; members are the ones the client uses.
using System.Collections.Generic;
using ProtoBuf;

namespace protocol.v2
{
    /// <summary>
    /// Contract classes with no members encode to zero bytes. When reading, protobuf skips any
    /// field a class doesn't declare, so the server can send more than these classes hold.
    /// </summary>
    [ProtoContract] public class AlertNotify { }
    /// <summary>
    /// An enum goes on the wire as its number. An absent enum field reads as 0, which is None here.
    /// </summary>
    [ProtoContract] public enum AlertType { None = 0 }
    [ProtoContract] public class ApplyFriendAnswer { }
    /// <summary>
    /// ApplyFriendInfo has the same tags and types as FriendInfo, so one message's bytes decode as
    /// the other. Tags are the wire identity: renaming a field is harmless, but renumbering breaks
    /// the exchange with the server.
    /// </summary>
    [ProtoContract]
    public class ApplyFriendInfo
    {
        [ProtoMember(1)] public long uid;
        [ProtoMember(2)] public string name;
        /// <summary>
        /// equips is a nested message and stays null when the sender leaves it out, unlike the list
        /// fields, which start empty.
        /// </summary>
        [ProtoMember(3)] public EquipInfo equips;
        [ProtoMember(4)] public int vipLevel;
        [ProtoMember(5)] public int seasonScore;
    }
    [ProtoContract] public class ApplyFriendRequst { }
    [ProtoContract] public enum ApplyFriendType { None = 0 }
    /// <summary>
    /// Only the numbers travel. PlayerModifyAttribAnswer.type carries one of them, e.g. 5 selects
    /// vipLevel, so existing values must keep their numbers.
    /// </summary>
    [ProtoContract] public enum AttribType { None = 0, seasonScore = 1, money = 2, gold = 3, rechargeNum = 4, vipLevel = 5, wallet = 6 }
    [ProtoContract]
    public class BaseRoomInfo
    {
        [ProtoMember(1)] public int roomId;
        [ProtoMember(2)] public int process;
        /// <summary>
        /// A repeated field decodes by appending each entry to this list. Starting it empty means a
        /// room with no entries reads as an empty list, not null.
        /// </summary>
        [ProtoMember(3)] public List<IntIntME> sit = new List<IntIntME>();
    }
    [ProtoContract] public class BeginGameNotify { }
    [ProtoContract] public enum BoundAcountType { None = 0 }
    [ProtoContract] public class CareerInfo { }
    [ProtoContract] public class ChangeProcessTimeNofify { }
    [ProtoContract] public class ChangeReadyNotify { }
    [ProtoContract] public class ChangeReadyRequest { }
    [ProtoContract] public class ClientSettingSaveAnswer { }
    [ProtoContract]
    public class ClientSettingSaveRequest
    {
        [ProtoMember(1)] public string setting;
    }
    [ProtoContract] public enum ClientShowType { None = 0 }
    [ProtoContract] public enum CommandID { None = 0 }
    [ProtoContract] public class CoordinateInfo { }
    [ProtoContract] public class CreateMatchRoomInfo { }
    [ProtoContract] public class CreateRoleAnswer { }
    [ProtoContract] public enum CreateRoleErrorCode { None = 0 }
    [ProtoContract] public class CreateRoleRequest { }
    [ProtoContract] public class CreateRoomAnswer { }
    [ProtoContract] public class CreateRoomRequest { }
    [ProtoContract] public class DeleteFreindInfoNotify { }
    [ProtoContract] public class DeleteFriendAnswer { }
    [ProtoContract] public class DeleteFriendRequst { }
    [ProtoContract] public class DeleteMailAnswer { }
    [ProtoContract] public class DeleteMailRequest { }
    [ProtoContract] public class DoClientMacrosNotify { }
    [ProtoContract] public class DynamicRoomInfo { }
    [ProtoContract] public class DynamicVars { }
    [ProtoContract] public class EndGameNotify { }
    [ProtoContract]
    public class EnterRoomAnswer
    {
        [ProtoMember(1)] public int state;
        /// <summary>
        /// room is a RoomInfo, which wraps BaseRoomInfo one level deeper than
        /// GetLastRoomAnswer.room does.
        /// </summary>
        [ProtoMember(2)] public RoomInfo room;
    }
    [ProtoContract] public class EnterRoomNotify { }
    [ProtoContract]
    public class EnterRoomRequest
    {
        /// <summary>
        /// roomId and inviteCode have the same types as tags 2 and 3 of InviteFriendToRoomNotify,
        /// so an invitation's two values fit this request directly.
        /// </summary>
        [ProtoMember(1)] public int roomId;
        [ProtoMember(2)] public string inviteCode;
    }
    [ProtoContract] public class EnterWorldAnswer { }
    [ProtoContract]
    public class EquipInfo
    {
        /// <summary>
        /// equipMap models a map as repeated key/value pairs. Being a list, it keeps the order and
        /// any repeated keys exactly as they were received.
        /// </summary>
        [ProtoMember(1)] public List<IntStrME> equipMap = new List<IntStrME>();
    }
    [ProtoContract] public class ExecGameNotify { }
    [ProtoContract] public class ExitRoomAnswer { }
    [ProtoContract] public class ExitRoomNotify { }
    [ProtoContract] public class ExitRoomRequest { }
    [ProtoContract] public enum FriendAttribType { None = 0 }
    [ProtoContract] public class FriendAttriChangeNotify { }
    [ProtoContract] public class FriendExecRequest { }
    [ProtoContract]
    public class FriendInfo
    {
        [ProtoMember(1)] public long uid;
        [ProtoMember(2)] public string name;
        [ProtoMember(3)] public EquipInfo equips;
        [ProtoMember(4)] public int vipLevel;
        /// <summary>
        /// seasonScore is tag 5 here and in ApplyFriendInfo, while RemotePlayerInfo uses tag 5 for
        /// rankingVal.
        /// </summary>
        [ProtoMember(5)] public int seasonScore;
    }
    [ProtoContract] public class GameBaseReportInfo { }
    [ProtoContract] public class GameReportInfo { }
    [ProtoContract] public class GameRondaData { }
    [ProtoContract] public class GetAllMailItemAnswer { }
    [ProtoContract] public class GetAllMailItemRequest { }
    [ProtoContract] public class GetDetailReportAnswer { }
    [ProtoContract] public class GetDetailReportRequest { }
    [ProtoContract]
    public class GetLastRoomAnswer
    {
        /// <summary>
        /// Unlike EnterRoomAnswer, this room is a BaseRoomInfo directly; it reads as null when the
        /// field is absent.
        /// </summary>
        [ProtoMember(1)] public BaseRoomInfo room;
    }
    [ProtoContract] public class GetLastRoomRequest { }
    [ProtoContract] public class GetMailItemAnswer { }
    [ProtoContract] public class GetMailItemRequest { }
    [ProtoContract] public class GetMailListAnswer { }
    [ProtoContract] public class GetMailListRequest { }
    [ProtoContract] public class GetNowProcessInfoRequest { }
    [ProtoContract]
    public class GetRankByPageAnswer
    {
        /// <summary>
        /// id, type and page repeat GetRankByPageRequest's three fields under the same tags 1 to 3,
        /// so an answer carries the query it belongs to.
        /// </summary>
        [ProtoMember(1)] public string id;
        [ProtoMember(2)] public int type;
        [ProtoMember(3)] public int page;
        [ProtoMember(4)] public long upTime;
        [ProtoMember(5)] public List<RemotePlayerInfo> players = new List<RemotePlayerInfo>();
        /// <summary>
        /// self is a nested message, so an answer without it reads as null. That is distinct from a
        /// present SelfRankInfo whose selfRank is 0.
        /// </summary>
        [ProtoMember(6)] public SelfRankInfo self;
        [ProtoMember(7)] public int maxSize;
    }
    [ProtoContract]
    public class GetRankByPageRequest
    {
        [ProtoMember(1)] public string id;
        [ProtoMember(2)] public int type;
        [ProtoMember(3)] public int page;
    }
    [ProtoContract] public class getRemotePlayerInfosAnswer { }
    [ProtoContract] public class getRemotePlayerInfosRequest { }
    [ProtoContract] public class GetReportListAnswer { }
    [ProtoContract] public class GetReportListRequest { }
    [ProtoContract] public class GetRoomAnswer { }
    [ProtoContract] public class GetRoomInfoAnswer { }
    [ProtoContract] public class GetRoomInfoRequest { }
    [ProtoContract] public class GetRoomRequest { }
    [ProtoContract] public class GetRoomsAnswer { }
    [ProtoContract] public class GetRoomsByIdsAnswer { }
    [ProtoContract] public class GetRoomsByIdsRequest { }
    [ProtoContract] public class GetRoomsRequest { }
    [ProtoContract] public class GetShiftsMICAnswer { }
    [ProtoContract] public class GetShiftsMICRequest { }
    [ProtoContract] public class GetSpectatorAnswer { }
    [ProtoContract] public class GetSpectatorRequest { }
    [ProtoContract] public class HandleApplyFriendAnswer { }
    [ProtoContract] public class HandleApplyFriendRequst { }
    [ProtoContract] public enum HandleApplyFriendType { None = 0 }
    [ProtoContract] public class intBoolME { }
    [ProtoContract]
    public class IntIntME
    {
        /// <summary>
        /// A general int/int pair; BaseRoomInfo.sit and WorldInfoProto.quests are both lists of
        /// these.
        /// </summary>
        [ProtoMember(1)] public int key;
        [ProtoMember(2)] public int value;
    }
    [ProtoContract]
    public class IntStrME
    {
        /// <summary>
        /// The int/string pair that EquipInfo.equipMap is made of.
        /// </summary>
        [ProtoMember(1)] public int key;
        [ProtoMember(2)] public string value;
    }
    [ProtoContract] public class InviteFriendToRoomAnswer { }
    [ProtoContract] public class InviteFriendToRoomByPushAnswer { }
    [ProtoContract] public class InviteFriendToRoomByPushRequst { }
    [ProtoContract]
    public class InviteFriendToRoomNotify
    {
        /// <summary>
        /// fromUid is a long, like every uid field in these messages.
        /// </summary>
        [ProtoMember(1)] public long fromUid;
        [ProtoMember(2)] public int roomId;
        [ProtoMember(3)] public string inviteCode;
    }
    [ProtoContract] public class InviteFriendToRoomRequst { }
    [ProtoContract] public enum InviteFriendType { None = 0 }
    [ProtoContract] public class JobDataNotify { }
    [ProtoContract] public class LeaveSitNotify { }
    [ProtoContract] public class LeaveSitRequest { }
    [ProtoContract]
    public class LocalPlayerInfo
    {
        [ProtoMember(1)] public EquipInfo equips;
        [ProtoMember(2)] public int sex;
        [ProtoMember(3)] public string name;
        /// <summary>
        /// money, gold, wallet, rechargeNum, vipLevel and seasonScore have the names of AttribType
        /// 2, 3, 6, 4, 5 and 1. A PlayerModifyAttribAnswer carries a new value for one of them.
        /// </summary>
        [ProtoMember(4)] public int money;
        [ProtoMember(5)] public int gold;
        [ProtoMember(6)] public int wallet;
        [ProtoMember(7)] public int vipLevel;
        [ProtoMember(8)] public int rechargeNum;
        [ProtoMember(9)] public int seasonScore;
        /// <summary>
        /// An int that reads as 0 when the server leaves it out.
        /// </summary>
        [ProtoMember(10)] public int lastRoomId;
        /// <summary>
        /// uid is tag 11 here, while the other player messages put uid at tag 1; tags, not
        /// declaration order, decide the layout.
        /// </summary>
        [ProtoMember(11)] public long uid;
    }
    [ProtoContract]
    public class LoginAnswer
    {
        /// <summary>
        /// isSuccess reads as false when the field is absent, so an answer that omits it counts as
        /// a failure.
        /// </summary>
        [ProtoMember(1)] public bool isSuccess;
        /// <summary>
        /// worldInfo stays null when absent, so readers of a failed login must not assume it is
        /// there.
        /// </summary>
        [ProtoMember(2)] public WorldInfoProto worldInfo;
        [ProtoMember(3)] public string refreshToken;
    }
    [ProtoContract]
    public class LoginRequest
    {
        [ProtoMember(1)] public string para;
        [ProtoMember(2)] public string ext;
        [ProtoMember(3)] public string channel;
    }
    [ProtoContract] public enum LoginState { None = 0 }
    [ProtoContract] public class MailContentInfo { }
    [ProtoContract] public class MailHeadInfo { }
    [ProtoContract] public class MailInfo { }
    [ProtoContract] public class MarqueeInfoNotify { }
    [ProtoContract] public class MatchingRoomNotify { }
    [ProtoContract] public class MatchingRoomRequest { }
    [ProtoContract] public class MatchingStateChangeNotify { }
    [ProtoContract] public class MatchingStateChangeRequest { }
    [ProtoContract] public class MatchingSuccessNotify { }
    /// <summary>
    /// QuikEnterRoomRequest sends these as numbers 1 to 4. RoomRecommendAnswer carries the same
    /// kind of value as a plain int.
    /// </summary>
    [ProtoContract] public enum MoldType { None = 0, Six_Novice = 1, Nine_Novice = 2, Twelve_Standard = 3, Twelve_Superior = 4 }
    [ProtoContract] public enum MsgType { None = 0, ACTIVITY = 1 }
    [ProtoContract]
    public class NewApplyFreindInfoNotify
    {
        [ProtoMember(1)] public ApplyFriendInfo info;
    }
    [ProtoContract] public class NewFreindInfoNotify { }
    [ProtoContract]
    public class NewMsgTypeCountNotify
    {
        /// <summary>
        /// Also used as the element type of WorldInfoProto.msgCounts, so the same pair of type and
        /// count arrives both at login and as a notify.
        /// </summary>
        [ProtoMember(1)] public MsgType type;
        [ProtoMember(2)] public int count;
    }
    [ProtoContract] public class OnlineSyncNotify { }
    [ProtoContract]
    public class OriginalItemInfo
    {
        /// <summary>
        /// OriginalItemInfo names an item by code with a day count. RealItemInfo has an id as well
        /// as a code, and a long validityTime in place of day.
        /// </summary>
        [ProtoMember(1)] public string code;
        [ProtoMember(2)] public int count;
        [ProtoMember(3)] public int day;
    }
    [ProtoContract] public class PeriodCounterItemInfo { }
    [ProtoContract] public class PlayerApplyFreindInfoSync { }
    [ProtoContract] public class PlayerboundAcountAnswer { }
    [ProtoContract] public class PlayerboundAcountRequst { }
    [ProtoContract]
    public class PlayerBuyItemAnswer
    {
        /// <summary>
        /// Like every bool here, isSuccess reads as false when absent.
        /// </summary>
        [ProtoMember(1)] public bool isSuccess;
    }
    [ProtoContract]
    public class PlayerBuyItemRequest
    {
        /// <summary>
        /// money and gold are plain ints beside the list; absent values read as 0, so an unset
        /// amount and 0 read the same.
        /// </summary>
        [ProtoMember(1)] public List<OriginalItemInfo> items = new List<OriginalItemInfo>();
        [ProtoMember(2)] public int money;
        [ProtoMember(3)] public int gold;
    }
    [ProtoContract]
    public class PlayerChangeEquipAnswer
    {
        [ProtoMember(1)] public bool isSuccess;
        [ProtoMember(2)] public EquipInfo equip;
    }
    [ProtoContract]
    public class PlayerChangeEquipNotify
    {
        [ProtoMember(1)] public EquipInfo equip;
    }
    [ProtoContract]
    public class PlayerChangeEquipRequest
    {
        [ProtoMember(1)] public EquipInfo equip;
    }
    [ProtoContract] public class PlayerChangeMyPhotoStateRequst { }
    [ProtoContract] public class PlayerChangeRoleCdInfoNotify { }
    [ProtoContract] public class PlayerCheckFinishPayRequest { }
    [ProtoContract] public class PlayerClientOperateRequst { }
    [ProtoContract] public class PlayerCounterChangeNotify { }
    [ProtoContract] public class PlayerEditInformationAnswer { }
    [ProtoContract] public class PlayerEditInformationRequest { }
    [ProtoContract] public class PlayerEndSpeakNotify { }
    [ProtoContract] public class PlayerEndSpeakRequest { }
    [ProtoContract] public class PlayerExchangeGiftBagAnswer { }
    [ProtoContract] public class PlayerExchangeGiftBagRequst { }
    [ProtoContract] public class PlayerExecAnswer { }
    [ProtoContract] public class PlayerExecNotify { }
    [ProtoContract] public class PlayerExecRequest { }
    [ProtoContract] public class PlayerFinishTaskAnswer { }
    [ProtoContract] public class PlayerFinishTaskNotify { }
    [ProtoContract] public class PlayerFinishTaskRequst { }
    [ProtoContract] public class PlayerFreindInfoSync { }
    [ProtoContract] public class PlayerGameRondaDataNotify { }
    /// <summary>state: the quest's Quest.State after the claim.</summary>
    [ProtoContract]
    public class PlayerGetCompetitionAwardAnswer
    {
        [ProtoMember(1)] public int taskId;
        [ProtoMember(2)] public int state;
    }
    [ProtoContract]
    public class PlayerGetCompetitionAwardRequst
    {
        /// <summary>
        /// The answer carries a taskId under the same tag 1. The name, phone and address strings
        /// are sent exactly as given.
        /// </summary>
        [ProtoMember(1)] public int taskId;
        [ProtoMember(2)] public int type;
        [ProtoMember(3)] public string name;
        [ProtoMember(4)] public string phone;
        [ProtoMember(5)] public string address;
    }
    [ProtoContract] public class PlayerInBackgroundNotify { }
    [ProtoContract] public class PlayerInBackgroundRequest { }
    [ProtoContract] public class PlayerLoseItemAnswer { }
    [ProtoContract] public class PlayerLoseItemRequest { }
    /// <summary>The server's notice that one of the player's attributes changed; value is the new one.</summary>
    [ProtoContract]
    public class PlayerModifyAttribAnswer
    {
        /// <summary>
        /// type picks the attribute by AttribType number and value is an int. For example, type 2
        /// with value 500 sets money to 500.
        /// </summary>
        [ProtoMember(1)] public AttribType type;
        [ProtoMember(2)] public int value;
    }
    [ProtoContract] public class PlayerModifyNameAnswer { }
    [ProtoContract] public class PlayerModifyNameRequest { }
    [ProtoContract]
    public class PlayerPersonalDetailsAnswer
    {
        [ProtoMember(1)] public long uid;
        [ProtoMember(2)] public string name;
    }
    [ProtoContract]
    public class PlayerPersonalDetailsRequst
    {
        [ProtoMember(1)] public long uid;
    }
    [ProtoContract]
    public class PlayerRecycleItemAnswer
    {
        /// <summary>
        /// RecycleType has only None (0) and ok (1). An answer without the field reads as None.
        /// </summary>
        [ProtoMember(1)] public RecycleType state;
    }
    [ProtoContract] public class PlayerRecycleItemRequest { }
    [ProtoContract] public class PlayerRecycleSingleItemAnswer { }
    [ProtoContract]
    public class PlayerRecycleSingleItemRequest
    {
        [ProtoMember(1)] public string id;
    }
    [ProtoContract] public class PlayerRoleCdInfoSync { }
    [ProtoContract] public class PlayerSeedDrawAnswer { }
    [ProtoContract] public class PlayerSeedDrawRequest { }
    [ProtoContract]
    public class PlayerSendAllServerMsgAnswer
    {
        [ProtoMember(1)] public bool isSuccess;
    }
    /// <summary>A player's message to the whole server (the world trumpet).</summary>
    [ProtoContract]
    public class PlayerSendAllServerMsgNotify
    {
        /// <summary>
        /// Same tags and types as PlayerSendMessageNotify (uid, name, msg at 1 to 3), so both chat
        /// notifies decode alike.
        /// </summary>
        [ProtoMember(1)] public long uid;
        [ProtoMember(2)] public string name;
        [ProtoMember(3)] public string msg;
    }
    [ProtoContract]
    public class PlayerSendAllServerMsgRequest
    {
        /// <summary>
        /// The request has only msg; uid and name appear only in the notify.
        /// </summary>
        [ProtoMember(1)] public string msg;
    }
    [ProtoContract] public class PlayerSendMessageAnswer { }
    /// <summary>A player's text in the room.</summary>
    [ProtoContract]
    public class PlayerSendMessageNotify
    {
        [ProtoMember(1)] public long uid;
        [ProtoMember(2)] public string name;
        [ProtoMember(3)] public string msg;
    }
    [ProtoContract] public class PlayerSendMessageRequest { }
    [ProtoContract] public class PlayerSpeakNotify { }
    [ProtoContract] public class PlayerUpdatePushInfoRequst { }
    [ProtoContract] public class PlayerUseItemAnswer { }
    [ProtoContract] public class PlayerUseItemRequest { }
    [ProtoContract] public class PlayerVarChangeNotify { }
    [ProtoContract] public class PlayerVarClearNotify { }
    [ProtoContract] public class PlayerWithdrawDepositAnswer { }
    [ProtoContract]
    public class PlayerWithdrawDepositRequst
    {
        [ProtoMember(1)] public int money;
        [ProtoMember(2)] public string name;
        [ProtoMember(3)] public string account;
    }
    [ProtoContract] public class Pot { }
    [ProtoContract] public class ProcessData { }
    [ProtoContract]
    public class QuikEnterRoomRequest
    {
        /// <summary>
        /// isMatch reads as false when absent, and moldType reads as None (0).
        /// </summary>
        [ProtoMember(1)] public MoldType moldType;
        [ProtoMember(2)] public bool isMatch;
    }
    [ProtoContract] public class RankDataInfo { }
    [ProtoContract] public class RankRoleInfo { }
    [ProtoContract] public class ReadMailAnswer { }
    [ProtoContract] public class ReadMailRequest { }
    [ProtoContract]
    public class RealItemInfo
    {
        /// <summary>
        /// validityTime is a long, while count is an int.
        /// </summary>
        [ProtoMember(1)] public string id;
        [ProtoMember(2)] public string code;
        [ProtoMember(3)] public int count;
        [ProtoMember(4)] public long validityTime;
    }
    [ProtoContract] public class RecordIdentityAnswer { }
    [ProtoContract] public class RecordIdentityRequest { }
    [ProtoContract] public enum RecycleType { None = 0, ok = 1 }
    [ProtoContract] public class ReMatchingRoomNotify { }
    [ProtoContract]
    public class RemotePlayerInfo
    {
        /// <summary>
        /// Tags 1 to 4 match FriendInfo and ApplyFriendInfo, but tag 5 holds rankingVal instead of
        /// seasonScore, so this type must not be decoded as those two.
        /// </summary>
        [ProtoMember(1)] public long uid;
        [ProtoMember(2)] public string name;
        [ProtoMember(3)] public EquipInfo equips;
        [ProtoMember(4)] public int vipLevel;
        [ProtoMember(5)] public int rankingVal;
    }
    [ProtoContract] public class RemoveApplyFreindInfoNotify { }
    [ProtoContract] public class ReportPlayerInfo { }
    [ProtoContract] public class ReportPointInfo { }
    [ProtoContract] public class RoomGameInfo { }
    [ProtoContract] public class RoomGameReadyNotify { }
    [ProtoContract]
    public class RoomInfo
    {
        [ProtoMember(1)] public BaseRoomInfo baseInfo;
    }
    [ProtoContract]
    public class RoomRecommendAnswer
    {
        /// <summary>
        /// Carried as an int rather than a MoldType. On the wire both are varints, so a MoldType
        /// number read here has the same value.
        /// </summary>
        [ProtoMember(1)] public int moldType;
    }
    [ProtoContract] public class RoomRecommendRequest { }
    /// <summary>The player's place in a ranking (1 the first, 0 not in it) and value there.</summary>
    [ProtoContract]
    public class SelfRankInfo
    {
        [ProtoMember(1)] public int selfRank;
        [ProtoMember(2)] public int rankingVal;
    }
    [ProtoContract] public class ServerPlayerInfo { }
    [ProtoContract] public class ShiftsMICAnswer { }
    [ProtoContract] public class ShiftsMICRequest { }
    [ProtoContract] public class ShowGainNotify { }
    [ProtoContract] public class ShowItemInfo { }
    [ProtoContract] public class SitNotify { }
    [ProtoContract] public class SitRequest { }
    [ProtoContract] public class SkillTriggerData { }
    [ProtoContract] public class StandNotify { }
    [ProtoContract] public class StrBoolME { }
    [ProtoContract] public class StrIntME { }
    [ProtoContract] public class StrLongME { }
    [ProtoContract] public class StrStrIntME { }
    [ProtoContract] public class StrStrME { }
    [ProtoContract]
    public class SystemMsgNotify
    {
        [ProtoMember(1)] public string msg;
    }
    [ProtoContract] public class SystemTimeNotify { }
    [ProtoContract] public class TypeOfRankRoleInfo { }
    [ProtoContract] public class UidGroupSid { }
    [ProtoContract]
    public class UpdateConfigNotify
    {
        /// <summary>
        /// version is a string, compared or stored as text, not as a number.
        /// </summary>
        [ProtoMember(1)] public string version;
    }
    [ProtoContract] public class UpdateGPSPost { }
    /// <summary>The player's whole item list, after it changed.</summary>
    [ProtoContract]
    public class UpdateRepositoryNotify
    {
        /// <summary>
        /// The list starts empty, so a notify with no items reads as an empty repository, not null.
        /// </summary>
        [ProtoMember(1)] public List<RealItemInfo> items = new List<RealItemInfo>();
    }
    [ProtoContract] public class UpdateRoomsByIdsAnswer { }
    [ProtoContract] public class UpdateRoomsByIdsRequest { }
    [ProtoContract] public class UserGameData { }
    [ProtoContract] public class VipKickingPlayerAnswer { }
    [ProtoContract] public class VipKickingPlayerNotify { }
    [ProtoContract] public class VipKickingPlayerRequest { }
    [ProtoContract] public class VoteNotify { }
    [ProtoContract] public class WelcomeNotify { }
    [ProtoContract] public class WillEndGameNotify { }
    /// <summary>The logged-in player's world: serverTime in ms since 1970 UTC, quests as id/Quest.State pairs.</summary>
    [ProtoContract]
    public class WorldInfoProto
    {
        /// <summary>
        /// player is a nested message and null when absent. The four lists below start empty, so
        /// absent lists read as empty.
        /// </summary>
        [ProtoMember(1)] public LocalPlayerInfo player;
        [ProtoMember(2)] public List<RealItemInfo> items = new List<RealItemInfo>();
        [ProtoMember(3)] public List<FriendInfo> friends = new List<FriendInfo>();
        [ProtoMember(4)] public List<ApplyFriendInfo> applyFriends = new List<ApplyFriendInfo>();
        [ProtoMember(5)] public string clientSetting;
        [ProtoMember(6)] public List<NewMsgTypeCountNotify> msgCounts = new List<NewMsgTypeCountNotify>();
        [ProtoMember(7)] public long serverTime;
        /// <summary>
        /// Each IntIntME pair holds a quest id as key and its Quest.State as value.
        /// </summary>
        [ProtoMember(8)] public List<IntIntME> quests = new List<IntIntME>();
    }
    [ProtoContract] public class WorldLoginAnswer { }
    [ProtoContract] public class WorldLoginRequest { }
    [ProtoContract] public class WorldLogoutNotify { }
    [ProtoContract] public class WorldLogoutRequest { }
}
