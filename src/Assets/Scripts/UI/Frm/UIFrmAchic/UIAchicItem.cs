/*
 * Fills one achievement row from the first desk player's progress on that achievement and the
 * achievement's configured type.
 */
using UnityEngine;

public class UIAchicItem : MonoBehaviour {
    [SerializeField]
    UILabel lbTaskName;
    [SerializeField]
    UILabel lbTaskDesc;
    [SerializeField]
    UILabel lbTaskPrizeVal;
    [SerializeField]
    UILabel lbTaskFinish;
    [SerializeField]
    UISprite sptBack;
    [SerializeField]
    UISlider ProgressBar;

    Ach mTask;

    /// <summary>
    /// Fills the row from the player's current value. For example, with ach.val 3 and a target of
    /// 10, the slider shows 0.3 and the label reads "3/10" in yellow. Once the value reaches the
    /// target, the description is hidden and the max-level text is shown instead. The backname
    /// parameter is not read here.
    /// </summary>
    public void Init(Ach task, string backname)
    {
        achieve ach = Desk.Players[0].GetAchieveByID(task.ID);

        AchieveType acht = AchieveConfig.GetAchieveType(ach);

        string desc = acht.strDesc;

        mTask = task;
        lbTaskName.text = acht.strName;
        // The configured description holds a "*" placeholder, which is replaced with the player's
        // current count.
        lbTaskDesc.text = desc.Replace("*", ach.val.ToString());
        lbTaskPrizeVal.text = ConstString.Constring.strJiangLi + ":" + acht.PrizeVal.ToString() + ConstString.CoinName[(int)acht.PrizeType];

        ProgressBar.value = (float)ach.val / (float)acht.Val;
        if (ach.val >= acht.Val)
        {
            lbTaskDesc.enabled = false;
            lbTaskFinish.text = ConstString.Constring.strMaxLevel;
        }
        else
        {
            // [ffff00]...[-] is NGUI colour markup, so only the numbers are drawn in yellow.
            lbTaskFinish.text = ConstString.Constring.strRenWuJinDu + ":[ffff00]"+ach.val+"/"+acht.Val+"[-]";
            lbTaskDesc.enabled = true;
        }
        lbTaskFinish.enabled = true;
    }
}
