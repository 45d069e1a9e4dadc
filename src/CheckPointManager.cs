/*
 * Starts a race scene by reading the game mode from GlobalData in Awake. It then asks the
 * MapLoader on the same GameObject to load one of three things: a competitive map, a chapter map
 * with its level data, or the guide stage.
 */
using UnityEngine;
 
public class CheckPointManager : MonoBehaviour
{
    public static CheckPointManager intance;
    //判断地图长度（调试用）------
    public float mapLength;

    //所选模式（"竞技"&&"关卡"）
    private GameModeType gameType;

    //竞技获取主题（主题可以是 ，以及竞技模式），关卡获取主题、关卡、章节
    private MapTheme chapter;

    //关卡获取关卡数、章节
    private int levels;

    public delegate void GameEvent();
    /// <summary>
    /// Public delegate for listeners; nothing in this class invokes it.
    /// </summary>
    public GameEvent GameOver;

    private void Awake()
    {
        intance = this;
        gameType = GlobalData.gameModeType;

        // Modes not listed here load nothing, and only Guide mode sets mapLength itself, to 100.
        switch (gameType)
        {
            case GameModeType.PVPNormal:
                CompetitiveType();
                break;
            case GameModeType.PVPLadder:
                CompetitiveType();
                break;
            case GameModeType.Practice:                     //试炼
                ChapterType();
                break;
            case GameModeType.Guide:
                mapLength = 100;
                GetComponent<MapLoader>().LoadGuideStage();
                break;
        }
    }

    //获取模式为竞技
    private void CompetitiveType()
    {
        chapter = GlobalData.mapTheme;
        GetComponent<MapLoader>().LoadMap(chapter, false, null);
    }

    //获取模式为按章节闯关
    private void ChapterType()
    {
        chapter = GlobalData.mapTheme;
        GetComponent<MapLoader>().LoadMap(chapter, true, GlobalData.level_Maps);
    }

    // Use this for initialization
    void Start()
    {
    }
}
