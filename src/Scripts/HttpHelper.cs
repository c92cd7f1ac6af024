/*
 * Runs one HTTP request as a coroutine with overlapping retries: after an optional delay it starts
 * a `WWW` request. It starts another copy whenever an attempt fails or the newest attempt has run
 * past its share of the time budget, up to `TryCount` copies. The first copy to finish without
 * error wins and every other copy is disposed. The callback gets result 0 and the winning `WWW`,
 * or result 1 and null when all copies fail or the total time runs out. Each step is logged, and
 * the log lines are also collected into `msg` for the callback.
 */
using System.Collections;
using UnityEngine;

internal class HttpHelper
{
  public static IEnumerator WWW(
    string Url,
    WWWForm Form,
    int TryCount,
    float TimeOut,
    float delayTime,
    WWWCallBack Callback,
    object[] args)
  {
    if (delayTime > 0)
      yield return new WaitForSeconds(delayTime);
    // `index` counts how many attempts have been started and is the next free slot in `www` and
    // `btime`.
    int index = 0;
    if (TryCount <= 0)
      TryCount = 1;
    WWW[] www = new WWW[TryCount];
    float alltime = TimeOut;
    float curr_time = Time.time;
    float[] btime = new float[TryCount];
    int state = -1;
    int create = 0;
    int error_count = 0;
    // With no total timeout, each attempt gets 5 seconds. For example, `TryCount` 3 and `TimeOut`
    // 0 give `alltime` 15 and `b_timeout` 5.
    if (alltime <= 0)
      alltime = TryCount * 5;
    float b_timeout = alltime / TryCount;
    if (b_timeout <= 0)
      b_timeout = 5f;
    string str = "WWW is begin time=" + curr_time.ToString() + "  TryCount=" + TryCount.ToString() + "  ptimeout=" + b_timeout.ToString() + " TimeOut=" + TimeOut.ToString() + "alltime=" + alltime.ToString() + " Url=" + Url;
    string msg = str + "\n";
    Debug.Log(str);
    www[index] = Form == null ? new WWW(Url) : new WWW(Url, Form);
    btime[index] = Time.time;
    ++index;
    string debug_infor1 = "WWW: create index=" + (index - 1).ToString() + "  is timeout btime=" + btime[index - 1].ToString() + " now=" + Time.time.ToString();
    msg = msg + debug_infor1 + "\n";
    Debug.LogWarning(debug_infor1);
    while (state < 0)
    {
      // Waits one frame between polls.
      yield return 1;
      create = 0;
      error_count = 0;
      for (int i = 0; i < index; ++i)
      {
        if (www[i] != null && www[i].isDone)
        {
          if (www[i].error == null)
          {
            state = i;
            break;
          }
          string debug_infor2 = "WWW err: time=" + Time.time.ToString() + " www[" + i.ToString() + "].error=" + www[i].error;
          msg = msg + debug_infor2 + "\n";
          Debug.LogWarning(debug_infor2);
          // Clearing the slot marks this attempt as failed. It is then counted below, and a
          // replacement can be started this frame.
          www[i] = null;
          create = 1;
        }
        if (www[i] == null)
          ++error_count;
      }
      if (state < 0)
      {
        // Only the newest attempt is timed. Older slow attempts keep running alongside the new
        // one.
        if (www[index - 1] != null && (double) Time.time - (double) btime[index - 1] > (double) b_timeout)
          create = 1;
        if (index <= TryCount - 1 && create > 0)
        {
          www[index] = Form == null ? new WWW(Url) : new WWW(Url, Form);
          btime[index] = Time.time;
          ++index;
          string debug_infor2 = "WWW: create index=" + (index - 1).ToString() + "  is timeout btime=" + btime[index - 1].ToString() + " now=" + Time.time.ToString();
          msg = msg + debug_infor2 + "\n";
          Debug.LogWarning(debug_infor2);
        }
        // `error_count` only counts started slots, so this is reached only after all `TryCount`
        // attempts have been started and have failed.
        if (error_count >= TryCount)
          state = 1000000;
        if ((double) Time.time - (double) curr_time > (double) alltime)
          state = 1000000;
      }
    }
    string debug_infor = "WWW is end endtime=" + Time.time.ToString() + " state=" + state.ToString() + "  index=" + index.ToString() + "  errorCount=" + error_count.ToString() + "  url=" + Url;
    msg = msg + debug_infor + "\n";
    Debug.LogWarning(debug_infor);
    if (state < TryCount)
    {
      // The winning `WWW` is not disposed here. It is handed to the callback.
      for (int i = 0; i < TryCount; ++i)
      {
        if (i != state && www[i] != null)
        {
          www[i].Dispose();
          www[i] = null;
        }
      }
      if (Callback == null)
        yield break;
      Callback(0, curr_time, Time.time, delayTime, www[state], msg, args);
    }
    else
    {
      for (int i = 0; i < TryCount; ++i)
      {
        if (www[i] != null)
          www[i].Dispose();
        www[i] = null;
      }
      if (Callback == null)
        yield break;
      Callback(1, curr_time, Time.time, delayTime, null, msg, args);
    }
  }

  public delegate void WWWCallBack(
    int result,
    float btime,
    float etime,
    float delaytime,
    WWW www,
    string msg,
    object[] args);
}
