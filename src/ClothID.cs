using System.Collections.Generic;
using UnityEngine;

/**
 * 装扮ID
 */

[System.Serializable]
 public enum ClothID
{
	/// <summary>
	/// Unity stores serialized enum fields by their integer value. These members take implicit
	/// values from 0 in declaration order, so inserting or reordering one changes what saved data
	/// reads back as.
	/// </summary>
	none,   //免费装扮、无装扮
	DustBase ,//丑萌天使 服装
	NinjaBase ,       //大头忍者 服装
	ChipBase ,        //闪电小子 服装
	MonkeyKingBase ,  //猴王 服装
	FoxBase ,         //灰机狐 服装
	PrincessBase ,    //霸气小朵 服装
	MercuryBase ,     //西芙 服装
	Cloth1Base ,      //装扮1通用装扮
	Cloth2Base ,      //装扮2通用装扮
	Cloth3Base ,      //装扮3通用装扮
	Viking ,        //大头卡拉OK亚瑟头套
	Ninjago  ,      //大头忍者_限定衣服
	NinjagoF  ,     //大头忍者_女_限定衣服
	Mummy  ,        //大头卡拉OK亚瑟头套-木乃伊
	MummyF  ,       //木乃伊女王_限定头套
	Teddy ,         //大头婴儿_限定头
	Feihong ,       //克洛伊头套_限定头套
	Aerobics,       //熊熊莉姿 限定头套
	Teacher ,       //哪吒 限定 头
	Maid ,          //帕姬小洁 限定 头
	Joker  ,        //阿鲁 限定 头
	JokerF  ,       //双胞胎 限定 头
	Sister ,        //双胞胎 限定 头
	Meatball ,      //冰墩墩 限定 头
}

/// <summary>
/// 比赛类型
/// </summary>
public enum CompetitionModeType
{
	/// <summary>
	/// Values are explicit, so they stay fixed even if members are reordered.
	/// </summary>
	Ranking = 0,//冲刺排名
	Obstacle=  1,//障碍闯关
	Kill =2,//战斗擂台
	Star= 3,//星星争夺
	Crazy= 4,//疯狂星球
	OffLine = 5,//离线
}
/// <summary>
/// 装扮的属性
/// </summary>
[System.Serializable]
public enum CostumeAbility
{
	Null,           //无装扮能力
	DecImmune,      //减伤
	PetEnergy,      //宠物能量
	Shield,         //护盾
	Sprint,         //开局加速
}
/// <summary>
/// 装扮套装类型
/// </summary>
public enum CostumeType
{
	Head,   //头部
	Face,   //脸部
	Body    //身体
}
/// <summary>
/// 货币种类
/// </summary>
public enum CurrencyType
{
	Coin,			//金币
	Diamonds,		//钻石
	Physical,		//体力
	LevelPrimaryUpGem,//小级宝石
	LevelIntermediateUpGem,//中级宝石
	LevelSeniorUpGem,//高级宝石
	MountBluePieces,//骑宠碎片（坦克 小猪佩奇）
	MountVioletPieces,//骑宠碎片（骑宠）
	MountGoldenPieces,//骑宠碎片（神秘上古骑宠）
	ClothPieces,
}


