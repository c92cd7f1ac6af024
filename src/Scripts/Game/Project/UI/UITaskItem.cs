/*
 * One row of the task list. Init stores the task and fills the labels. RefItem looks up the local
 * player's progress for the task and shows the prize button only when the prize can be claimed.
 * The button asks UIManage for state 2, and UIManage refreshes the row while the task window is
 * open.
 */
using UnityEngine;

/// <summary>
/// 任务列表的一行: 名称、说明、奖励、状态, 完成后可领奖
/// </summary>
public class UITaskItem : MonoBehaviour
{
    [SerializeField] private UILabel lbTaskName;
    [SerializeField] private UILabel lbTaskDesc;
    [SerializeField] private UILabel lbTaskPrizeVal;
    [SerializeField] private UILabel lbTaskFinish;
    [SerializeField] private GameObject btnPrize;

    private Task mTask;

    public void Init(Task task)
    {
        mTask = task;
        RefItem(task);
    }

    public Task GetTask()
    {
        return mTask;
    }

    public void RefItem(Task task)
    {
        lbTaskName.text = task.TaskName;
        lbTaskDesc.text = task.TaskDesc;
        string prize = string.Empty;
        foreach (PrizeItem p in task.Prize)
            prize += " " + ResHelper.Self.GetItemName(p.PrizeType) + "x" + p.PrizeVal;
        lbTaskPrizeVal.text = ConstString.Constring.strJiangLi + ":" + prize;
        PTask state = Desk.Players[0].Task.TaskList.Find(t => t.TaskID == task.TaskID);
        // A task with no progress entry counts as state 0.
        int st = state == null ? 0 : state.TaskState;     //0未完成 1完成 2已领奖
        lbTaskFinish.text = st == 0 ? "未完成" : (st == 1 ? "可领取" : "已领取");
        btnPrize.SetActive(st == 1);
    }

    public void btnPrizeOnClick()
    {
        UIManage.Self.DoTask2Server(mTask.TaskID, 2);
    }
}
