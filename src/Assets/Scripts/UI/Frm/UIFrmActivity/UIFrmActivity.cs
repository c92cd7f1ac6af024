/*
 * Builds the activity list form. Init fills ActivityList once with fixed entries. Each Show then
 * lays them out top to bottom under ActivityItemRoot, using a pool of row objects that grows on
 * demand and is never shrunk. Rows beyond the current list length are deactivated, not destroyed,
 * so they can be reused on a later Show.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIFrmActivity : UIFrmBase {
    [SerializeField]
    UIActivityItem ActivityItemPrb;
    [SerializeField]
    Transform ActivityItemRoot;

    /// <summary>
    /// Pool of row instances, kept across Shows. Entry i always displays ActivityList[i].
    /// </summary>
    List<UIActivityItem> itemList = new List<UIActivityItem>();
    List<Activity> ActivityList = new List<Activity>();

    public float ItemScale;
    public int BeginItemPosY = 120;
    public int ItemHeight;

    protected override void Init()
    {
        base.Init();
        genData();
    }

    public override void Show()
    {
        base.Show();

        _show();
    }

    private void _show()
    {
        // The root position and the panel clip offset are reset together, so the list opens at its
        // start rather than where it was last scrolled.
        ActivityItemRoot.localPosition = Vector3.zero;
        ActivityItemRoot.GetComponent<UIPanel>().clipOffset = Vector2.zero;

        int p = 0; // 位置偏移量
        UIActivityItem item = null;

        if (ActivityList != null)
        {
            for (int i = 0; i < ActivityList.Count; i++)
            {
                // p always equals i inside this loop. A new row is created only when the pool has
                // no instance at this index yet.
                if (p >= itemList.Count)
                {
                    item = Instantiate(ActivityItemPrb);
                    itemList.Add(item);
                }
                else
                {
                    item = itemList[i];
                }

                item.transform.parent = ActivityItemRoot;
                // Rows step downward from BeginItemPosY. With BeginItemPosY 120 and ItemHeight
                // 100, the third row (p = 2) sits at y = -80.
                item.transform.localPosition = new Vector3(0f, BeginItemPosY - (p * ItemHeight), 0f);
                item.transform.localScale = new Vector3(ItemScale, ItemScale, ItemScale);

                item.Init(ActivityList[i]);

                item.gameObject.SetActive(true);
                p++;
            }
        }

        // Hides pooled rows left over from a longer earlier list.
        for (int i = p; i < itemList.Count; i++)
        {
            itemList[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Clears and refills the list. Because Init calls it, the share entry depends on the value of
    /// GameConfig.ShareEnable at that time.
    /// </summary>
    public void genData()
    {
        ActivityList.Clear(); 
        
        Activity task = new Activity();
        task.ID = 1;
        task.Name = "拜财神";
        task.Desc = "拜拜财神沾沾喜，每日财运亨通，惊喜不断！";
        task.Icon = "icon_1.png";
        task.State = 0;
        ActivityList.Add(task);

        task = new Activity();
        task.ID = 2;
        task.Name = "每日VIP礼包";
        task.Desc = "领取当前级别礼包，每日惊喜奖不停！";
        task.Icon = "icon_2.png";
        task.State = 0;
        ActivityList.Add(task);

        if (GameConfig.ShareEnable > 0)
        {
            // 开启分享才会有分享活动入口
            task = new Activity();
            task.ID = 3;
            task.Name = "每日分享";
            task.Desc = "每日分享领取各种奖励";
            task.Icon = "icon_3.png";
            task.State = 0;
            ActivityList.Add(task);
        }
    }

    public void btnClose()
    {
        base.Hide();

        UIManage.Self.ShowRoom();
    }
}
