using UnityEngine;

public class UIActivityItem : MonoBehaviour {
    [SerializeField]
    UILabel lbTaskName;
    [SerializeField]
    UILabel lbTaskDesc;
    [SerializeField]
    UILabel lbTaskFinish;
    [SerializeField]
    UITexture lbTaskImg;
    [SerializeField]
    UIButton btnDoTask;
    [SerializeField]
    UIButton btnPrize;
    [SerializeField]
    UISprite sptBack;

    Activity mTask;

    public void Init(Activity task)
    {
        TaskConfig taskconfig = GameConfig.TaskConfig;

        int ret = 0;
        mTask = task;
        lbTaskName.text = task.Name;
        lbTaskDesc.text = task.Desc;

#if true
            lbTaskImg.mainTexture = GameWWW.GetTexture(GameConfig.ActivityImgPath + task.Icon, string.Empty, null, GetimgCallback); ;
#endif

        if (ret == 2)
        {
            lbTaskFinish.enabled = true;
            btnDoTask.gameObject.SetActive(false);
            btnPrize.gameObject.SetActive(false);
        }
        else if (ret == 1)
        {
            lbTaskFinish.enabled = false;
            btnDoTask.gameObject.SetActive(false);
            btnPrize.gameObject.SetActive(true);
        }
        else if (ret == 0)
        {
            lbTaskFinish.enabled = false;
            btnDoTask.gameObject.SetActive(true);
            btnPrize.gameObject.SetActive(false);
        }
        else
        {
            lbTaskFinish.enabled = false;
            btnDoTask.gameObject.SetActive(false);
            btnPrize.gameObject.SetActive(false);
        }
    }

    public void btnDoTaskOnClick()
    {
        UIManage.Self.GetFrm<UIFrmActivity>().btnClose();

        switch (mTask.ID)
        {
            case 1:
                UIManage.Self.GetFrm<Caishen>().ShowIdx(0, string.Empty); 
                break;
            case 2:
                UIManage.Self.GetFrm<UIFrmVipPrize>().Show();
                break;
            case 3:
                UIManage.Self.GetFrm<UIFrmShare>().Show();
                break;
        }
    }

    public void btnPrizeOnClick()
    {
    }

    void GetimgCallback(int ret, Texture2D Tex, object arg)
    {
        if (ret == 0)
        {
            lbTaskImg.mainTexture = Tex;
        }
    }
}
