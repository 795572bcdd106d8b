/*
 * Defines the protobuf messages for account creation, login, role listing, creation and selection,
 * kicks, disconnects, line switching, nearby users and server time sync. LoginTimeStamp records
 * twelve send and receive instants along the login path. It rides inside UserLoginReq,
 * UserLoginRsp and SelectRoleReq, and each of these starts with a fresh instance. RoleLoginNtf
 * gathers per-type login data in a map of PlayerLoginInfo, whose subclasses are rebuilt through
 * its ProtoInclude tags. Several messages set a default platform type that stays unless the sender
 * overwrites it.
 */
using System;
using System.Collections.Generic;

namespace Protocols
{
    /// <summary>
    /// The fields follow the login sequence: user login request, account fetch from the database,
    /// login reply, role selection, role fetch from the database, and finally the online notice.
    /// Subtracting a Send field from the Recv field that follows it gives the delay of that one
    /// hop.
    /// </summary>
    [ProtoBuf.ProtoContract]
    public class LoginTimeStamp
    {
        [ProtoBuf.ProtoMember(1)]
        public System.DateTime RecvUserLoginReq;

        [ProtoBuf.ProtoMember(2)]
        public System.DateTime SendDBGetAccountInfoReq;

        [ProtoBuf.ProtoMember(3)]
        public System.DateTime RecvDBGetAccountInfoReq;

        [ProtoBuf.ProtoMember(4)]
        public System.DateTime SendDBGetAccountInfoRsp;

        [ProtoBuf.ProtoMember(5)]
        public System.DateTime RecvDBGetAccountInfoRsp;

        [ProtoBuf.ProtoMember(6)]
        public System.DateTime SendUserLoginRsp;

        [ProtoBuf.ProtoMember(7)]
        public System.DateTime RecvSelectRoleReq;

        [ProtoBuf.ProtoMember(8)]
        public System.DateTime SendDBGetRoleInfoReq;

        [ProtoBuf.ProtoMember(9)]
        public System.DateTime RecvDBGetRoleInfoReq;

        [ProtoBuf.ProtoMember(10)]
        public System.DateTime SendDBGetRoleInfoRsp;

        [ProtoBuf.ProtoMember(11)]
        public System.DateTime RecvDBGetRoleInfoRsp;

        [ProtoBuf.ProtoMember(12)]
        public System.DateTime SendPlayerOnlineNtf;
    }

    [ProtoBuf.ProtoContract]
    public class UserLoginReq : ProtoBody
    {
        /// <summary>
        /// Defaults to 56 unless the client sets it. CreateAccountReq and KickAccountNtf use the
        /// same default.
        /// </summary>
        [ProtoBuf.ProtoMember(1)]
        public ushort platformType = 56; //手机平台类型
        [ProtoBuf.ProtoMember(2)]
        public string account;
        [ProtoBuf.ProtoMember(3)]
        public string password;
        [ProtoBuf.ProtoMember(4)]
        public EDeviceOS os;//系统类型
        [ProtoBuf.ProtoMember(5)]
        public string puid;
        [ProtoBuf.ProtoMember(6)]
        public string token;
        /// <summary>
        /// Created together with the request, so a sender can write times into it without
        /// allocating one first.
        /// </summary>
        [ProtoBuf.ProtoMember(7)]
        public LoginTimeStamp stamp = new LoginTimeStamp();
        [ProtoBuf.ProtoMember(8)]
        public string PhoneModelName;
        [ProtoBuf.ProtoMember(9)]
        public string ChannelName;
    }

