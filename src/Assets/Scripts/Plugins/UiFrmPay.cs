
/// <summary>
/// 第三方渠道支付：SDK 通过 ThirdPayT2G 要求游戏发起充值
/// </summary>
public class UiFrmPay : UIFrmBase
{
    public static UiFrmPay Self { get { return UIManage.Self.GetFrm<UiFrmPay>(); } }

    /// <summary>custom "金额[_货币类型]"，货币类型缺省 2</summary>
    public void DoPay(string custom)
    {
        // "600_3" pays 600 with type 3 and "600" uses type 2; non-numeric parts make int.Parse
        // throw. A return value of 1 shows the login tip.
        string[] arr = custom.Split('_');
        if (MessageLogic.chongzhi(int.Parse(arr[0]), arr.Length > 1 ? int.Parse(arr[1]) : 2) == 1)
        {
            UIManage.Self.GetFrm<UIFrmTips>().Show("请先登陆", 3.0f);
        }
    }
}
