/*
 * Holds the data classes for saved pay records, shop and item configuration, and shop purchases.
 * ShopItem and ItemSrc fetch their icons lazily through GameWWW.GetTexture and cache the texture.
 * When their callback later reports ret 0, they store the texture and raise a static event so that
 * listeners can refresh. ShopConfig finds items by shop id, coin type or item id, and posts
 * purchases as a form through GameWWW.DownLoad. BuyCallback then turns the reply into a call of
 * the caller's BuyItemCallback, and WWWArg carries the caller's argument and callback through the
 * request.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Xml.Serialization;
using LitJson;
using UnityEngine;

/// <summary>
/// IosPay saves this whole object to PlayerPrefs as JSON. The keys of arr are PwdMd5 of each item's
/// info.
/// </summary>
public class dataIosPay
{
	/// <summary>
	/// 保存支付
	/// </summary>
	public Dictionary<string, dataIosPayItem> arr = new Dictionary<string, dataIosPayItem>();
}

/// <summary>
/// In IosPay, count rises by one for each "2" reply, and info is the URL requested for the record.
/// </summary>
public class dataIosPayItem
{
	/// <summary>
	/// 次数
	/// </summary>
	public int count = 0;
	public string info = string.Empty;
}

/// <summary>
/// IosPay.IOSPayCallBack reads only ret from the server reply.
/// </summary>
public class httpIosPayRet
{
	public string ret = string.Empty;
}

public class ShopItem
{
    public int Itemid;
    public string ItemName;
    public string ItemImg;
    public string Shopdesc;
    public int Srcid;
    public int SrcNum;
    public int CoinType;
    public long CoinVal;
    public int ShorOrder;
    public int ShopType;
    public int BuyType;
    public int Limit_vip;
    public int Limit_Num = 1;
    public int[] VipRebate = new int[]
	{
		10000,
		10000,
		10000,
		10000,
		10000,
		10000
	};
    public string VipTip = string.Empty;
    public int Num;
    /// <summary>
    /// XmlIgnore keeps the cached texture and the callback out of XML serialization.
    /// </summary>
    [XmlIgnore]
    private Texture2D Texture;
    [XmlIgnore]
    public DownItemIcoCallBack callback;

    /// <summary>
    /// For example, Srcid 500 with SrcNum 10 gives 10, while Srcid 20000 gives 1 whatever SrcNum
    /// is.
    /// </summary>
    public int MinBuyNum
    {
        get
        {
            if (Srcid < 10000)
            {
                return SrcNum;
            }
            else
            {
                return 1;
            }
        }
    }

    /// <summary>
    /// Each call while Texture is still null repeats the GetTexture request. A texture returned at
    /// once is cached. Otherwise GetimgCallback can fill the cache later.
    /// </summary>
    public Texture2D GetShopIco()
    {
        if (Texture == null)
        {
            string url = GameConfig.URL_ItemIco + ItemImg;
            string localpach = GameConfig.ImgDataPath + ItemImg;
            Texture2D tex = GameWWW.GetTexture(localpach, url, null, new GetImgCallBack(GetimgCallback));
            if (tex != null)
            {
                Texture = tex;
            }
        }
        return Texture;
    }

    public void SetShopIco(Texture2D Tex)
    {
        Texture = Tex;
    }

    /// <summary>
    /// Only ret 0 stores the texture and forwards it to ShopConfig.EventDown, which raises DownIco
    /// for this item. Other ret values leave Texture null, so the next GetShopIco call tries again.
    /// </summary>
    void GetimgCallback(int ret, Texture2D Tex, System.Object arg)
    {
        if (ret == 0)
        {
            Texture = Tex;
            ShopConfig.EventDown(ret, this, Tex);
        }
    }
}

public class ItemSrc
{
    public int Srcid;
    public string SrcName = string.Empty;
    public string SrcPic = string.Empty;
    public string SrcDesc = string.Empty;
    public string SrcDesc2 = string.Empty;
    public int SrcType = 1;
    public int UseType = 3;
    public int BagCanUse;
    public int ShowType;
    public int UseTarget;
    public string UseEffect = string.Empty;
    public int Count;
    public int Grade;
    [XmlIgnore]
    private Texture2D Texture;

    /// <summary>
    /// The event is static, so one handler hears icon completions from every ItemSrc instance.
    /// </summary>
    public static event EventDownSrcItemIco eventDownSrcItemIco;

    public Texture2D GetItemIco()
    {
        if (Texture == null)
        {
            string url = GameConfig.URL_ItemIco + SrcPic;
            string localpach = GameConfig.ImgDataPath + SrcPic;
            Texture2D tex = GameWWW.GetTexture(localpach, url, null, new GetImgCallBack(GetimgCallback));
            if (tex != null)
            {
                Texture = tex;
            }
        }
        return Texture;
    }

    public void SetItemIco(Texture2D Tex)
    {
        Texture = Tex;
    }

    void GetimgCallback(int ret, Texture2D Tex, System.Object arg)
    {
        if (ret == 0)
        {
            Texture = Tex;
            if (eventDownSrcItemIco != null)
            {
                eventDownSrcItemIco(this);
            }
        }
    }
}

public class SrcItemConfig
{
    public List<ItemSrc> ItemList = new List<ItemSrc>();

    /// <summary>
    /// Returns the first item with a matching Srcid, or null if none matches.
    /// </summary>
    public ItemSrc GetSrcItemById(int id)
    {
        for (int i = 0; i < ItemList.Count; i++)
        {
            if (ItemList[i].Srcid == id)
            {
                return ItemList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns null for an unknown id. The copy takes the descriptive and use fields but not
    /// ShowType, Grade or the texture, and sets Count to num instead of the source count.
    /// </summary>
    public ItemSrc CloneItem(int id, int num)
    {
        ItemSrc item = null;
        ItemSrc find = GetSrcItemById(id);
        if (find != null)
        {
            item = new ItemSrc();
            item.SrcDesc = find.SrcDesc;
            item.Srcid = find.Srcid;
            item.SrcName = find.SrcName;
            item.SrcPic = find.SrcPic;
            item.SrcDesc = find.SrcDesc;
            item.SrcDesc2 = find.SrcDesc2;
            item.SrcType = find.SrcType;
            item.UseEffect = find.UseEffect;
            item.UseTarget = find.UseTarget;
            item.UseType = find.UseType;
            item.BagCanUse = find.BagCanUse;
            item.Count = num;
        }
        return item;
    }
}

public class ShopType
{
    public int ShopID;
    public string ShopName = string.Empty;
    public List<ShopItem> ItemList = new List<ShopItem>();
    public int Cointype;
}

public class ShopConfig
{
    public List<ShopType> List = new List<ShopType>();
    /// <summary>
    /// HiddenShop is not in List, so the coin-type and shop-id lookups never see it. Only
    /// GetShopItemByID searches it, as a last resort.
    /// </summary>
    public ShopType HiddenShop = new ShopType();

    public static event EventDownShopItemIco DownIco;

    /// <summary>
    /// Texurue is not forwarded. Handlers receive only the item.
    /// </summary>
    public static void EventDown(int ret, ShopItem item, Texture2D Texurue)
    {
        if (ret == 0 &&
            DownIco != null)
        {
            DownIco(item);
        }
    }

    public static ShopType GetShopTypeByCoinType(ShopConfig shop, int cointype)
    {
        for (int i = 0; i < shop.List.Count; i++)
        {
            if (shop.List[i].Cointype == cointype)
            {
                return shop.List[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Keeps scanning later shops with the same ShopID if the first one lacks the item, and returns
    /// null when no shop has it.
    /// </summary>
    public static ShopItem GetShopItemByShopid(ShopConfig shop, int shopid, int itemid)
    {
        for (int i = 0; i < shop.List.Count; i++)
        {
            if (shop.List[i].ShopID == shopid)
            {
                for (int k = 0; k < shop.List[i].ItemList.Count; k++)
                {
                    if (shop.List[i].ItemList[k].Itemid == itemid)
                    {
                        return shop.List[i].ItemList[k];
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Searches only the first shop whose Cointype matches. Items in later shops with the same coin
    /// type are not found.
    /// </summary>
    public static ShopItem GetShopItemByCointype(ShopConfig shop, int CoinType, int itemid)
    {
        ShopType find = GetShopTypeByCoinType(shop, CoinType);
        if (find != null)
        {
            for (int k = 0; k < find.ItemList.Count; k++)
            {
                if (find.ItemList[k].Itemid == itemid)
                {
                    return find.ItemList[k];
                }
            }
        }

        return null;
    }

    /// <summary>
    /// The search order is coin type 1, then 0, then 4, then HiddenShop, and the first match wins.
    /// An item id found in both shop 1 and shop 0 resolves to the entry in shop 1.
    /// </summary>
    public static ShopItem GetShopItemByID(int itemid)
    {
        ShopItem item = null;
        ShopConfig shopConfig = GameConfig.ShopList;
        item = GetShopItemByCointype(shopConfig, 1, itemid);
        if (item == null)
        {
            item = GetShopItemByCointype(shopConfig, 0, itemid);
        }
        if (item == null)
        {
            item = GetShopItemByCointype(shopConfig, 4, itemid);
        }
        if (item == null)
        {
            for (int i = 0; i < shopConfig.HiddenShop.ItemList.Count; i++)
            {
                if (shopConfig.HiddenShop.ItemList[i].Itemid == itemid)
                {
                    return shopConfig.HiddenShop.ItemList[i];
                }
            }
        }

        return item;
    }

    /// <summary>
    /// If the item is not found, this only logs an error, and the callback is never invoked.
    /// </summary>
    public static void BuyItemByWeb(int uid, string pwdmd5, int sp, ShopConfig shop, int shopid,
        int itemid, int num, System.Object arg, BuyItemCallback callback)
    {
        ShopItem item = GetShopItemByShopid(shop, shopid, itemid);
        if (item != null)
        {
            BuyItemByWeb(uid, pwdmd5, sp, item, num, arg, callback);
        }
        else
        {
            Debug.LogError("not find item");
        }
    }

    public static void BuyItemByWeb(int uid, string pwdmd5, int sp, ShopItem item, 
        int num, System.Object arg, BuyItemCallback callback)
    {
        string ver = "1";
        string url = GameConfig.URL_BuyItem;
        WWWForm data = new WWWForm();

        int mytime = MessageLogic.Time_Server;
        // The hash input is ver, uid, sp, pwdmd5, platform number and server time, concatenated in
        // that order with no separators. The same values are then sent as arr0 to arr5.
        string idcodestr = MessageData.PwdMd5(ver + uid.ToString() + sp.ToString() +
            pwdmd5 + ((int)Application.platform).ToString() + mytime.ToString());

        data.AddField("arr0", ver);
        data.AddField("arr1", uid);
        data.AddField("arr2", sp);
        data.AddField("arr3", pwdmd5);
        data.AddField("arr4", (int)Application.platform);
        data.AddField("arr5", mytime);
        data.AddField("arr6", idcodestr);
        data.AddField("arr7", item.Itemid);
        data.AddField("arr8", num);
        data.AddField("arr9", item.CoinType);

        WWWArg sendarg = new WWWArg();
        sendarg.arg = arg;
        sendarg.callback = callback;
        GameWWW.DownLoad(url, data, sendarg, new DownLoadCallback(BuyCallback));
    }

    /// <summary>
    /// A reply with an error or empty text leaves the default Json_BuyItem_Type, and the callback
    /// still runs. A parse failure sets result to "1000" and clears msg.
    /// </summary>
    static void BuyCallback(WWW www, System.Object arg)
    {
        Json_BuyItem_Type json = new Json_BuyItem_Type();
        try
        {
            if (www.error == null 
                && www.text != string.Empty)
            {
                Debug.Log(www.text);
                json = JsonMapper.ToObject<Json_BuyItem_Type>(www.text);
                if (json.RetInt == 0)
                {

                }
            }
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.Message);
            json.result = "1000";
            json.msg = string.Empty;
        }

        // The cast throws unless arg is the WWWArg built in BuyItemByWeb.
        WWWArg resarg = (WWWArg)arg;
        if (resarg.callback != null)
        {
            BuyItemCallback callback = (BuyItemCallback)resarg.callback;
            // The last argument is always 0.
            callback(json.RetInt, json.msg, json.arr8.tidInt, json.arr8.tcountInt, json.arr8.coin_typeInt, 0);
        }
    }
}

/// <summary>
/// Bundles the caller's argument and callback as plain objects so that they pass through
/// GameWWW.DownLoad. BuyCallback casts them back.
/// </summary>
public class WWWArg
{
    public System.Object arg;
    public System.Object callback;
}
