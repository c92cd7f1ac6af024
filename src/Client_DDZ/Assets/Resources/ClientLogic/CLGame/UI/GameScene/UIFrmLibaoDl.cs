/*
 * Shows a prize dialog in one of two modes picked by a byte flag: 1 or 2 shows one detail record
 * from the prize info with its texts and tools, and 0 shows a plain list of items with fixed title
 * and button texts. InitPos switches on one slot per item, up to four, and shifts the goods row so
 * the visible slots stay centred. The close and OK buttons report 0 or 1 once to whoever
 * subscribed to OnOperRet and then hide the form.
 */
using System;
using UnityEngine;


public class UIFrmLibaoDl : UIFrmBase
{
	[SerializeField]
	private UILabel[] txtTitile;

	[SerializeField]
	private UILibaoItem[] ItemArr;

	[SerializeField]
	private  GameObject[] objArr;

	[SerializeField]
	private  Transform rootGoods;
    [SerializeField]
    private Transform rootBtn;
    [SerializeField]
    private GameObject objNo;
    [SerializeField]
    private UILabel[] txtDes;
    [SerializeField]
    private UILabel[] btnText;
    /// <summary>
    /// Turns on one slot per item, capped at four, and moves the row left by 60 for each slot after
    /// the first; for example, 3 items give x = 3 and a row at (-120, 50). A count of 0 or less
    /// leaves every slot hidden and the row at the origin. Both description labels are cleared
    /// here, so callers set them afterwards.
    /// </summary>
    void InitPos(int count)
    {
        foreach (var item in objArr )
        {
            item.SetActive(false);
        }

        int x=0;
        Vector3 po = Vector3.zero;
        if (count == 1)
        {
            x=1;
            po = new Vector3(0, 50, 0);
        }
        else if(count==2)
        {
            x=2;
            po = new Vector3(-60, 50, 0);
        }
        else if (count == 3)
        {
            x=3;
            po = new Vector3(-120, 50, 0);
        }
        else if (count >= 4)
        {
            x=4;
            po = new Vector3(-180, 50, 0);
        }
        rootGoods.transform.localPosition = po;
        for (int i = 0; i < x;i++ )
        {
            objArr[i].SetActive(true);
        }
        txtDes[0].text = string.Empty;
        txtDes[1].text = string.Empty;
    }

	/// <summary>
	/// isexit 2 selects arr12 and 1 selects arr11, while any other value leaves cur_json null. If
	/// neither branch below matches, every item is still reset by Init but the form is never shown.
	/// </summary>
	public  void Show(Json_GetPrize_LoginPrize info,byte isexit)
    {
        Login_InputInfo cur_json = null;
        if (isexit == 2)
            cur_json = info.arr12;
        else if (isexit == 1)
            cur_json = info.arr11;

        foreach(var p in ItemArr)
        {
            p.Init();
        }
        if (cur_json != null && cur_json.tools != null && isexit != 0)
        {
            // The existing title is kept when s3 is empty.
            if (!cur_json.s3.Equals(string.Empty))
            {
                foreach (var p in txtTitile)
                {
                    p.text = cur_json.s3;
                }
            }
            InitPos(cur_json.tools.Count);
            txtDes[0].text = cur_json.s1;
            txtDes[1].text = cur_json.s2;
            btnText[0].text = cur_json.s6;

            // Detail mode puts the button at x = 0, and list mode below puts it at -110.
            rootBtn.transform.localPosition = new Vector3(0, -75, 0);
            if (cur_json.tools != null)
            {
                // Both loops stop at the shorter of the slot array and the data list, so extra
                // tools are dropped rather than indexed past ItemArr.
                for (int i = 0; i < ItemArr.Length && i < cur_json.tools.Count; i++)
                {
                    ItemArr[i].Show(cur_json.tools[i]);
                }
            }
            objNo.SetActive(true);
            base.Show();

        }
        else if (info.arr10 != null && isexit == 0)
        {
            InitPos(info.arr10.Count);
            rootBtn.transform.localPosition = new Vector3(-110, -75, 0);
            foreach (var p in txtTitile)
            {
                p.text = ConstString.Constring.strMeirijaingli;
            }
            btnText[0].text = ConstString.Constring.strLingqu;

            for (int i = 0; i < ItemArr.Length && i < info.arr10.Count; i++)
            {
                ItemArr[i].Show(info.arr10[i]);
            }
            objNo.SetActive(false);
            base.Show();
        }
	}

	public event UIFrmOperRet OnOperRet;
	public void close_click()
	{
		// Subscribers are cleared after one call, so each time the form is opened a new handler
		// has to be attached.
		if (OnOperRet != null)
		{
			OnOperRet(0);
			OnOperRet = null;
		}
		Hide();
	}
    public void ok_click()
	{
		if (OnOperRet != null)
		{
			OnOperRet(1);
			OnOperRet = null;
		}
		Hide();
	}

}