/// <summary>
/// 日志类型
/// </summary>
public enum DLogType
{
	Assert,
	Error,
	Exception,
	Warning,
	System,
	Log,
	AI,
	Audio,
	Content,
	Logic,
	GUI,
	Input,
	Network,
	Physics
}
public enum DailyTaskType
{
	/// <summary>
	/// This has the same names in the same order as GrowThTaskType, so the implicit values 0 to 6
	/// match its explicit ones. A cast between the two keeps the meaning only while both orders
	/// stay the same.
	/// </summary>
	getScore_PVPLadder,
	gameNumber_PVPLadder,
	killNumber_PVP,
	getFirst_PVP,
	unlockRoleNumber,
	unlockMountNumber,
	accountLevel,
}
/// <summary>
/// 部位死亡的方式。根据服装的表现，每个部位有不同的死亡方式
/// </summary>
[System.Serializable]
public enum DeathStyle
{
	Null,           //无效
	Nail,           //钉子
	NailFont,       //钉子（接前）
	NailBack,       //钉子（接后）
	FallDown,       //摔倒
	Hit,            //撞击
	Boom,           //爆炸
	Fire,           //燃烧
	Blowfly,        //苍蝇破
	Mine,           //地雷
	Physical,       //结实
	Quake,          //震碎
	Catch,          //抓碎
	Through,        //穿透
	Sheel,          //壳
	Smashed,        //压扁
	OutScreen,      //出屏幕
	CrashedBlood,   //碰坏吐血
	LaunchBack,     //扔回来
	Kaqiu,          //技能15死法
	ArrowMagic,     //技能12被射中死亡方式
	LandDown,       //落地摔死
}
/// <summary>
/// 地图难度类型
/// </summary>
public enum Difficulty
{
	/// <summary>
	/// Null takes 0 here, so Common is 1, while LevelModeDifficultyType.Common is 0. Convert
	/// between the two by name, not by number.
	/// </summary>
	Null,
	Common,//普通
	Hard, //困难
	Hardest//精英
}
public enum EScene
{
	main,
	character,
	task,
	setting,
	shop,
	luckyDraw,
	pvpRoom,
	rank
}
/// <summary>
/// 蛋品质
/// </summary>
public enum EggQuality
{
	Level_C, 
	Level_B, 
	Level_A 
}
/// <summary>
/// 尾部装扮ID
/// </summary>
[System.Serializable]
public enum ExhaustAccessoryID
{
	None,   //免费装扮、无装扮
	TW1,    //海盗船长
	TW2,    //公牛
	TW3,    //小红帽
	TW4,    //小红酥
	TW5,    //公主
	TW6,    //牧师
	TW7,    //机刚熊
}
/// <summary>
/// 脸部装扮ID
/// </summary>
[System.Serializable]
public enum FaceAccessoryID
{
	none,   //免费装扮、无装扮
	DustBase ,//丑萌天使 脸部
	NinjaBase ,       //大头忍者  脸部
	ChipBase ,        //电子哥      脸部
	MonkeyKingBase ,  //猴王            脸部
	FoxBase ,         //灰机狐       脸部
	PrincessBase ,  //霸气小朵     脸部
	MercuryBase ,    //西芙             脸部
	Cloth1Base ,    //装扮1通用装扮
	Cloth2Base ,   //装扮2通用装扮
	Cloth3Base ,    //装扮3通用装扮
	VikingBase ,   //大头卡拉OK亚瑟头套—限定脸部
	NinjagoBase , //大头忍者—限定脸部
	FeihongBase , //飞虹小志妮—限定脸部
	AerobicsBase, //熊熊莉姿—限定脸部
	TeacherBase,  //哪吒 限定 脸。				----没有美术设定
	JokerBase,         //阿鲁 限定 脸。					----没有美术设定
}
public enum FriendState
{
	Online,
	InGame,
	Offline
}
/// <summary>
/// 银制模式
/// </summary>
public enum GameModeType
{
	PVPNormal = 0,				// 匹配
	PVPLadder = 1,				// 天梯
	Practice	= 2,			// 练习
	Guide		= 3,			// 新手引导
}
/// <summary>
/// 角色性别
/// </summary>
public enum Gender
{
	UNKNOW,//未知
	MALE,
	FEMALE
}
/// <summary>
/// 成长任务类型
/// </summary>
public enum GrowThTaskType
{
	getScore_PVPLadder= 0,//天梯分数达到x
	gameNumber_PVPLadder = 1,//天梯次数达到x
	killNumber_PVP = 2,//战斗击杀x次数
	getFirst_PVP = 3,//战斗第一次x次数
	unlockRoleNumber= 4,//解锁x个角色
	unlockMountNumber=5,//解锁x个宠物
	accountLevel = 6,//账号背景达到x等级
}
/// <summary>
/// 头部装扮ID
/// </summary>
[System.Serializable]
 public enum HeadAccessoryID
{
	none,   //免费装扮、无装扮
	DustBase ,//丑萌天使的头部
	NinjaBase ,       //大头忍者的头部
	ChipBase ,        //闪电小子的头部
	MonkeyKingBase ,  //猴王的头部
	FoxBase ,         //灰机狐的头部
	PrincessBase ,  //霸气小朵的头部
	MercuryBase ,    //西芙的头部
	Cloth1Base ,    //装扮1通用装扮
	Cloth2Base ,   //装扮2通用装扮
	Cloth3Base ,    //装扮3通用装扮
	VikingBase ,//大头卡拉OK亚瑟头套
	NinjagoBase ,            //大头忍者_限定头套
	MummyBase ,              //大头卡拉OK亚瑟头套- 木乃伊
	TeddyBase ,              //大头婴儿，熊宝宝版
	MaidBase ,               //帕姬小洁
	JokerBase ,              //阿鲁
	SisterBase ,             //双胞胎
	MeatballBase ,           //冰墩墩
}
/// <summary>
/// 玩家心状态死亡的方式。根据服装的表现，每个部位有不同的死亡方式
/// </summary>
[System.Serializable]
 public enum HeartStyle
{
	Null,           //无效
	Glue,           //沾到面条
	Nail,           //钉子
	Wool,           //毛线
	Electric,       //电
	Slid,           //打滑
	GoBack,         //后退
	Bubble,         //泡泡
	Leafattack,     //树叶
	Silentmagic,    //魔法
}
public enum LevelModeDifficultyType
{
	Common,//普通
	Hard, //困难
	Hardest//精英
}
public enum LoginMode
{
	Weixin = 0,
	QQ = 1,
	Other = 2,
	Qudao = 3
}
/// <summary>
/// 骑宠ID
/// </summary>
[System.Serializable]
 public enum MOUNTID
{
	/// <summary>
	/// Values differ from MountID: Caterpillar is 3 here and 1 there, and Tank is 6 in both only by
	/// chance of order. Do not cast one to the other.
	/// </summary>
	Null,
	Bear ,
	GreenMan,
	/// <summary>
	/// 毛毛虫骑宠
	/// </summary>
	Caterpillar,
	LadyBug,
	Alpaca,
	Tank,
	Car,
	Dragon,
}
/// <summary>
/// 邮件来源
/// </summary>
public enum MailSource
{
	sys,
	frd
}
/// <summary>
/// 大类比赛
/// </summary>
public enum MainCompetitionType
{
	Ranking,
	RaceTime,
	StrikeKill,
	ScoreMatch
}
/// <summary>
/// 地图主题
/// </summary>
public enum MapTheme
{
	Forest,//森林地图
	Snow,//雪地地图
	Night,//夜晚地图
	FlatLand// 飞行地图
}
/// <summary>
/// 小类比赛
/// </summary>
public enum MinorCompetitionType
{
	Rank,
	RaceTime,
	StrikeKill,
	Score,
	BeHit,
	SkillThrow,
	MountThrow
}
public enum ModeType
{
	Test,
	Release
}
/// <summary>
/// 骑宠ID
/// </summary>
public enum MountID
{
	Null=0,
	Caterpillar = 1,//毛毛虫骑宠
	/// <summary>
	/// Implicit values follow Caterpillar = 1: Dragon 2, Dino 3, BabyLoo 4, Car 5, Tank 6. The
	/// explicit values below leave 7 to 11, 13, 14 and 16 to 18 unassigned.
	/// </summary>
	Dragon,
	Dino,		 //恐龙
	BabyLoo,	 //小羊
	Car ,        //汽车
	Tank,        //坦克

