/*
 * One reward cell in a gift pack. Init blanks the cell. Show takes the icon from Resources when
 * type is "0", or from the item config otherwise, and limits the width to 90 while keeping the
 * aspect ratio.
 */
using UnityEngine;

public class UILibaoItem : MonoBehaviour {
    [SerializeField]
    UITexture img;
    [SerializeField]
    UILabel txtName;
    public void Init()
    {
        img.enabled = false;
        txtName.text = string.Empty;
    }
	public void Show(LoginPrizeItem item)
    {
        img.enabled = true;
        txtName.text = item.s;
        Texture2D tex = null;
        if (item.type == "0")
        {
            tex = Resources.Load("Libao/coin_" + item.prizeid) as Texture2D;
        }
        else
        {
            SrcItemConfig srcitem = GameConfig.SrcItemList;
            ItemSrc it = srcitem.GetSrcItemById(int.Parse(item.prizeid));
            tex = it.GetItemIco();
        }
        img.mainTexture = tex;
        if (tex == null) return;    // 图标还在下载
        // For example, a 180x120 texture is shown at 90x60, and a 64x64 texture keeps its size.
        if (tex.width > 90)
        {
            img.width = 90;
            img.height = (int)(90 * tex.height * 1.0f / tex.width);
        }
        else
        {
            img.width = tex.width;
            img.height = tex.height;
        }
    }
}
