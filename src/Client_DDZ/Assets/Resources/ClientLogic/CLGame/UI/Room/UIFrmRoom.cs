/*
 * Holds the room list form. Each of the four room buttons passes its index to
 * UIManage.Self.ShowRoomInfo. The form goes back to BeginPos both in Init and after every Show.
 */
using UnityEngine;

public class UIFrmRoom : UIFrmBase
{
	[SerializeField]
	private GameObject[] roomItem;
    [SerializeField]
    private Vector3 BeginPos = Vector3.zero;
    public float RoomScale = 1;

    protected override void Init()
    {
        base.Init();
        tranSelf.localPosition = BeginPos;
    }
	#region 按钮事件
	public void sm_roomItem0()
	{
        UIManage.Self.ShowRoomInfo(0);
	}

	public void sm_roomItem1()
	{
        UIManage.Self.ShowRoomInfo(1);
	}

	public void sm_roomItem2()
	{
        UIManage.Self.ShowRoomInfo(2);
	}

    public void sm_roomitem3()
    {
        UIManage.Self.ShowRoomInfo(3);
    }


	public void sm_PlayRoomClick()
	{
	}
    #endregion


    public override void Show()
    {
        base.Show();
        // This runs after base.Show, so BeginPos is restored each time the form is opened.
        tranSelf.localPosition = BeginPos;
    }



}
