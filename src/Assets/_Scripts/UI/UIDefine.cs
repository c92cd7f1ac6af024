/// <summary>
/// UI窗体所在的层级, 同层的窗体同时只显示一个 (数值即预制体里保存的值, 顺序对应UIFrmBase.depthArr)
/// </summary>
public enum UILayer
{
    BackGround = 0,
    Menu = 1,
    Game = 2,
    Oper = 3,
    MsgBox = 4,
    OptTop = 5
}

/// <summary>
/// 窗体状态 (UIManage.GetFrmState)
/// </summary>
public enum IFormState
{
    Hide = 0,
    Show = 1,
    None = 2        //还没加载
}

public delegate void UIFrmDone();
public delegate string CheckVal(string val);
public delegate bool CheckRet(string val);
public delegate void InputNumClose(string val, byte oper);
