/*
 * Builds the game's persistent objects from Resources prefabs at startup and groups the table UI
 * under a Table object that is switched off after one frame.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 启动: 代替Unity的第一个场景, 创建场景里挂着脚本的对象.
/// 牌桌的对象挂在Table下: 第一帧激活, 让它们的 Start 跑完(有的 Self 在 Start 里设, 断线重连的 4_60 可能和
/// 切到牌桌在同一帧到), 之后进入桌子之前不激活(UIManage.CurrScene)
/// </summary>
public class GameStart : MonoBehaviour
{
	public static GameObject Table;
	static readonly string[] hallObjs = { "MessageLogic", "UIManage", "GameRun", "ResHelper", "SoundHelper", "EffectHelper", "GameMsg", "OperWWW", "MarketPraise", "GameVerInterface" };
	static readonly string[] tableObjs = { "uiMainOper", "uiUserinfo", "uiGameBegin", "UIFrmGameChat", "uiGameOper", "uiSuanfen", "UIPiaoFen", "uiGameLaba", "uiDaojishi", "uiBtnFunction", "DeskPai" };

	void Awake()
	{
		// Only this starter object itself is marked to survive scene loads.
		DontDestroyOnLoad(gameObject);
		foreach (string name in hallObjs)
			Spawn(name);
		Table = new GameObject("Table");
		foreach (string name in tableObjs)
			Spawn(name).transform.parent = Table.transform;
	}

	IEnumerator Start()
	{
		// Waiting one frame lets the table objects' Start methods run before Table is deactivated.
		yield return null;
		Table.SetActive(false);
	}

	GameObject Spawn(string name)
	{
		GameObject go = Instantiate(Resources.Load(name)) as GameObject;
		go.name = name;
		return go;
	}
}