    [ProtoBuf.ProtoContract]
    public class UserLoginRsp : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public Error.ErrorID errorCode;   //错误码
        [ProtoBuf.ProtoMember(2)]
        public ushort platformType;      //手机平台类型
        [ProtoBuf.ProtoMember(3)]
        public string account;
        /// <summary>
        /// Uses the same ulong role id type as SelectRoleReq.roleID and RoleLoginNtf.roleId.
        /// </summary>
        [ProtoBuf.ProtoMember(4)]
        public ulong roleID;
        /// <summary>
        /// There is one default outfit map per sex, each with the same int-to-int shape as the
        /// outfit group slot maps.
        /// </summary>
        [ProtoBuf.ProtoMember(5)]
        public Dictionary<int, int> dictMaleDefaultCloth;
        [ProtoBuf.ProtoMember(6)]
        public Dictionary<int, int> dictFemaleDefaultCloth;
        /// <summary>
        /// Starts as a fresh instance in the reply, just as in UserLoginReq.
        /// </summary>
        [ProtoBuf.ProtoMember(7)]
        public LoginTimeStamp stamp = new LoginTimeStamp();
        [ProtoBuf.ProtoMember(8)]
        public int zoneID;         // 分区id
        [ProtoBuf.ProtoMember(9)]
        public string pictureServerHostUrl;      // 目前是显示处理图片的服务器
        /// <summary>
        /// A second chance to read the server clock comes later through SyncServerTimeNtf.
        /// </summary>
        [ProtoBuf.ProtoMember(10)]
        public DateTime serverTime;                     //服务器拉时间
    }


    [ProtoBuf.ProtoContract]
    public class RoleListNtf : ProtoBody
    {
        /// <summary>
        /// Same single-array shape as RoleListRsp.roleList.
        /// </summary>
        [ProtoBuf.ProtoMember(1)]
        public RoleInfo4ClientChosen[] roleList;        // 角色列表信息
    }




    [ProtoBuf.ProtoContract]
    public class RoleListReq : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public string account;
        [ProtoBuf.ProtoMember(2)]
        public ushort platformType;
    }

    [ProtoBuf.ProtoContract]
    public class RoleListRsp : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public RoleInfo4ClientChosen[] roleList;        // 角色列表信息
    }


    /// <summary>
    /// Carries the account and platform pair with the new role's profile. CreateRoleRsp returns an
    /// error code and the created role summary.
    /// </summary>
    [ProtoBuf.ProtoContract]
    public class CreateRoleReq : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public string account;
        [ProtoBuf.ProtoMember(2)]
        public ushort platformType;
        [ProtoBuf.ProtoMember(3)]
        public string roleName;
        [ProtoBuf.ProtoMember(4)]
        public string birthday;
        [ProtoBuf.ProtoMember(5)]
        public ESex sex;
        [ProtoBuf.ProtoMember(6)]
        public int location; //所在地
        [ProtoBuf.ProtoMember(7)]
        public string sign; //个性签名
        [ProtoBuf.ProtoMember(8)]
        public string puName;
        [ProtoBuf.ProtoMember(9)]
        public string headIcon;
    }

    [ProtoBuf.ProtoContract]
    public class CreateRoleRsp : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public Error.ErrorID errorCode;
        [ProtoBuf.ProtoMember(2)]
        public RoleInfo4ClientChosen roleInfo;
    }


    /// <summary>
    /// Carries its own LoginTimeStamp, so timings for the role-selection half of login travel with
    /// this request.
    /// </summary>
    [ProtoBuf.ProtoContract]
    public class SelectRoleReq : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public string account;
        [ProtoBuf.ProtoMember(2)]
        public ushort platformType;
        [ProtoBuf.ProtoMember(3)]
        public ulong roleID;
        /// <summary>
        /// Fields 7 to 12 of this stamp cover the role-selection steps that follow this request.
        /// </summary>
        [ProtoBuf.ProtoMember(4)]
        public LoginTimeStamp stamp = new LoginTimeStamp();
        [ProtoBuf.ProtoMember(5)]
        public EDeviceOS os;
        [ProtoBuf.ProtoMember(6)]
        public string clientAddr;
    }

    [ProtoBuf.ProtoContract]
    public class SelectRoleRsp : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public Error.ErrorID errorCode;
        [ProtoBuf.ProtoMember(2)]
        public ulong roleID;
    }


    [ProtoBuf.ProtoContract]
    public class CreateAccountReq : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public string account;
        [ProtoBuf.ProtoMember(2)]
        public string password;
        [ProtoBuf.ProtoMember(3)]
        public ushort platformType = 56; //手机平台类型
        [ProtoBuf.ProtoMember(4)]
        public string channelType;
    }

    [ProtoBuf.ProtoContract]
    public class CreateAccountRsp : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public Error.ErrorID errorCode;
        /// <summary>
        /// Echoes the creation request next to the error code and the new account id.
        /// </summary>
        [ProtoBuf.ProtoMember(2)]
        public CreateAccountReq req;
        [ProtoBuf.ProtoMember(3)]
        public ulong accountID;
    }



    /// <summary>
    /// Has no fields of its own. Values typed as this class are written with their subclass's
    /// include tag (10, 20 or 30), so the receiver rebuilds a SystemSettingNtf, PlayerAttrClientNtf
    /// or PlayerBuffNtf.
    /// </summary>
    [ProtoBuf.ProtoContract]
    [ProtoBuf.ProtoInclude(10, typeof(SystemSettingNtf))]
    [ProtoBuf.ProtoInclude(20, typeof(PlayerAttrClientNtf))]
    [ProtoBuf.ProtoInclude(30, typeof(PlayerBuffNtf))]
    public class PlayerLoginInfo : ProtoBody
    {

    }


    [ProtoBuf.ProtoContract]
    public class RoleLoginNtf : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public Error.ErrorID errorCode;
        /// <summary>
        /// Keyed by info type and initialized empty, so entries can be added at once. A value's
        /// fields survive the round trip only if its type is one of the subclasses that
        /// PlayerLoginInfo includes.
        /// </summary>
        [ProtoBuf.ProtoMember(2)]
        public Dictionary<EPlayerInfoType, PlayerLoginInfo> infos = new Dictionary<EPlayerInfoType, PlayerLoginInfo>();
        [ProtoBuf.ProtoMember(3)]
        public ulong roleId;
    }


    /// <summary>
    /// Identifies the target by session id alone, whereas KickAccountNtf names an account and a
    /// platform.
    /// </summary>
    [ProtoBuf.ProtoContract]
    public class KickAccount : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public uint sessionId;                              //账号现有的sessionId
    }

    [ProtoBuf.ProtoContract]
    public class RecommendLineIdNtf : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public int lineId;                              //推荐玩家上的线路Id
    }

    /// <summary>
    /// Has no fields, so the message type alone carries the meaning.
    /// </summary>
    [ProtoBuf.ProtoContract]
    public class UserLoginDuplicateNtf : ProtoBody
    {
        //无内容
    }

    /// <summary>
    /// 好友信息
    /// </summary>
    [ProtoBuf.ProtoContract]
    public class UserInfo
    {
        [ProtoBuf.ProtoMember(1)]
        public string userid;  //角色UId
        [ProtoBuf.ProtoMember(2)]
        public ulong roleid;  //角色ID
        [ProtoBuf.ProtoMember(3)]
        public string name;  //角色昵称
        [ProtoBuf.ProtoMember(4)]
        public int sex;  //角色性别
        [ProtoBuf.ProtoMember(5)]
        public string headicon;  //角色头像   ，采用SNS头像路径
        [ProtoBuf.ProtoMember(6)]
        public int level;  //角色等级
        [ProtoBuf.ProtoMember(7)]
        public int isvip;  //角色VIP
        [ProtoBuf.ProtoMember(8)]
        public int viplevel;  //角色VIP等级
        [ProtoBuf.ProtoMember(9)]
        public UInt32 headFrameID;  // 头像框
    }

    [ProtoBuf.ProtoContract]
    public class NearbyRoleInfoReq : ProtoBody            //联动（附近人没有使用：使用br中的指定附近人）
    {
        /// <summary>
        /// Starts empty, so user ids can be added without allocating the list first.
        /// </summary>
        [ProtoBuf.ProtoMember(1)]
        public List<string> listUser = new List<string>();          //用户列表  
    }

    [ProtoBuf.ProtoContract]
    public class NearbyRoleInfoRsp : ProtoBody
    {
        /// <summary>
        /// Starts empty, so the reply can be filled with Add directly.
        /// </summary>
        [ProtoBuf.ProtoMember(1)]
        public List<UserInfo> listUserInfo = new List<UserInfo>(); //用户列表
    }

    /// <summary>
    /// Identifies the player by an account and platform pair, as KickAccountNtf and
    /// UserDisconnectedNtf also do.
    /// </summary>
    [ProtoBuf.ProtoContract]
    public class PlayerSwitchLineNtf : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public string account;                      //账号Id
        [ProtoBuf.ProtoMember(2)]
        public ushort platform;                     //平台
        [ProtoBuf.ProtoMember(3)]
        public int newLineId;                       //新线路的id

    }


    /// <summary>
    /// Has no fields, so the request is the message type itself.
    /// </summary>
    [ProtoBuf.ProtoContract]
    public class GuestLoginReq : ProtoBody
    {

    }


    [ProtoBuf.ProtoContract]
    public class KickAccountNtf : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public string account;
        [ProtoBuf.ProtoMember(2)]
        public ushort platformType = 56; //手机平台类型
    }

    /// <summary>
    /// Identifies one user at once by account, platform, role id, gate address and session id.
    /// GateDisconnectedNtf carries only the gate address.
    /// </summary>
    [ProtoBuf.ProtoContract]
    public class UserDisconnectedNtf : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public string account;                      //账号
        [ProtoBuf.ProtoMember(2)]
        public ushort platform;                     //平台
        [ProtoBuf.ProtoMember(3)]
        public ulong RoleID;                        //角色ID
        [ProtoBuf.ProtoMember(4)]
        public string name;                         //名字
        [ProtoBuf.ProtoMember(5)]
        public uint gateAddress;                    //对应的代理地址
        [ProtoBuf.ProtoMember(6)]
        public uint sessionId;                      //sessionId
    }

    [ProtoBuf.ProtoContract]
    public class GateDisconnectedNtf : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public uint gateAddress;
    }

    [ProtoBuf.ProtoContract]
    public class SyncServerTimeNtf : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public System.DateTime serverTime;                 //服务器时间
    }


    [ProtoBuf.ProtoContract]
    public class GetStressTestAccountListReq : ProtoBody
    {
        /// <summary>
        /// Defaults to 55, unlike the 56 used by the login and account creation messages.
        /// </summary>
        [ProtoBuf.ProtoMember(1)]
        public ushort platformType = 55; //手机平台类型
                                                                        //账号数量
        [ProtoBuf.ProtoMember(2)]
        public Int32 accountCount;
    }

    /// <summary>
    /// puids has no initializer, so it is null unless the sender fills it, unlike the lists in
    /// NearbyRoleInfoReq and NearbyRoleInfoRsp.
    /// </summary>
    [ProtoBuf.ProtoContract]
    public class GetStressTestAccountListRsp : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public ushort platformType; //手机平台类型
                                    //账号
        [ProtoBuf.ProtoMember(2)]
        public List<string> puids;
    }


    [ProtoBuf.ProtoContract]
    public class PictureServerUrlChangedNtf : ProtoBody         //预留（排队回调使用）
    {
        [ProtoBuf.ProtoMember(1)]
        public string pictureServerUrl;     //图片路径
        [ProtoBuf.ProtoMember(2)]
        public string OssProxy;             //Oss代理域名
        [ProtoBuf.ProtoMember(3)]
        public string ImgProxy;             //图片代理域名
    }
}
