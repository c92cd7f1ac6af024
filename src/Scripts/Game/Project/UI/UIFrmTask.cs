/*
 * Shows a scrolling list of task rows for one of three categories, chosen by a row of toggles.
 * Show turns on the first toggle and resets CurrType to 0, so that OnCheck always rebuilds the
 * list. OnCheck maps the first toggle that is on to a type from 1 to 3 and passes it to
 * ShowTaskByType. Types 1 and 2 fill UITaskItem rows from the task config, and type 3 fills
 * UIAchicItem rows from AchieveConfig. Both kinds of row live under the same scroll root and are
 * kept in pools: rows are created only when a pool is too short, and are hidden rather than
 * destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIFrmTask : UIFrmBase
{
    
    /// <summary>
    /// Local position of the first row. Each later row moves down from it.
    /// </summary>
    public int BeginItemPosY;
    public int BeginItemPosX;
    /// <summary>
    /// Position and clip offset that the scroll panel is reset to whenever the category changes, so
    /// that a new list starts at the top.
    /// </summary>
    public float ItemPosX;
    public float ItemPosY;
    public float ItemClipOffsetX = 0f;
    public float ItemClipOffsetY = 0f;
    /// <summary>
    /// Vertical spacing of task rows. Achievement rows use a fixed 85 instead.
    /// </summary>
    public float ItemGap;
    private List<UITaskItem> itemList = new List<UITaskItem>();
    private List<UIAchicItem> AchiList = new List<UIAchicItem>();
    [SerializeField]
    private UITaskItem TaskItemPrb;
    [SerializeField]
    private UIAchicItem AchiItemPrb;
    [SerializeField]
    private UIToggle[] ToggleTypes;
    [SerializeField]
    private Transform TaskItemRoot;
    /// <summary>
    /// 0 means no category is shown yet. ShowTaskByType skips any call whose type equals this
    /// value.
    /// </summary>
    private int CurrType = 0;
    protected override void Init()
    {
        base.Init();
        
    }
    public override void Show()
    {
        base.Show();
        ToggleTypes[0].value = true;
        CurrType = 0;
        OnCheck();
    }
    /// <summary>
    /// 根据类型显示任务
    /// </summary>
    /// <param name="type">1新手任务2日常任务3成就任务</param>
    void ShowTaskByType(int type)
    {
        // Clicking the tab that is already selected does nothing, so the pooled rows are not
        // rebuilt.
        if (CurrType == type)
        {
            return;
        }
        CurrType = type;
        List<Task> tasks = null;
        if (type == 1 ||type == 2)
        {

            if (type == 1)
            {
                tasks = GameConfig.TaskConfig.TaskList1;
            }
            else if (type == 2)
            {
                tasks = GameConfig.TaskConfig.TaskList2;
            }
            TaskItemRoot.localPosition = new Vector3(ItemPosX, ItemPosY, 0);
            TaskItemRoot.GetComponent<UIPanel>().clipOffset = new Vector2(ItemClipOffsetX, ItemClipOffsetY);
            int index = 0;
            UITaskItem task = null;
            // Achievement rows share TaskItemRoot, so they are hidden before the task rows are
            // laid out.
            for (int i = 0; i < AchiList.Count; i++)
            {
                AchiList[i].gameObject.SetActive(false);
               
            }
            if (tasks != null)
            {
                for (int i = 0; i < tasks.Count; i++)
                {
                    if (index >= itemList.Count)
                    {
                        task = Instantiate<UITaskItem>(TaskItemPrb);
                        itemList.Add(task);
                    }
                    else
                    {
                        task = itemList[i];
                    }
                    task.transform.parent = TaskItemRoot;
                    // For example, with BeginItemPosY 0 and ItemGap 100, the third row (index 2)
                    // is placed at y = -200.
                    task.transform.localPosition = new Vector3(BeginItemPosX, BeginItemPosY - index * ItemGap, 0);
                    task.transform.localScale = new Vector3(1, 1, 1);
                    task.Init(tasks[i]);
                    task.gameObject.SetActive(true);
                    index++;
                }
            }

            // Hides pooled rows left over from a longer list. For example, with 5 pooled rows and
            // 3 tasks, rows 3 and 4 are hidden.
            for (int i = index; i < itemList.Count; i++)
            {
                itemList[i].gameObject.SetActive(false);
            }
        }
        else if (type == 3)
        {
            TaskItemRoot.localPosition = new Vector3(ItemPosX, ItemPosY, 0);
            TaskItemRoot.GetComponent<UIPanel>().clipOffset = new Vector2(ItemClipOffsetX, ItemClipOffsetY);
            int index = 0;
            UIAchicItem task = null;
            // Task rows are hidden first, so a null achievement list below leaves the panel empty.
            for (int i = 0; i < itemList.Count; i++)
            {
                itemList[i].gameObject.SetActive(false);
            }
            if (AchieveConfig.achList == null)
            {
                return;
            }
            // An empty achievement list is filled by AchieveConfig.Init before the loop reads it.
            if (AchieveConfig.achList.Count == 0)
            {
                AchieveConfig.Init();
            }
            for (int i = 0; i < AchieveConfig.achList.Count; i++)
            {
                if (index >= AchiList.Count)
                {
                    task = Instantiate<UIAchicItem>(AchiItemPrb);
                    AchiList.Add(task);
                }
                else
                {
                    task = AchiList[i];
                }
                task.transform.parent = TaskItemRoot;
                task.transform.localPosition = new Vector3(BeginItemPosX,(BeginItemPosY - index * 85), 0);
                task.transform.localScale = new Vector3(1, 1, 1);
                task.Init(AchieveConfig.achList[i], "bg14");
                task.gameObject.SetActive(true);
                index++;
            }
        }
    
    }
    /// <summary>
    /// Finds the first pooled row whose Task has the same TaskID and calls RefItem with that row's
    /// own Task object. Rows that are hidden are searched too. If nothing matches, nothing happens.
    /// </summary>
    public void SetTaskItemState(Task task)
    {
        for (int i = 0; i < itemList.Count; i++)
        {
            Task t = itemList[i].GetTask();
            if (t != null && t.TaskID == task.TaskID)
            {
                this.itemList[i].RefItem(t);
                break;
            }

        }
    }
    /// <summary>
    /// 选择任务
    /// </summary>
    public void OnCheck()
    {
        // Toggle index i maps to type i + 1. The first toggle that is on wins.
        for (int i = 0; i < ToggleTypes.Length; i++)
        {
            if (ToggleTypes[i].value)
            {
                ShowTaskByType(i + 1);
                break;
            }
        }
    }
    /// <summary>
    /// Closing this frame also brings the room view back.
    /// </summary>
    public void btnClose()
    {

        this.Hide();
        UIManage.Self.ShowRoom();
    }
}
