/*
 * Keeps a saved queue of pending iOS pay records and reports each one to a server until it is
 * settled. The records live in one static dataIosPay, which is loaded from PlayerPrefs as JSON and
 * saved back after every change. Adding a record also starts a coroutine on MessageLogic.instance
 * that requests the stored URL of the first record every five seconds and keeps or drops that
 * record based on the reply. InitDicPayInfo must run before AddPayInfo, because AddPayInfo reads
 * the shared state.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IosPay
{
  private static dataIosPay currIosPay = (dataIosPay) null;
  private const string IosPayURL = "";
  private static bool IsRun = false;

  public static void InitDicPayInfo()
  {
    if (IosPay.currIosPay != null)
      return;
    IosPay.currIosPay = IosPay.GetIosPayConfig();
    IosPay.StartPayCallBack();
  }

  /// <summary>
  /// The key is PwdMd5 of the info, so adding the same info twice keeps only the first entry.
  /// </summary>
  public static void AddPayInfo(string info)
  {
    string key = MessageData.PwdMd5(info);
    if (IosPay.currIosPay.arr.ContainsKey(key))
      return;
    IosPay.currIosPay.arr.Add(key, new dataIosPayItem()
    {
      count = 0,
      info = info
    });
    IosPay.SaveIosPayConfig(IosPay.currIosPay);
    IosPay.StartPayCallBack();
  }

  private static void RemovePayInfo(string key)
  {
    if (!IosPay.currIosPay.arr.ContainsKey(key))
      return;
    IosPay.currIosPay.arr.Remove(key);
    IosPay.SaveIosPayConfig(IosPay.currIosPay);
  }

  private static void StartPayCallBack()
  {
    MessageLogic.instance.StartCoroutine(IosPay.IOSPayCallBack());
  }

  private static IEnumerator IOSPayCallBack()
  {
    // IsRun stops a second call from starting a parallel loop. Records added while the loop runs
    // are still picked up, because the keys are read again on each pass.
    if (!IosPay.IsRun)
    {
      IosPay.IsRun = true;
      while (IosPay.currIosPay.arr.Count > 0)
      {
        List<string> tlist = new List<string>();
        tlist.AddRange((IEnumerable<string>) IosPay.currIosPay.arr.Keys);
        // Always takes the first key, so an unsettled record is retried before any later ones.
        string tmpkey = tlist[0];
        dataIosPayItem tmpitem = IosPay.currIosPay.arr[tmpkey];
        WWW www = new WWW(tmpitem.info);
        yield return (object) www;
        if (string.IsNullOrEmpty(www.error))
        {
          try
          {
            httpIosPayRet httpIosPayRet = JsonMapper.ToObject<httpIosPayRet>(www.text);
            // An empty ret or ret "3" keeps the record for another try. Ret "1" or any unlisted
            // value removes it.
            if (string.IsNullOrEmpty(httpIosPayRet.ret))
              ;
            else if (httpIosPayRet.ret.Equals("1"))
              IosPay.RemovePayInfo(tmpkey);
            else if (httpIosPayRet.ret.Equals("2"))
            {
              ++tmpitem.count;
              // Each "2" reply raises count by one. The sixth such reply makes count 6, and 6 > 5
              // removes the record.
              if (tmpitem.count > 5)
                IosPay.RemovePayInfo(tmpkey);
            }
            else if (!httpIosPayRet.ret.Equals("3"))
              IosPay.RemovePayInfo(tmpkey);
          }
          catch
          {
            Debug.LogError((object) ("IOSPayCallBack text is err" + www.text));
          }
        }
        else
        {
          if (www.error != null)
            Debug.LogError((object) ("IOSPayCallBack err:" + www.error));
          if (www.text != null)
            Debug.LogError((object) ("IOSPayCallBack err text:" + www.text));
        }
        // Also waits after a failed request, so retries come at most every five seconds.
        yield return (object) new WaitForSeconds(5f);
      }
      IosPay.IsRun = false;
    }
  }

  /// <summary>
  /// Missing or unreadable saved data gives an empty queue.
  /// </summary>
  public static dataIosPay GetIosPayConfig()
  {
    dataIosPay payConfig = new dataIosPay();
    if (PlayerPrefs.HasKey("PAY_IOS_DATA"))
    {
      try
      {
        string json = PlayerPrefs.GetString("PAY_IOS_DATA");
        payConfig = JsonMapper.ToObject<dataIosPay>(json);
      }
      catch (Exception ex)
      {
        Debug.LogError((object) ex.Message);
      }
    }
    return payConfig;
  }

  public static void SaveIosPayConfig(dataIosPay data)
  {
    try
    {
      if (data == null)
        return;
      string str = JsonMapper.ToJson((object) data);
      PlayerPrefs.SetString("PAY_IOS_DATA", str);
    }
    catch (Exception ex)
    {
      Debug.LogError((object) ex.Message);
    }
  }
}
