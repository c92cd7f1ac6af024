/*
 * Serves tip texts by position or at random from the game/gametip config, which Init deserializes
 * into the private gameTips array. Every getter returns an empty string while its array is null or
 * the index falls outside it.
 */
using UnityEngine;

public static class GameTip
{
    private static Tip[] generalTips;

    private static Tip[] gameTips = null;

    /// <summary>
    /// A null config result leaves gameTips unchanged, so the getters keep returning empty strings.
    /// </summary>
    public static void Init()
    {
				string xmlStr = ConfigManage.GetConfigInfo ("game/gametip");
				if (xmlStr != null) {
						GameTipXml xml = XMlDesSer.XmlDeserialize<GameTipXml> (xmlStr);
						gameTips = xml.gameTips;
				}
    }

    public static string GetGeneralTips(int index)
    {
        if (generalTips != null && index >= 0 && index < generalTips.Length)
        {
            return generalTips[index].tip;
        }
        return string.Empty;
    }

    public static string GetGameTips(int index)
    {
        if (gameTips != null && index >= 0 && index < gameTips.Length)
        {
            return gameTips[index].tip;
        }
        return string.Empty;
    }

    public static string GetGeneralTipsRand()
    {
        if (generalTips != null)
        {
            // Unity's int Random.Range excludes its upper bound, so the index stays within
            // 0..Length-1.
            int index = Random.Range(0, generalTips.Length);
            return generalTips[index].tip;
        }
        return string.Empty;
    }

    public static string GetGameTipsRand()
    {
        if (gameTips != null)
        {
            int index = Random.Range(0, gameTips.Length);
            return gameTips[index].tip;
        }
        return string.Empty;
    }
}

public class GameTipXml
{
    public Tip[] gameTips;
}
public class GeneralTipXml
{
    public Tip[] generalTips;
}
public class Tip
{
    public string tip;
}
