/*
 * Drives an in-app rating prompt from server data. After a login event with result 1 or 2, it
 * fetches the prompt state through `ApiWWW` and keeps it in `Data`. `CheckStep` shows the prompt
 * through a static Android call only when the given step matches the server's step.
 * `PraiseBackT2G` receives the outcome as a string and reports it through `Step`, whose reply
 * updates `Data.step`. `CheckStep` and `ShowPraise` read `Data`, so they rely on `InitCallback`
 * having filled it.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;

public class MarketPraise : MonoBehaviour
{
  public const int STEP_COMPLETE = -1;
  public const int STEP_NONE = 0;
  public const int STEP_1 = 1;
  public const int STEP_2 = 2;
  private static MarketPraise self;
  public MarketPraiseInitData Data;

  public static MarketPraise Self
  {
    get
    {
      return MarketPraise.self;
    }
  }

  private void Awake()
  {
    // Each new instance replaces the static one returned by `Self`.
    MarketPraise.self = this;
    MessageLogic.event_Login += new Event_Login(this.MessageLogic_event_Login);
  }

  private void OnDestroy()
  {
    MessageLogic.event_Login -= new Event_Login(this.MessageLogic_event_Login);
  }

  private void Init()
  {
    Dictionary<string, string> headers = new Dictionary<string, string>();
    ApiWWW.request("MarketPraise", "init", headers, null, new ApiWWWCallback(this.InitCallback));
  }

  private void InitCallback(int status, string msg, object arg, string text)
  {
    try
    {
      if (status == 0 && text != string.Empty)
      {
        MarketPraiseInitRet json = JsonMapper.ToObject<MarketPraiseInitRet>(text);
        this.Data = json.data;
        return;
      }
    }
    catch (Exception ex)
    {
      UnityEngine.Debug.LogError("MarketPraise.InitCallback: StackTrace=" + ex.StackTrace + ", Message=" + ex.Message);
    }
    // Reached when the status is nonzero, the body is empty, or parsing threw.
    UnityEngine.Debug.LogError(msg);
  }

  public void CheckStep(int step)
  {
    // Only steps 1 and 2 can trigger the prompt. `STEP_NONE` and `STEP_COMPLETE` never do.
    if (!(step == STEP_1 && this.Data.step == STEP_1 || step == STEP_2 && this.Data.step == STEP_2))
      return;
    this.ShowPraise();
  }

  public void ShowPraise()
  {
    using (AndroidJavaClass androidJavaClass = new AndroidJavaClass(HallConfig.packageName))
    {
      // A zero raw class pointer means no Java class was resolved, so nothing is called.
      if (androidJavaClass.GetRawClass().ToInt32() == 0)
        return;
      try
      {
        androidJavaClass.CallStatic("showPraise", this.Data.market.p, this.Data.market.c);
      }
      catch (Exception ex)
      {
        UnityEngine.Debug.LogError("jc.CallStatic(\"showPraise\": StackTrace=" + ex.StackTrace + ", Message=" + ex.Message);
      }
    }
  }

  public void Step(bool isFinish)
  {
    Dictionary<string, string> headers = new Dictionary<string, string>();
    headers.Add("finish", isFinish ? "1" : "0");
    ApiWWW.request("MarketPraise", "step", headers, null, new ApiWWWCallback(this.StepCallback));
  }

  private void StepCallback(int status, string msg, object arg, string text)
  {
    try
    {
      if (status == 0 && text != string.Empty)
      {
        MarketPraiseStepRet json = JsonMapper.ToObject<MarketPraiseStepRet>(text);
        // Only `step` is replaced. The `market` info from init is kept.
        this.Data.step = json.data.step;
        return;
      }
    }
    catch (Exception ex)
    {
      UnityEngine.Debug.LogError("MarketPraise.StepCallback: StackTrace=" + ex.StackTrace + ", Message=" + ex.Message);
    }
    UnityEngine.Debug.LogError(msg);
  }

  public void PraiseBackT2G(string ret)
  {
    // Only the string "1" counts as finished. Any other value is sent as 0.
    this.Step(ret == "1");
  }

  private void MessageLogic_event_Login(int ret, Player p, string desc)
  {
    switch (ret)
    {
      case 1:
      case 2:
        this.Init();
        break;
    }
  }
}
