/// <summary>
/// 人物LWF动画名。成员名就是LWF动画里的标签名（点头/点身体动画再加 "_序号"）。
/// </summary>
public enum CharacterAnimations
{
	Standing,           //站立（待机）
	Ready,              //起跑准备
	Run,                //跑
	Mounted,            //骑宠
	StartJump,          //起跳
	FallJump,           //下落
	StartDoubleJump,    //二段跳
	EndJump,            //落地
	SoftEndJump,        //轻落地
	CrestJump,          //跳到最高点
	Superdash,          //冲刺
	GooWalk,            //粘住走
	GooWalkDiagonal,    //粘住斜走
	Cast,               //放技能
	HoverBoard,         //滑板
	Crushed,            //压扁
	DogRun,             //狗跑
	DogJump,            //狗跳
	ItemRun,            //拿道具跑
	ItemCrestJump,      //拿道具跳到最高点
	TiedUpRun,          //被绑住跑
	TiedUpJump,         //被绑住跳
	Electrocuted,       //被电
	CrashedBlood,       //碰坏吐血
	ScreenCrash,        //撞到屏幕
	LaunchOffScreen,    //飞出屏幕
	LaunchBack,         //扔回来
	TripForward,        //向前绊倒
	TreadmillRun,       //原地跑
	FirstPlaceLoop,     //第一名
	SecondPlaceLoop,    //第二名
	ThirdPlaceLoop,     //第三名
	FourthPlaceLoop,    //第四名
	/// <summary>
	/// Per the summary, member names are also the LWF label names, so renaming or respelling a
	/// member changes which label it plays; the tap animations add "_n" to the name.
	/// </summary>
	HeadTap,            //点头
	HeadTapAnim,        //点头动画
	BodyTap,            //点身体
	BodyTapAnim,        //点身体动画
}
