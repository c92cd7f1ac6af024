/*
 * Keeps static lists of Majiang tiles whose color was changed so they can be put back in one
 * batch. ChangeColor records a tile, then sets its color: unclick tiles go to a locked list and
 * every other color goes to a temporary list. UnLockColor and ReColor each revert one list and
 * empty it. SetLaizi stores tile lists for later use.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 牌组类:作为牌之间沟通的桥梁,传递每张牌的变化(改变颜色状态)
/// </summary>
public class PaiArr : MonoBehaviour {

	/// <summary>
	/// 桌面牌位置参考点
	/// </summary>
	[SerializeField]
	protected Transform[] keyPoint;
	/// <summary>
	/// 单个麻将牌预制
	/// </summary>
	[SerializeField]
	protected GameObject prefPai;
	
	protected static readonly Vector3 xoffset = new Vector3(0.3f, 0f, 0f);
	protected static readonly Vector3 yoffset = new Vector3(0, 0.22f, 0);
	protected static readonly Vector3 zoffset = new Vector3(0, 0, 0.41f);

	/// <summary>
	/// 桌牌玩家数。
	/// </summary>
	public const int cnPlayerNum = 3;
	/// <summary>
	/// 是否应该随机位置
	/// </summary>
	protected const bool flgInitRndPos = true;

	public static Majiang CurrDachuPai = null;
	private static List<Majiang> ChangeColorArr =new List<Majiang>();
	private static List<Majiang> LockColorArr =new List<Majiang>();
	/// <summary>
	/// 癞子牌数组，需在库存完成初始化后设置
	/// </summary>
	protected static List<byte> LaiziArr =new List<byte>();
	/// <summary>
	/// 杠牌数组，需在库存完成初始化后设置
	/// </summary>
	protected static List<byte> GangArr =new List<byte>();
	
	public static void ChangeColor(Majiang mj, MjColor col){
		if(col!=MjColor.unclick){
			ChangeColorArr.Add(mj);
		} else {
			LockColorArr.Add(mj);
		}
		mj.SetColor(col);
	}
	public static void UnLockColor() {
		if (LockColorArr.Count > 0) {
			foreach (Majiang mj in LockColorArr) {
				mj.ReColor ();
			}
			LockColorArr.Clear ();
		}
	}
	public static void ReColor(){
		if(ChangeColorArr.Count>0){
			foreach(Majiang mj in ChangeColorArr){
				// Tiles whose Huase is 8 keep their current color, but the Clear below still drops
				// them from the list.
				if(mj.Huase!=8)
					mj.ReColor();
			}
			ChangeColorArr.Clear();
		}
	}
	
	public static void SetLaizi(List<byte> lzArr,List<byte> gArr){
		// Stores the caller's lists by reference without copying them, so later edits the caller
		// makes to them show up here.
		LaiziArr=lzArr;
		GangArr=gArr;
	}
}
