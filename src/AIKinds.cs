/// <summary>
/// 电脑对手的性格：Interactive 跟着主角的距离调整速度（追得紧、让得快），Difficult 调整幅度更小、更难缠。
/// CharacterConTrolOfAI 用 (AIKinds)Random(1,4) 抽取，所以数值从 1 开始。
/// </summary>
public enum AIKinds
{
    Interactive = 1,    //互动型
    Difficult = 2,      //困难型
}
