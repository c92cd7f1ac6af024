/*
 * Handles every server message whose main command is 4 and builds the requests the client sends
 * under that same main command. Awake stores the first instance as the static Self and subscribes
 * to MessageLogic.event_MessageArrivaled, and OnDestroy removes that subscription. DealGameMsg
 * routes each message by sub-command to a DealMsg_4_x reader. Each reader pulls fields in a fixed
 * order, maps seat ids to local player indices through Desk.GetPlayerIndexBySiteId, and passes the
 * result to GameRun.Self. Each SendMsg_4_x method calls InitMessageHead(4, n), writes its fields,
 * then sends. The order of reads and writes is the wire layout, so a skipped or reordered read
 * shifts every field after it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameMsg : MonoBehaviour
{
    /// <summary>
    /// Holds the first instance to run Awake; later instances never replace it.
    /// </summary>
    private static GameMsg self = null;
    /// <summary>
    /// Returns null until some instance has run Awake.
    /// </summary>
    public static GameMsg Self
    {
        get
        {
            return self;
        }
    }
    private void Awake()
    {
        // Only the first instance becomes Self, but every instance still subscribes below, so each
        // live instance handles incoming messages.
        if (self == null)
        {
            self = this;
        }
        // Paired with the removal in OnDestroy, so a destroyed object stops receiving messages.
        MessageLogic.event_MessageArrivaled += DealGameMsg;
    }
    private void OnDestroy()
    {
        MessageLogic.event_MessageArrivaled -= DealGameMsg;
    }
    /// <summary>
    /// Messages with any other main command, and command 4 with an unlisted sub-command, are
    /// ignored without reading their body.
    /// </summary>
    private void DealGameMsg(MessageData msg)
    {
        if (msg.MessageCmd == 4)
        {
            switch (msg.MessageSCmd)
            {
                case 1:
                    DealMsg_4_1(msg);
                    break;
                case 9:
                    DealMsg_4_9(msg);
                    break;
                case 10:
                    DealMsg_4_10(msg);
                    break;
                case 11:
                    DealMsg_4_11(msg);
                    break;
                case 12:
                    DealMsg_4_12(msg);
                    break;
                case 13:
                    DealMsg_4_13(msg);
                    break;
                case 20:
                    DealMsg_4_20(msg);
                    break;
                case 21:
                    DealMsg_4_21(msg);
                    break;
                case 22:
                    DealMsg_4_22(msg);
                    break;
                case 48:
                    DealMsg_4_48(msg);
                    break;
                case 49:
                    DealMsg_4_49(msg);
                    break;
                case 50:
                    DealMsg_4_50(msg);
                    break;
                case 60:
                    DealMsg_4_60(msg);
                    break;
                case 100:
                    DealMsg_4_100(msg);
                    break;
                default:
                    break;
            }
        }
    }
    /// <summary>
    /// The body is one byte: 20 when isReady is true, 10 otherwise.
    /// </summary>
    public void SendMsg_4_1(bool isReady)
    {
        MessageData msgData = new MessageData();
        MessageManage.InitMessageHead(msgData, 4, 1);
        byte msg = 10;
        if (isReady)
        {
            msg = 20;
        }
        msgData.WriteDate(msg);
        MessageManage.SendMessage(msgData);
    }

    /// <summary>
    /// Body layout is own seat id, then piaomax, then opt, one byte each.
    /// </summary>
    public void SendMsg_4_9(byte piaomax,byte opt)
    {
        MessageData msgData = new MessageData();
        MessageManage.InitMessageHead(msgData, 4, 9);
        byte SiteId = Desk.GetMySiteID();
        msgData.WriteDate(SiteId);
        msgData.WriteDate(piaomax);
        msgData.WriteDate(opt);
        MessageManage.SendMessage(msgData);
    }

    public void SendMsg_4_10()
    {
        MessageData msgData = new MessageData();
        MessageManage.InitMessageHead(msgData, 4, 10);
        byte SiteId = Desk.GetMySiteID();
        msgData.WriteDate(SiteId);
        MessageManage.SendMessage(msgData);
    }

    /// <summary>
    /// Also sent automatically as the reply to every incoming 4_11.
    /// </summary>
    public void SendMsg_4_11()
    {
        MessageData msgData = new MessageData();
        MessageManage.InitMessageHead(msgData, 4, 11);
        byte SiteId = Desk.GetMySiteID();
        msgData.WriteDate(SiteId);
        MessageManage.SendMessage(msgData);
    }

    /// <summary>
    /// Body layout is a constant byte 1, own seat id, tile count, the tiles in ascending order,
    /// then annum times three. Sort reorders the caller's list in place. The count and the product
    /// are both cut to a byte; for example, annum 2 is sent as 6.
    /// </summary>
    public void SendMsg_4_13(List<byte> Liangpai,byte annum)
    {
        MessageData msgData = new MessageData();
        MessageManage.InitMessageHead(msgData, 4, 13);
        byte bh = 1;
        msgData.WriteDate(bh);
        byte SiteId = Desk.GetMySiteID();
        msgData.WriteDate(SiteId);
        byte n = (byte)Liangpai.Count;
        msgData.WriteDate(n);
        // Subtracting two bytes yields an int, so the comparison gives ascending order without
        // wrapping.
        Liangpai.Sort((a, b) => {return a - b; });
        foreach (var pai in Liangpai)
        {
            msgData.WriteDate(pai);
        }
        annum = (byte)(annum * 3);
        msgData.WriteDate(annum);
        MessageManage.SendMessage(msgData);
    }

    /// <summary>
    /// oper is narrowed to a single byte here, while DealMsg_4_20 reads its operation field as an
    /// Int32.
    /// </summary>
    public void SendMsg_4_21(PaiOper oper,byte pai,byte type)
    {
        MessageData msgData = new MessageData();
        MessageManage.InitMessageHead(msgData, 4, 21);
        byte SiteId = Desk.GetMySiteID();
        msgData.WriteDate(SiteId);
        msgData.WriteDate((byte)oper);
        msgData.WriteDate(pai);
        msgData.WriteDate(type);
        MessageManage.SendMessage(msgData);
    }

    /// <summary>
    /// Sends own seat id followed by a fixed zero byte.
    /// </summary>
    public void SendMsg_4_22()
    {
        MessageData msgData = new MessageData();
        MessageManage.InitMessageHead(msgData, 4, 22);
        byte SiteId = Desk.GetMySiteID();
        msgData.WriteDate(SiteId);
        msgData.WriteDate((byte)0);
        MessageManage.SendMessage(msgData);
    }

    /// <summary>
    /// The body is the single byte 1.
    /// </summary>
    public void SendMsg_4_100()
    {
        MessageData msgData = new MessageData();
        MessageManage.InitMessageHead(msgData, 4, 100);
        msgData.WriteDate((byte)1);
        MessageManage.SendMessage(msgData);
    }

    /// <summary>
    /// Reads seat id and a status byte and forwards both with the seat converted to a player index.
    /// </summary>
    private void DealMsg_4_1(MessageData msg)
    {
        byte siteId = msg.ReadByte();
        byte msgId = msg.ReadByte();
        byte playerId = Desk.GetPlayerIndexBySiteId(siteId);
        GameRun.Self.G_PlayerReady(playerId, msgId);
    }
    private void DealMsg_4_9(MessageData msg)
    {
        byte siteId = msg.ReadByte();
        byte piaoMax = msg.ReadByte();
        byte piaoCount = msg.ReadByte();
        byte playerId = Desk.GetPlayerIndexBySiteId(siteId);
        GameRun.Self.G_PlayerSelectPiao(playerId, piaoMax, piaoCount);
    }
    /// <summary>
    /// Layout is seat id, banker seat id, four dice bytes, jinpai, tile count, then the tiles.
    /// jinpai is read only to keep later fields aligned. Every byte is consumed even when the seat
    /// does not map to index 0, and in that case the data is dropped.
    /// </summary>
    private void DealMsg_4_10(MessageData msg)
    {
        byte siteId = msg.ReadByte();
        byte bankerId = msg.ReadByte();
        byte[] dicesArry = new byte[4];
        dicesArry[0] = msg.ReadByte();
        dicesArry[1] = msg.ReadByte();
        dicesArry[2] = msg.ReadByte();
        dicesArry[3] = msg.ReadByte();
        byte jinpai = msg.ReadByte();
        byte count = msg.ReadByte();
        List<byte> paiList = new List<byte>();
        for (int i = 0; i < count; i++)
        {
            paiList.Add(msg.ReadByte());
        }
        byte playerId = Desk.GetPlayerIndexBySiteId(siteId);
        byte bankerIndex = Desk.GetPlayerIndexBySiteId(bankerId);
        // Before G_Begin, the tile list is scrambled with 100 random swaps. Random.Range(1, 100)
        // on ints returns 1 to 99, and the modulo keeps each index inside the list; with 13 tiles,
        // a roll of 27 picks index 1.
        if (playerId == 0)
        {
            //洗牌
            for (int i = 0; i < 100; i++)
            {
                int a1 = UnityEngine.Random.Range(1, 100) % count;
                int a2 = UnityEngine.Random.Range(1, 100) % count;
                byte temp = paiList[a1];
                paiList[a1] = paiList[a2];
                paiList[a2] = temp;
            }
            GameRun.Self.G_Begin(bankerIndex, dicesArry, paiList);
        }
    }
    /// <summary>
    /// Nothing is read from the body; the client answers at once with its own seat id.
    /// </summary>
    private void DealMsg_4_11(MessageData msg)
    {
        SendMsg_4_11();  
    }
    /// <summary>
    /// Reads four Int32 values; the second and fourth only advance the reader.
    /// </summary>
    private void DealMsg_4_12(MessageData msg)
    {
        int fangjianDijing = msg.ReadInt32();
        int unUse1 = msg.ReadInt32();
        int caifubeilv = msg.ReadInt32();
        int unUse2 = msg.ReadInt32();
        GameRun.Self.G_SetCaifu(fangjianDijing, caifubeilv);
    }
    /// <summary>
    /// Mirrors the SendMsg_4_13 layout. annum is forwarded exactly as received, so it is not
    /// divided by three.
    /// </summary>
    private void DealMsg_4_13(MessageData msg)
    {
        byte bh = msg.ReadByte();
        byte siteId = msg.ReadByte();
        byte count = msg.ReadByte();
        List<byte> paiList = new List<byte>();
        for (int i = 0; i < count; i++)
        {
            paiList.Add(msg.ReadByte());
        }
        byte annum = msg.ReadByte();
        byte playerId = Desk.GetPlayerIndexBySiteId(siteId);
        GameRun.Self.G_LiangDao(playerId, paiList, annum);
    }
    /// <summary>
    /// Reads the operation as an Int32 and passes the trailing Int32 through to G_Qipai unchanged.
    /// </summary>
    private void DealMsg_4_20(MessageData msg)
    {
        byte siteId = msg.ReadByte();
        PaiOper oper = (PaiOper)msg.ReadInt32();
        byte pai = msg.ReadByte();
        int unUse = msg.ReadInt32();
        byte playerId = Desk.GetPlayerIndexBySiteId(siteId);
        GameRun.Self.G_Qipai(playerId, oper, pai,unUse);
    }
    /// <summary>
    /// Reads four single bytes; the operation field is one byte here, matching SendMsg_4_21.
    /// </summary>
    private void DealMsg_4_21(MessageData msg)
    {
        byte siteId = msg.ReadByte();
        PaiOper oper = (PaiOper)msg.ReadByte();
        byte pai = msg.ReadByte();
        byte pai2 = msg.ReadByte();
        byte playerId = Desk.GetPlayerIndexBySiteId(siteId);
        GameRun.Self.G_Oper(playerId, oper,pai,pai2);
    }
    /// <summary>
    /// All fields are read first, but AskHuCallBack runs only when the next seat maps to player
    /// index 0.
    /// </summary>
    private void DealMsg_4_22(MessageData msg)
    {
        byte nextSiteId = msg.ReadByte();
        byte pai = msg.ReadByte();
        Int64 coin_min = msg.ReadInt64();
        Int64 coin_max = msg.ReadInt64();
        Int64 coin_base = msg.ReadInt64();
        byte playerId = Desk.GetPlayerIndexBySiteId(nextSiteId);
        if (playerId == 0)
        {
            GameRun.Self.mjHelper.AskHuCallBack(pai, coin_min, coin_max, coin_base);
        }
    }

    /// <summary>
    /// The body after the seat id is read only inside the index-0 branch; for other seats the rest
    /// of the message is left unread. Only the nick at index 0 is filled in.
    /// </summary>
    private void DealMsg_4_48(MessageData msg)
    {
        byte siteId = msg.ReadByte();
        byte id = Desk.GetPlayerIndexBySiteId(siteId);
        if (id == 0)
        {
            GameHuRet ghinfo = new GameHuRet();
            ghinfo.userNames[id] = Desk.Players[id].Nick;
            ghinfo.fangjiandijin = msg.ReadInt32();
            ghinfo.caifubeilv = msg.ReadInt32();
            int unUse = msg.ReadInt32();
            byte currPiaoCount = msg.ReadByte();
            byte autoReady = msg.ReadByte();
            byte isWininGame = msg.ReadByte();
            Int64 chuhu = msg.ReadInt64();
            Int64 jiapai = msg.ReadInt64();
            Int64 yifan = msg.ReadInt64();
            ghinfo.winfan = msg.ReadInt32();
            byte fanCount = msg.ReadByte();
            ghinfo.losecount = fanCount;
            // The per-fan bytes are skipped; only their count is kept, as losecount.
            for (byte i = 0; i < fanCount; i++)
            {                
                msg.ReadByte();
            }
            ghinfo.Init(chuhu, jiapai, yifan);
            GameRun.Self.G_Hupai(ghinfo);
        }
    }

    /// <summary>
    /// Rebuilds each listed player's peng tiles from run-length pairs of tile and repeat count.
    /// Pairs are read until the repeats reach allCount. For example, allCount 6 with pairs (5,3)
    /// and (9,3) gives 5,5,5,9,9,9. The loop also stops if one pair overshoots the total.
    /// </summary>
    private void DealMsg_4_49(MessageData msg)
    {
        byte playerCount = msg.ReadByte();
        List<byte>[] playerPengList = new List<byte>[Desk.DeskPlayerNum];   //按玩家索引, 没列出的玩家为空
        for (byte i = 0; i < playerCount; i++)
        {
            byte siteId = msg.ReadByte();
            byte playerIndex = Desk.GetPlayerIndexBySiteId(siteId);
            playerPengList[playerIndex] = new List<byte>();
            byte allCount = msg.ReadByte();
            byte index = 0;
            while (index < allCount)
            {
                byte pai = msg.ReadByte();
                byte pengCount = msg.ReadByte();
                for (int pengIndex = 0; pengIndex < pengCount; pengIndex++)
                {
                    playerPengList[playerIndex].Add(pai);
                }
                index = (byte)(index + pengCount);
            }
        }
        // The shared list of current tiles, not kept per player.
        byte currPaiCount =  msg.ReadByte();
        List<byte> currPais = new List<byte>();
        for (int i = 0; i < currPaiCount; i++)
        {
            currPais.Add(msg.ReadByte());
        }
        // Per-player gang tiles, huxiao tiles and huxiao grade, indexed by player. Players absent
        // from this section keep null lists and a grade of 0.
        byte huxiaoCount = msg.ReadByte();
        List<byte>[] gangPai = new List<byte>[Desk.DeskPlayerNum];
        List<byte>[] playerHuXiaoList = new List<byte>[Desk.DeskPlayerNum];
        byte[] huxiaoGrade = new byte[Desk.DeskPlayerNum];
        for (byte i = 0; i < huxiaoCount; i++)
        {
            byte siteId = msg.ReadByte();
            byte playerIndex = Desk.GetPlayerIndexBySiteId(siteId);
            gangPai[playerIndex] = new List<byte>();
            playerHuXiaoList[playerIndex] = new List<byte>();
            byte gangCount = msg.ReadByte();
            for (byte gangIndex = 0; gangIndex < gangCount; gangIndex++)
            {
                gangPai[playerIndex].Add(msg.ReadByte());
            }
            byte huxiaoPaiCount = msg.ReadByte();
            for (int huxiaoIndex = 0; huxiaoIndex < huxiaoPaiCount; huxiaoIndex++)
            {
                playerHuXiaoList[playerIndex].Add(msg.ReadByte());
            }

            byte huxiaoGradePort = msg.ReadByte();
            huxiaoGrade[playerIndex] = huxiaoGradePort;
        }
        GameRun.Self.G_SetLeftPai(playerPengList, gangPai, currPais, playerHuXiaoList, huxiaoGrade);
    }

    /// <summary>
    /// Settlement message. A header of scores and flags comes first, then one block per player.
    /// Each block fills the SuanfenRet slots at the converted player index, and several fields are
    /// read only to keep the stream aligned.
    /// </summary>
    private void DealMsg_4_50(MessageData msg)
    {
        byte reGameStatus  = msg.ReadByte();
        byte isWinWinning  = msg.ReadByte();
        int fangjiandijin = msg.ReadInt32();
         int caifubeilv0    = msg.ReadInt32();
        int unUse0         = msg.ReadInt32();
        int fengdinglevel = msg.ReadInt32();
        int unUse1         = msg.ReadInt32();
        byte paiCureentCount  = msg.ReadByte();
         byte shenhepai     = msg.ReadByte();
         byte isliangdao    = msg.ReadByte();
        //杠分
        Int64[] gangsorce = new Int64[3];
        int[] jiabeiVal = new int[4];

        SuanfenRet lastSuanfen = new SuanfenRet();
        lastSuanfen.fangjiandijing = fangjiandijin;
        lastSuanfen.daipiao = unUse0;
        lastSuanfen.caifubeilv = caifubeilv0;
        lastSuanfen.fengdinglevel = fengdinglevel;
        byte playerCount = msg.ReadByte(); //牌局信息
        for (int i = 0; i < playerCount; i++)
        {
            byte siteId = msg.ReadByte();
            jiabeiVal[i] = GameRun.Self.currDeskData.JiaBeiVal[i];
            byte playerIndex = Desk.GetPlayerIndexBySiteId(siteId);
            lastSuanfen.userNames[playerIndex] = Desk.Players[playerIndex].Nick;
            byte piaoCount = msg.ReadByte();
            lastSuanfen.piaoCount[playerIndex] = piaoCount;
            Int64 piaoFen = msg.ReadInt64();
            lastSuanfen.piaoFen[playerIndex] = piaoFen;
            lastSuanfen.gangfen[playerIndex] = msg.ReadInt64();
            lastSuanfen.hupai[playerIndex] = msg.ReadInt64();
            byte tishili = msg.ReadByte();
            Int64 tehuval = msg.ReadInt64();
            Int64 tehucoin = msg.ReadInt64();
            Int64 gangjiafen = msg.ReadInt64();
            // A nonzero tehucoin marks this player as a winner. The hu sound for a winner is
            // played unless reGameStatus is 2.
            if (tehucoin != 0)
            {
                lastSuanfen.WinerIndex.Add(playerIndex);
            }
            // PlayOper reads huSoundId only after Sethutype and AllAddAniString have run for this
            // player.
            lastSuanfen.Sethutype(tehuval, tehucoin, gangjiafen, playerIndex);
            lastSuanfen.AllAddAniString(playerIndex);
            if (reGameStatus != 2 && tehucoin != 0)
            {
                SoundHelper.Self.PlayOper(playerIndex, PaiOper.OPER_HU, (byte)lastSuanfen.huSoundId);
            }
            byte isliangdaoflag = msg.ReadByte();
            // The raw flag is kept in liangdaobyte as well as the boolean, so values other than 0
            // and 1 survive there.
            if (isliangdaoflag == 1)
            {
                lastSuanfen.isliangdao[playerIndex] = true;
            }
            else
            {
                lastSuanfen.isliangdao[playerIndex] = false;
            }
            lastSuanfen.liangdaobyte[playerIndex] = isliangdaoflag;
            Int64 maCoin = msg.ReadInt64();
            lastSuanfen.defen[playerIndex] = maCoin;
            Int64 current = msg.ReadInt64();
            byte baohuSiteId = msg.ReadByte();
            // A value of 10 leaves Baohuseat unchanged. Any other value is stored as a seat id,
            // without converting it to a player index.
            if (baohuSiteId != 10)
            {
                lastSuanfen.Baohuseat = baohuSiteId;
            }
            byte dianpaoSiteId = msg.ReadByte();
            // dianpao is set only when isdianpao is already true, this player won, and the seat id
            // is below 3. That seat is then converted to a player index.
            if (lastSuanfen.isdianpao && tehucoin != 0 && dianpaoSiteId >= 0 && dianpaoSiteId < 3)
            {
                lastSuanfen.dianpao = Desk.GetPlayerIndexBySiteId(dianpaoSiteId);
            }
            byte unUse2 = msg.ReadByte();
            byte typeCount = msg.ReadByte();
            // Each type entry is four bytes, consumed and discarded.
            for (int typeIndex = 0; typeIndex < typeCount; typeIndex++)
            {
                byte pai_1 = msg.ReadByte();
                byte pai_2 = msg.ReadByte();
                byte type = msg.ReadByte();
                byte isHaizi = msg.ReadByte();
            }
            byte sffd = msg.ReadByte();
            // isdafei is set when coin plus this round's score falls below the room's minimum. For
            // example, 1000 coins with a score of -800 against limitMin 500 gives 200, so the flag
            // is set.
            Int64 coin = Desk.Players[playerIndex].m_Coin0;
            Int64 minCoin = Room.GetRoomTypeByRoomIndex(Room.currRoomInfo.roomIndex).LimitCoin[Room.currRoomInfo.coinType].limitMin;
            Int64 coinAfter = coin + lastSuanfen.defen[playerIndex];
            if (coinAfter < minCoin)
            {
                lastSuanfen.isdafei[playerIndex] = true;
            }
        }
        GameRun.Self.G_Suanfen(lastSuanfen);
    }
    /// <summary>
    /// Reconnect snapshot. Per-seat hand counts arrive in seat order and are moved to player-index
    /// order.
    /// </summary>
    private void DealMsg_4_60(MessageData msg)
    {
        byte gameStatus = msg.ReadByte();
        int fangjiandijing = msg.ReadInt32();
        int unUse1 = msg.ReadInt32();
        int caifubeilv = msg.ReadInt32();
        byte[] localData = new byte[Desk.DeskPlayerNum];
        byte[] handPaiCountData = new byte[Desk.DeskPlayerNum];
        msg.ReadDate(ref localData);
        byte playerCount = Desk.DeskPlayerNum;
        for (byte i = 0; i < playerCount; i++)
        {
            byte pIndex = Desk.GetPlayerIndexBySiteId(i);
            handPaiCountData[pIndex] = localData[i];
        }
        List<byte> selfHandPai = new List<byte>();
        byte index = 0;
        // The hand at index 0 arrives as run-length pairs of tile and count, read until the counts
        // reach that player's hand size. For example, size 4 with pairs (3,2) and (7,2) gives
        // 3,3,7,7.
        while (index < handPaiCountData[0])
        {
            byte paiValue = msg.ReadByte();
            byte paiValueCount = msg.ReadByte();
            for (int i = 0; i < paiValueCount; i++)
            {
                selfHandPai.Add(paiValue);
            }
            index = (byte)(index + paiValueCount);
        }
        byte[] gangInfo = new byte[4]; 
        msg.ReadDate(ref gangInfo);
        byte shenyupai = msg.ReadByte();
        byte currOutPaiCount = msg.ReadByte();
        List<byte> currOutPais = new List<byte>();
        for (int i = 0; i < currOutPaiCount; i++)
        {
            currOutPais.Add(msg.ReadByte());
        }
        byte handpaiCount = msg.ReadByte();
        List<byte> handpai = new List<byte>();
        for (int i = 0; i < handpaiCount; i++)
        {
            byte pai = msg.ReadByte();
            // Any tile value present in currOutPais is excluded, including every duplicate of it.
            if (!currOutPais.Contains(pai))
            {
                handpai.Add(pai);
            }
        }
        byte pengCount = msg.ReadByte();
        List<byte[]> pengInfo = new List<byte[]>();
        // Each peng entry is a raw four-byte block, stored as it is.
        for (int i = 0; i < pengCount; i++)
        {
            byte[] buffer = new byte[4];
            msg.ReadDate(ref buffer);
            pengInfo.Add(buffer);
        }
        byte startGang = msg.ReadByte();
        byte dachu = msg.ReadByte();

        byte shuaidiSiteId = msg.ReadByte();
        byte shuaidiPlayerId = Desk.GetPlayerIndexBySiteId(shuaidiSiteId);

        int lastFangjian = msg.ReadInt32();

        byte kidLevel = msg.ReadByte();
        // Exactly three piao bytes are read, whatever the value of DeskPlayerNum.
        byte[] playerPiaoData = new byte[3];
        for (int i = 0; i < 3; i++)
        {
            playerPiaoData[i] = msg.ReadByte();
        }

        GameRun.Self.G_ReConnect(handPaiCountData, selfHandPai, dachu, shuaidiPlayerId, gangInfo, lastFangjian, fangjiandijing, currOutPais, handpai, pengInfo, startGang, kidLevel, playerPiaoData);
    }
    private void DealMsg_4_100(MessageData msg)
    {
        byte cmd = msg.ReadByte();
        GameRun.Self.currDeskData.rec4_100Cmd = cmd;
        // Because && short-circuits, OnGameOver is called only when cmd is 2. The operation panel
        // is then shown only when it returns 0.
        if (cmd == 2 && MessageLogic.OnGameOver() == 0)//打完了
        {
            uiMainOper.Self.ShowGameOper(2);
        }
    }
}
