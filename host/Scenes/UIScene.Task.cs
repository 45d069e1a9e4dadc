/*
 * Builds the lobby's task screen: LobbyScreen gives the TaskSenceManager, and its first module
 * holds the daily and growth lists, their two tab buttons and dots. DailyActiveManager and
 * GrowthTaskManager sit as children of the manager. Both lists share one TaskBar prefab. The third
 * dot goes on the main screen's TaskBtn, so the main screen must be built before this.
 */
using UnityEngine;

namespace Host
{
    /// <summary>The lobby's task screen: the daily and growth task lists with their tabs and red dots, and the
    /// daily activity data.</summary>
    public static partial class Scenes
    {
        static SenceModuleMove TaskScreen(GameObject root)
        {
            TaskSenceManager task = LobbyScreen<TaskSenceManager>(root, EScene.task, true);
            GameObject scene = task.Modules[0];
            Child<DailyActiveManager>(task.gameObject, "DailyActiveManager");
            Child<GrowthTaskManager>(task.gameObject, "GrowthTaskManager");
            // A task bar has a name, a progress text and clipped progress sprite, a get-award
            // button, a go-finish button, a finished sprite and three award slots.
            TaskBar bar = LobbyPrefab<TaskBar>("TaskBar", go =>
            {
                At<TextMesh>(go, "TaskNameText");
                At<TextMesh>(go, "Progress/ProgressText");
                At<tk2dClippedSprite>(go, "Progress/ProgressClip");
                At<tk2dUIItem>(go, "State/GetAwardBtn");
                At<tk2dUIItem>(go, "State/GoFinishBtn");
                At<tk2dSprite>(go, "State/FinishedSprite");
                for (int i = 0; i < 3; i++) At<TextMesh>(go, "AwardPanel/Award_" + i + "/NumText");
                for (int i = 0; i < 3; i++) At<tk2dSprite>(go, "AwardPanel/Award_" + i);
            });
            // Index 0 is the daily list and 1 the growth list. TaskHeadBtns and the first two
            // newHints follow the same order.
            task.TaskObjs = new TaskManagerBase[2];
            task.TaskObjs[0] = TaskList<TaskDailyMgr>(scene, "DailyTask", TaskType.Daily, bar);
            task.TaskObjs[1] = TaskList<TaskGrowthMgr>(scene, "GrowthTask", TaskType.Growth, bar);
            TaskDailyMgr daily = (TaskDailyMgr)task.TaskObjs[0];
            daily.giftBoxBtn = Child<tk2dUIItem>(daily.gameObject, "giftBoxBtn");
            // The activity box stays shut (grey) until TaskDailyMgr counts the tasks it needs.
            daily.giftBoxBtn.gameObject.AddComponent<tk2dSprite>().color = new Color(0.75f, 0.75f, 0.75f, 1f);
            daily.giftBoxBtn.enabled = false;
            // The daily tab is open, the growth list waits behind it (TaskSenceManager's HidePos).
            task.TaskObjs[1].transform.localPosition = Vector3.forward;
            task.TaskHeadBtns = new tk2dUIItem[2];
            // Three dots for two tabs: slots 0 and 1 sit on the tab buttons, slot 2 on the main
            // screen.
            task.newHints = new NewMsgHintDot[3];
            for (int i = 0; i < 2; i++)
            {
                task.TaskHeadBtns[i] = Child<tk2dUIItem>(scene, "TaskHeadBtn_" + i);
                task.TaskHeadBtns[i].gameObject.AddComponent<tk2dSprite>();
                task.newHints[i] = Dot(task.TaskHeadBtns[i].gameObject, "NewHint");
            }
            // The third dot is the main screen's task button's.
            task.newHints[2] = Dot(((MainSceneManager)root.GetComponent<UISceneManager>().Sences[(int)EScene.main]).TaskBtn.gameObject, "NewHint");
            return task;
        }

        /// <summary>
        /// Makes the list as a child of parent with its type and bar prefab. Its bars go into the
        /// scroll's content container, which becomes Content.
        /// </summary>
        static T TaskList<T>(GameObject parent, string name, TaskType type, TaskBar bar) where T : TaskManagerBase
        {
            T list = Child<T>(parent, name);
            list.taskType = type;
            list.taskPre = bar;
            list.scroll = Scroll(list.gameObject, "Scroll");
            list.Content = list.scroll.contentContainer.transform;
            return list;
        }
    }
}
