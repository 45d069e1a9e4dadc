/*
 * Builds a level by instantiating chunk prefabs from Resources end to end under one root object.
 * LoadMap either takes a fixed list of chunk numbers, or parses a comma-separated chunk table and
 * lets Read pick chunk names at random for the theme, difficulty and length held in GlobalData.
 * Each loader places a Start prefab at the origin, hangs every following chunk at the previous
 * chunk's CameraZoom/EndFlag position, and closes with Finish; endless loading instead moves
 * createChunkCube onto the last chunk. Spawned chunks are tracked in ChunkObjList so ChunkRecycle
 * and OnDestroy can destroy them.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapLoader : MonoBehaviour
{
    string ChunkInfoText;
    string[] lineArray;
    /// <summary>
    /// Parsed chunk table with one row per text line and one string per comma field. Read uses
    /// field 0 as the prefab name, field 1 as the theme, field 2 as the difficulty and field 3 as a
    /// flag.
    /// </summary>
    string[][] Array;
    List<string> ChunkList;
    List<GameObject> ChunkObjList;
    /// <summary>
    /// Last instantiated chunk. Its EndFlag is where the next chunk goes, and CreateEndlessChunk
    /// continues from it.
    /// </summary>
    GameObject tempChunkObj;

    public MapTheme StageID;             //人为设定的字段
    public int MapDifficulty = 3;                          //人为设定的字段
    /// <summary>
    /// Measured in units of 100 per chunk: Read turns 400 into four chunks.
    /// </summary>
    public int MapLenth = 400;                             //人为设定的字段
    int[] level_Maps;

    public Transform createChunkCube;              //关卡出生点容器
    private Transform MapContent;

    string mapPath = "GameMap/";
    Vector3 CreatePos = Vector3.zero;

    void Awake()
    {
        // Root that every chunk is parented to. It is created in Awake, before any LoadMap call
        // can run.
        MapContent = new GameObject("Map").transform;
    }

    void Start()
    {
    }

    public void LoadMap(MapTheme stageID, bool isLoadLevel = false,int[] level_Maps=null)
    {
        StageID = stageID;
        if (isLoadLevel)
        {
            LoadLevelStage(StageID.ToString(), level_Maps);
            // Stores the length in the same 100-per-chunk units that Read divides by; level_Maps
            // must be non-null on this path.
            MapLenth = level_Maps.Length * 100;
        }
        else
        {
            ChunkInfoText = ((TextAsset)Resources.Load(mapPath + "StageChunkInfo")).text;
            // Splits on the newline character only. A row with fewer than two fields, such as a
            // blank trailing line, is skipped later by Read.
            lineArray = ChunkInfoText.Split("\n"[0]);
            Array = new string[lineArray.Length][];
            for (int i = 0; i < lineArray.Length; i++)
            {
                Array[i] = lineArray[i].Split(","[0]);
            }

            // The stageID argument is overridden here by GlobalData's theme, and the difficulty
            // and length also come from GlobalData.
            StageID = GlobalData.mapTheme;
            MapDifficulty = GlobalData.mapDifficulty;
            MapLenth = GlobalData.mapLength;
            // Seeding before Read makes the random chunk choice repeat for the same
            // GlobalData.seed.
            Random.seed = GlobalData.seed;
            LoadStage(StageID.ToString(), MapDifficulty, MapLenth);
        }
    }

    public void LoadGuideStage()
    {
        ChunkObjList = new List<GameObject>();

        // The guide uses a fixed sequence: Start, then Chunk_Guide1 (the loop runs only for i =
        // 1), then Finish.
        tempChunkObj = Instantiate(Resources.Load(mapPath + "Guide/Start") as GameObject, new Vector3(0f, 0f, -1f), Quaternion.identity) as GameObject;
        tempChunkObj.transform.parent = MapContent;//将该关卡片段归置到地图列表
        ChunkObjList.Add(tempChunkObj);
        for (int i = 1; i < 2; i++)
        {      
            CreatePos = tempChunkObj.transform.FindChild("CameraZoom/EndFlag").position;
            tempChunkObj = Instantiate(Resources.Load(mapPath + "Guide/Chunk_Guide" + i) as GameObject, CreatePos, Quaternion.identity) as GameObject;
            tempChunkObj.transform.parent = MapContent;//将该关卡片段归置到地图列表
            ChunkObjList.Add(tempChunkObj);
        }
        CreatePos = tempChunkObj.transform.FindChild("CameraZoom/EndFlag").position;
        tempChunkObj = Instantiate(Resources.Load(mapPath + "Guide/Finish") as GameObject, CreatePos, Quaternion.identity) as GameObject;
        tempChunkObj.transform.parent = MapContent;//将该关卡片段归置到地图列表
        ChunkObjList.Add(tempChunkObj);
    }

    //静态关卡组合
    void LoadLevelStage(string StageID, int[] levelMaps)
    {
        ChunkObjList = new List<GameObject>();

        // Start sits at z = -1; every later piece is placed at a world position taken from the
        // chain.
        tempChunkObj = Instantiate(Resources.Load(mapPath + StageID + "/Start") as GameObject, new Vector3(0f, 0f, -1f), Quaternion.identity) as GameObject;
        tempChunkObj.transform.parent = MapContent;//将该关卡片段归置到地图列表
        ChunkObjList.Add(tempChunkObj);

        for (int i = 0; i < levelMaps.Length; i++)
        {
            CreatePos = tempChunkObj.transform.FindChild("CameraZoom/EndFlag").position;          //获取前一个新生成片段末尾的点，用于生成下一个片段
            // A missing prefab is logged and skipped. tempChunkObj stays on the previous chunk, so
            // the next chunk attaches to the same EndFlag with no gap.
            if (Resources.Load(mapPath + StageID + "/Chunk_" + levelMaps[i]) == null)
            {
                Debuger.Log("<color=#FF0000>" + mapPath + StageID + "/Chunk_" + levelMaps[i] + " is null !</color>");
            }
            else
            {
                tempChunkObj = Instantiate(Resources.Load(mapPath + StageID + "/Chunk_" + levelMaps[i]) as GameObject, CreatePos, Quaternion.identity) as GameObject;
                tempChunkObj.transform.parent = MapContent;//将该关卡片段归置到地图列表
                //五星没对齐，向前偏移，五星刚好遮住键位提示
                if (tempChunkObj.transform.FindChild("Prop/Star_1"))
                {
                    // Setting a whole new local position also resets Star_1's local x and y to
                    // zero.
                    tempChunkObj.transform.FindChild("Prop/Star_1").localPosition = new Vector3(0f, 0f, -0.03f);
                }

                ChunkObjList.Add(tempChunkObj);
            }
        }

        // Finish attaches to the last chunk that loaded, or to Start when none did.
        CreatePos = tempChunkObj.transform.FindChild("CameraZoom/EndFlag").position;
        tempChunkObj = Instantiate(Resources.Load(mapPath + StageID + "/Finish") as GameObject, CreatePos, Quaternion.identity) as GameObject;
        tempChunkObj.transform.parent = MapContent;//将该关卡片段归置到地图列表
        ChunkObjList.Add(tempChunkObj);

    }

    void LoadStage(string StageID, int DifficultyLevel, int StageLength)//程序自动组合
    {
        List<string> StageChunk = new List<string>();
        // The returned list can be shorter than requested when the candidate pool runs out.
        StageChunk = Read(StageID, DifficultyLevel, StageLength);
        ChunkObjList = new List<GameObject>();

        tempChunkObj = Instantiate(Resources.Load(mapPath + StageID + "/Start") as GameObject, new Vector3(0f, 0f, -1f), Quaternion.identity) as GameObject;
        tempChunkObj.transform.parent = MapContent;//将该关卡片段归置到地图列表
        ChunkObjList.Add(tempChunkObj);
        for (int i = 0; i < StageChunk.Count; i++)
        {
            CreatePos = tempChunkObj.transform.FindChild("CameraZoom/EndFlag").position;          //获取前一个新生成片段末尾的点，用于生成下一个片段
            if (Resources.Load(mapPath + StageID + "/" + StageChunk[i]) == null)
            {
                Debuger.Log("<color=#FF0000>" + mapPath + StageID + "/Chunk_" + StageChunk[i] + " is null !</color>");
            }
            else
            {
                tempChunkObj = Instantiate(Resources.Load(mapPath + StageID + "/" + StageChunk[i]) as GameObject, CreatePos, Quaternion.identity) as GameObject;
                tempChunkObj.transform.parent = MapContent;//将该关卡片段归置到地图列表
                //五星没对齐，向前偏移，五星刚好遮住键位提示
                if (tempChunkObj.transform.FindChild("Prop/Star_1"))
                {
                    tempChunkObj.transform.FindChild("Prop/Star_1").localPosition = new Vector3(0f, 0f, -0.03f);
                }

                ChunkObjList.Add(tempChunkObj);
            }
        }
        CreatePos = tempChunkObj.transform.FindChild("CameraZoom/EndFlag").position;
        tempChunkObj = Instantiate(Resources.Load(mapPath + StageID + "/Finish") as GameObject, CreatePos, Quaternion.identity) as GameObject;
        tempChunkObj.transform.parent = MapContent;//将该关卡片段归置到地图列表
        ChunkObjList.Add(tempChunkObj);
    }

    List<string> Read(string StageID, int DifficultyLevel, int StageLength)//配置关卡片段编号
    {
        ChunkList = new List<string>();
        List<string> MustBeChunk = new List<string>();
        // Integer division gives the chunk count, so 400 becomes 4 and 450 also becomes 4.
        StageLength = StageLength / 100;//解析差异
        for (int i = 0; i < Array.GetLength(0); i++)
        {
            // A row passes when field 1 equals the theme and field 2 is within one of
            // DifficultyLevel, so level 3 accepts 2, 3 and 4.
            if (Array[i].Length > 1 && Array[i][1] == StageID)
            {
                if (Mathf.Abs(int.Parse(Array[i][2]) - DifficultyLevel) <= 1)
                {
                    // Rows flagged 1 also go into MustBeChunk, and such chunks appear at most once
                    // in the result.
                    if (int.Parse(Array[i][3]) == 1)
                    {
                        MustBeChunk.Add(Array[i][0]);
                    }
                    ChunkList.Add(Array[i][0]);
                }
            }
        }
        List<string> StageList = new List<string>();
        string lastStageEvent = null;
        string tempStage = null;
        while (StageList.Count < StageLength)
        {
            if (ChunkList.Count > 0)
            {
                // Integer Random.Range excludes its upper bound, so the pick is always a valid
                // index of ChunkList.
                tempStage = ChunkList[Random.Range(0, ChunkList.Count)];//随机生成新数字
            }
            else
            {
                return StageList;
            }
            // A once-only chunk that is already used is removed from the pool (one occurrence per
            // Remove) and another is drawn. An emptied pool ends the stage early.
            while (MustBeChunk.Contains(tempStage) && StageList.Contains(tempStage))
            {
                ChunkList.Remove(tempStage);    //素材不够上一个弹出去
                if (ChunkList.Count == 0)
                {
                    return StageList;
                }
                tempStage = ChunkList[Random.Range(0, ChunkList.Count)];    //随机生成新数字
            }
            // Redraws to avoid the same chunk twice in a row, but only while more than one
            // candidate exists; with a single candidate, repeats are allowed.
            while (tempStage == lastStageEvent && ChunkList.Count > 1)
            {
                tempStage = ChunkList[Random.Range(0, ChunkList.Count)];//随机生成新数字
            }

            StageList.Add(tempStage);
            lastStageEvent = tempStage;
        }
        // This reseed is reached only when the full length was filled; the early returns keep the
        // seeded sequence.
        Random.seed = Time.frameCount + (int)Time.time + Time.renderedFrameCount;

        return StageList;
    }

    [ContextMenu("ChunkRecycle")]
    public void ChunkRecycle()
    {
        // Destroys every tracked chunk but leaves the list entries in place.
        for (var i = 0; i < ChunkObjList.Count; i++)
        {
            Destroy(ChunkObjList[i]);
        }
    }

    void LoadEndlessStage(string StageID, int DifficultyLevel, int StageLength)                                           //程序自动组合
    {
        // Endless mode shows createChunkCube and moves it onto the last chunk instead of adding a
        // Finish piece.
        createChunkCube.gameObject.SetActive(true);
        List<string> StageChunk = Read(StageID, DifficultyLevel, StageLength);
        ChunkObjList = new List<GameObject>();

        tempChunkObj = Instantiate(Resources.Load(mapPath + StageID + "/Start") as GameObject, new Vector3(0f, 0f, -1f), Quaternion.identity) as GameObject;
        tempChunkObj.transform.parent = MapContent;//将该关卡片段归置到地图列表
        ChunkObjList.Add(tempChunkObj);
        for (int i = 0; i < StageChunk.Count; i++)
        {
            CreatePos = tempChunkObj.transform.FindChild("CameraZoom").FindChild("EndFlag").position;          //获取前一个新生成片段末尾的点，用于生成下一个片段
            if (Resources.Load(mapPath + StageID + "/" + StageChunk[i]) == null)
            {
                Debuger.Log("<color=#FF0000>" + mapPath + StageID + "/Chunk_" + StageChunk[i] + " is null !</color>");
            }
            else
            {
                tempChunkObj = Instantiate(Resources.Load(mapPath + StageID + "/" + StageChunk[i]) as GameObject, CreatePos, Quaternion.identity) as GameObject;
                tempChunkObj.transform.parent = MapContent;//将该关卡片段归置到地图列表
                ChunkObjList.Add(tempChunkObj);
            }
        }

        // Uses the last chunk's own origin, not its EndFlag.
        createChunkCube.transform.position = tempChunkObj.transform.position;
    }

    
    public void CreateEndlessChunk()
    {
        // Requests 50 chunks (5000 / 100) from the parsed table, so the table from the random
        // LoadMap path must already be loaded.
        List<string> StageChunk = Read(StageID.ToString(), MapDifficulty, 50 * 100);
        // From here on, only chunks made by this call are tracked.
        ChunkObjList = new List<GameObject>();

        for (int i = 0; i < StageChunk.Count; i++)
        {
            // Continues from the last chunk of the previous load, so some load must have set
            // tempChunkObj first.
            CreatePos = tempChunkObj.transform.FindChild("CameraZoom/EndFlag").position;          //获取前一个新生成片段末尾的点，用于生成下一个片段
            if (Resources.Load(mapPath + StageID + "/" + StageChunk[i]) == null)
            {
                Debuger.Log("<color=#FF0000>" + mapPath + StageID + "/Chunk_" + StageChunk[i] + " is null !</color>");
            }
            else
            {
                tempChunkObj = Instantiate(Resources.Load(mapPath + StageID + "/" + StageChunk[i]) as GameObject, CreatePos, Quaternion.identity) as GameObject;
                tempChunkObj.transform.parent = MapContent;//将该关卡片段归置到地图列表
                ChunkObjList.Add(tempChunkObj);
            }
        }
        createChunkCube.transform.position = tempChunkObj.transform.position;
    }

    void OnDestroy()
    {
        // Destroys and forgets all tracked chunks; the Map root itself is not destroyed here.
        for (var i = 0; i < ChunkObjList.Count; i++)
        {
            Destroy(ChunkObjList[i]);
        }
        ChunkObjList.Clear();
        tempChunkObj = null;
    }
}
