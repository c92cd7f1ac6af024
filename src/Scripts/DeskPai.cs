/*
 * Manages the wall of face-down tiles on the table: Start builds 84 tiles, as 14 two-tile stacks
 * on each of three anchor points, and hides them. SetSaiziArr uses the dice to fill PaiIndex with
 * the order tiles are drawn in. Fapai hides and removes tiles from either end of that order, and
 * SetLeftPai assigns values to the tiles along it. The visible flag is cleared by Hide and set by
 * Init; while it is false, the dealing, dice and highlight methods return early.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DeskPai : PaiArr {
    const int cnRowNum = 14;
    const int cnLayerNum = 2;	// 每行叠放层数

	private Majiang Laizipi;
    private List<Majiang> AllPai = new List<Majiang>();
    /// <summary>
    /// Indexed as stack*2 + layer, so even entries are layer 0 and odd entries are layer 1 of the
    /// same stack.
    /// </summary>
    Vector3[] allPaiPos = new Vector3[28]; // 每行每层牌的位置

    /// <summary>
    /// Draw order: each entry is an index into AllPai, and position 0 is the head end.
    /// </summary>
    private List<int> PaiIndex = new List<int>();
    private bool visible = true;

    public DeskPai(){}


    public Majiang LaiziPi { get { return Laizipi; } }
    public Majiang Head {
        get { if (PaiIndex.Count > 0) { return AllPai[PaiIndex[0]]; }
        return null; }
    }
    public Majiang Tail
    {
        get
        {
            int len = PaiIndex.Count;
            if (len > 0)
            {
                // When the last two entries are a stack's layer 1 and layer 0 (e.g. ...,23,22),
                // the layer 1 tile counts as the tail; Fapai's tail branch removes tiles in the
                // same order.
                if ((len-2>-1) && (PaiIndex[len - 2] - PaiIndex[len - 1] == 1))
                {
                    return AllPai[PaiIndex[len-2]];
                }else
                return AllPai[PaiIndex[len-1]];
            }return null;
        }
    }

    void Start()
    {
        InitAllPos();

        for (int i = 0; i < 3; ++i)
        {
            for (int j = 0; j < cnRowNum; ++j)
            {
                for (int l = 0; l < cnLayerNum; ++l)
                {
                    // The AllPai index ends up as wall*28 + stack*2 + layer, which is the
                    // numbering SetSaiziArr relies on.
                    int ll = j * 2 + l;
                    GameObject go = Instantiate(prefPai) as GameObject;
                    Majiang majiang = go.GetComponent<Majiang>();
                    majiang.SetParent(keyPoint[i]);
                    majiang.LocalPos = allPaiPos[ll];
                    majiang.Visible = false;
                    AllPai.Add(majiang);
                }
            }
        }

        //////////初始化癞子牌///////////
        GameObject lzpgo = Instantiate(prefPai) as GameObject;
        Laizipi = lzpgo.GetComponent<Majiang>();
        Laizipi.SetParent(transform);
        Laizipi.Visible = false;
    }

    void InitAllPos()
    {
        for (int i = 0; i < cnRowNum; ++i)
        {
            for (int j = 0; j < cnLayerNum; ++j)
            {
                int ij = i * 2 + j;
                allPaiPos[ij] = xoffset * i + yoffset * j;
                // Adds a small random jitter along zoffset, at most 3% of its length either way.
                allPaiPos[ij] += zoffset * UnityEngine.Random.Range(-1.0f, 1.0f) * 0.03f;
            }
        }
    }

    public void Init()
    {
        visible = true;
        Laizipi.Visible = false;
        foreach (Majiang m in AllPai)
        {
            m.Visible = false;
        }
    }
    public void Hide()
    {
        visible = false;
        Laizipi.Visible = false;
        foreach (Majiang m in AllPai)
        {
            m.Visible = false;
        }
    }
    /// <summary>
    /// Shows the tiles without setting visible, so this alone does not re-enable the dealing
    /// methods.
    /// </summary>
    public void Show()
    {
        foreach (Majiang m in AllPai)
        {
            m.Visible = true;
        }
    }
    //*************掉线重连*************
    public void ReConncet(byte zhuangIdx, byte[] saizi,int leftpai, int ganpai, byte pizi)
    {
        // Only hides the wall, leaving visible false so that dealing and dice calls are ignored
        // until Init runs.
        Hide();
    }
    // 发牌
    //*************从牌堆中发牌*************
    public void Fapai(int num, bool ishead){
        // If fewer than num entries remain, nothing is removed from either end.
        if(!visible){ return;}
        if (ishead)
        {
            if (PaiIndex.Count >= num)
            {
                for (int i = 0; i < num; i++)
                {
                    AllPai[PaiIndex[0]].Visible = false;
                    PaiIndex.RemoveAt(0);
                }
            }
        }else{
            if (PaiIndex.Count >= num)
            {
                for (int k = 0; k < num; k++)
                {
                    int index = PaiIndex.Count;
                    if ((index - 2 > -1) && (PaiIndex[index - 2] - PaiIndex[index - 1] == 1))
                    {
                        AllPai[PaiIndex[index-2]].Visible = false;
                        PaiIndex.RemoveAt(index-2);
                    }else{
                        AllPai[PaiIndex[index-1]].Visible = false;
                        PaiIndex.RemoveAt(index-1);
                    }
                }
            }
        }
    }
    /// <summary>
    /// indx is a position in the draw order, not an AllPai index, and out-of-range positions are
    /// ignored.
    /// </summary>
    public void Fapai(int indx){

        if(!visible){ return;}
        if (PaiIndex.Count > indx)
        {
            AllPai[PaiIndex[indx]].Visible = false;
            PaiIndex.RemoveAt(indx);
        }
    }

    // 摇色子
    // zhuangIdx ： 庄家座位号
    // saizi : 色子点数
    public void SetSaiziArr(byte zhuangIdx, byte[] saizi)
    {
        if (!visible) { return; }
        PaiIndex.Clear();
        byte total = 0;
        // Only positive dice count; because min starts at 7, it stays 7 when no die is positive.
        byte min = 7;
        foreach (byte item in saizi)
        {
            if (item > 0)
            {
                total += item;
                if (min > item)
                {
                    min = item;
                }
            }
        }

        // Example: zhuangIdx 0 and dice 3 and 4 give total 7 and min 3, so wall (0+7-1)%3 = 0 and
        // stack 10. The start is 0+20+1 = 21, the layer 1 tile of that stack. The order runs 21
        // down to 0, then 83 down to 22, covering all 84 tiles.
        int card_position_index = (zhuangIdx + total - 1) % 3;
        int card_index = 13 - min;
        int left_pai_start = card_position_index * cnRowNum * 2 + card_index * 2 +1;

        for (int i = left_pai_start; i > -1; i--)
        {
            PaiIndex.Add(i);
        }
        for (int j = 83; j > left_pai_start; j--)
        {
            PaiIndex.Add(j);
        }


    }

    public void UpdateLaiziPos(bool playanim)
    {
    }

    //剩余牌
    public void SetLeftPai(List<byte> DeskPai)
    {
        if (!visible) { return; }
        // The coroutine assigns one value per frame.
        StartCoroutine(FenLeftPai(DeskPai));
    }

    private IEnumerator FenLeftPai(List<byte> DeskPai)
    {
        int leng = DeskPai.Count;

        for (int i = 0; i < leng; i++)
        {
            // The i-th value goes to the i-th tile in draw order, so the list must be no longer
            // than PaiIndex.
            AllPai[PaiIndex[i]].PaiVal = DeskPai[i];
            yield return 1;
        }
	}

    public void FindPaiChangecol(byte val)
    {
        if (!visible)
        {
            return;
        }
        // Only the laizi tile is checked against val.
        if (Laizipi.PaiVal == val)
        {
            ChangeColor(Laizipi, MjColor.select);
        }
        
    }
}