	LadyBug=12,   //瓢虫骑宠
	Bulk=15,          //猛牛
	Alpaca=19	  //羊驼
}
public enum NPCID
{
	None,
	Resident_1,
	Resident_2,
	Boss
}
/// <summary>
/// Notifications for the Local Notification Manager.
/// </summary>
public static class Notifications
{
	// This is for the Local Notification Manager
	public const string TEST_NOTIFICATION = "TEST_NOTIFICATION";
}
/// <summary>
/// 感圆操作类型。 人猫的操作和感圆内部的操作类型
/// </summary>
public enum OperateType
{
	NULL,           //没有操作输入
	JUMPONE,        //一段跳
	JUMPTWO,        //二段跳
	SKILLONE,       //技能1
	SKILLTWO,       //技能2
	MOUNT,          //大招（骑宠）
}
public enum PVPLadderPay
{
	CoinPVP,
	DiamondPVP
}
/// <summary>
/// PVP游戏模式
/// </summary>
public enum PVPMODE
{
	normal,     //匹配
	ladder,     //天梯
}
/// <summary>
/// Copying this struct copies the awardList reference, so both copies share one list. In a default
/// instance awardList and taskName are null.
/// </summary>
public struct PrmTaskAttribute
{
	public float targetValue;//目标值
	public float curValue;//当前值
	public float progessValue;//上一步的值,用于中间进度动画
	/// <summary>
	/// Defaults to InProgress, the value 0.
	/// </summary>
	public PrmTaskState completeState;//完成状态
	public string taskName;//任务名字
	public List<Award> awardList;//奖品列表
}
/// <summary>
/// 任务状态
/// </summary>
public enum PrmTaskState
{
	InProgress,//进行中
	CompleteNoGet,//已经完成,没有领奖
	CompleteGot,//已经完成,已经领奖
}
/// <summary>
/// 房间状态
/// </summary>
public enum ROOMSTATE
{
	/// <summary>
	/// empty is 0, so a default room state reads as empty.
	/// </summary>
	empty,
	readyMatch,
	isMatching,
	completeMatch,
	countDown,
	loading
}
/// <summary>
/// 奖励的类型
/// </summary>
public enum RankType
{
	playerLadder,
	playerWeekly,
	playerStar,
	friendLadder,
	friendWeekly,
	friendStar,
	lastWeekPlayerLadder,
	lastWeekPlayerWeekly,
	PlayerLadderAward,
	PlayerWeeklyAward,
	PlayerStarAward,
}
public enum ShopType
{
	Diamond,
	Coin,
	Manual
}
/// <summary>
/// 技能ID
/// </summary>
[System.Serializable]
 public enum SkillName
{
	Null,
	MasterBall,
	Electrode,
	Skateboard,
	Chainsaw,
	Leafattack,
	Kaqiu,	 //技能15
	Shuriken,
	Decemagic,
	Burstmagic,
	Silentmagic,
	Doublemagic,
	Arrowmagic,
	Messfiled,
	Doublegear,
	Machinegun,
	Machinehook,
	Voltrush,
	Hotfire,
	Tear,
	Fracture,
	Shit,
	Shelling,
	ENail,
	Rocker,
	Spitfire,
	Missile,
	Bubble,
	BadEggs,
	Hook,
	Ball,
	TrackingMissile,
	Wave,
	BoomerangRice,
	BoomerangFe,
	Skate,
	Charge,
	BigExplosion,
	Jindowin,
	Mine,
	EarthTrap,
	Wool,
	MineFe,
	BrutaImpact,
	GloveRice,
	ScalingCudgel,
	Electric,
	DuronBoring,
	FirePower,
	Bamboo,
	GoldenCudgels,
	/// <summary>
	/// Counting Null as 0, Mount has the implicit value 51. Adding a member above it shifts this
	/// value and every later one.
	/// </summary>
	Mount,//功能51
	Brick,
	Gun,
	Glue,
	TrackRain,
	FireRain,
	Dart,
	Glove,
	Boomerang,
}
/// <summary>
/// 状态名命
/// </summary>
[System.Serializable]
public enum StateName
{
	ReadyState,
	RunState,
	JumpOnceState,
	JumpTwiceState,
	DeathState,
	FallState,
	HeartState,
}
/// <summary>
/// 状态形式。 根据状态和当前服装的不同，会有不同的形式。
/// </summary>
[System.Serializable]
public enum StateStyle
{
	Normal,         //无效状态
	Impact,         //冲击
	Skate,          //滑行
	Tied,           //绑住
}
public struct TaskAward
{
	/// <summary>
	/// A default TaskAward means zero Coin, since Coin is CurrencyType 0.
	/// </summary>
	public CurrencyType currency;
	public int num;
}
public enum TaskGoalType
{
	None,
	PVPLadder,
	PVPNormal,
	PVP,
	Level,
	Game,
	Character,
	Mount,
	Egg,
	Dialog
}
public enum TaskType
{
	Daily,
	Growth,
}
public enum UITaskState
{
	NotBegin,
	InProgress,//进行中
	GetReward,//完成
	Finish,//领取完成
}
/// <summary>
/// 版本类型
/// </summary>
public enum VerSion
{
	Debuger,//调试版
	RELEASE//正式版
}
public struct playerAsset{
	public int type;
	public int level;
}
public struct prmQuestionItem{
	public string title;//题目的标题
	/// <summary>
	/// This list is null until assigned.
	/// </summary>
	public 	List<string> optionList;//选项列表
	public int maxAnswerNum;//正确的答案数量
	public int index;//该问题对应的下标
	
}
/// <summary>
/// 缓动类型
/// </summary>
public enum mITweenType
{
	MoveTo,
	MoveAdd,
	ScaleTo,
	RotateTo
}
internal struct MyRole  
{
	public Transform roleTrans;
	public int rankNum;
}



/// <summary>
/// Tile flags
/// Upper 8 bit is reserved to tk2d so that tile renderer can apply
/// necessary transform operations.
/// </summary>
[System.Flags]
public enum tk2dTileFlags {
    /// <summary>
    /// The flags sit in bits 24 to 26, inside the upper 8 bits reserved above. For example, FlipX |
    /// Rot90 = 0x05000000.
    /// </summary>
    None		= 0,
	FlipX = (1 << 24),
	FlipY = (1 << 25),
	Rot90 = (1 << 26)
}
