/*
 * Loads text assets from Resources and keeps a logo UIAtlas taken from a downloaded asset bundle,
 * from which GetUinfo_Logo returns sprites named by number. IE_DownLoadRes fills LogoAssetAtlas;
 * until then GetUinfo_Logo returns null and leaves Atlas unchanged.
 */
using UnityEngine;
using System.Collections;
using System;
public class HallResHelper : MonoBehaviour
{
  public static UIAtlas LogoAssetAtlas = null;


  public static TextAsset LoadTexgAsset(string path)
  {
    TextAsset text = Resources.Load(path) as TextAsset;
    if (text == null) {
      Debug.LogError(" load " + path + "  false");
    }
    return text;
  }

  private static IEnumerator IE_DownLoadRes(string url, MonoBehaviour mon, DownLoadCallBack callback)
  {
    WWW www = new WWW(url);
    yield return www;
    if (www.assetBundle != null) {
      try {
        LogoAssetAtlas = www.assetBundle.LoadAsset("UILogoAtlas", typeof(UIAtlas)) as UIAtlas;
      } catch (Exception) {
        LogoAssetAtlas = null;
      }
    }

    if (null != callback) {
      callback(www);
    }
  }

  public static UISpriteData GetUinfo_Logo(int type, ref UIAtlas Atlas)
  {
    if (LogoAssetAtlas == null) {
      return null;
    }
    Atlas = LogoAssetAtlas;
    return LogoAssetAtlas.GetSprite(type.ToString());
  }


}
