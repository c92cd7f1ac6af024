/*
 * Spawns and recycles visual effects for tile operations, the current-discard marker and timed
 * one-off effects, through a single instance stored in a static field. Each effect type has its
 * own pool of instances. GetEffect reuses an inactive instance from that pool or asks ResHelper
 * for a new one and adds it. Timed effects are deactivated by the laterHide coroutine, which makes
 * them available for reuse.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EffectHelper : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to run Awake. Later instances leave it unchanged.
    /// </summary>
    private static EffectHelper self = null;
    [SerializeField]
    private Transform[] KeyPoint;
    /// <summary>
    /// Pool per effect type. It holds both active and inactive instances, and only grows.
    /// </summary>
    private Dictionary<EffectNameIndex, List<GameObject>> dicAlleff = new Dictionary<EffectNameIndex, List<GameObject>>();
    private GameObject dachuEffect;
    public static EffectHelper Self
    {
        get
        {
            return self;
        }
    }
    /// <summary>
    /// Registers an empty pool for values 0 to 18 of EffectNameIndex. Any other value has no key,
    /// so GetEffect would throw KeyNotFoundException for it.
    /// </summary>
    private void Awake()
    {
        if (self == null)
        {
            self = this;
        }
        for (int i = 0; i < 19; i++)
        {
            List<GameObject> effs = new List<GameObject>();
            dicAlleff.Add((EffectNameIndex)i, effs);
        }
    }
    /// <summary>
    /// Operations with no case, or whose case leaves index at None, show nothing. For example, the
    /// three chi variants all map to Chi, and the five gang-style operations all map to Gang.
    /// </summary>
    public void ShowOperEffect(byte playerIndex, PaiOper oper)
    {
        EffectNameIndex index = EffectNameIndex.None;
        switch (oper)
        {
            case PaiOper.OPER_CHI_L:
            case PaiOper.OPER_CHI_M:
            case PaiOper.OPER_CHI_R:
                index = EffectNameIndex.Chi;
                break;
            case PaiOper.OPER_PENG:
                index = EffectNameIndex.Peng;
                break;
            case PaiOper.OPER_MGANG:
            case PaiOper.OPER_BGANG:
            case PaiOper.OPER_AGANG:
            case PaiOper.OPER_PIZI:
            case PaiOper.OPER_LAIZIG:
                index = EffectNameIndex.Gang;
                break;
            case PaiOper.OPER_BUHUA:
                break;
            case PaiOper.OPER_TING:
                break;
            case PaiOper.OPER_JIABEI:
                break;
            case PaiOper.OPER_HU:
                index = EffectNameIndex.Hu;
                break;
            case PaiOper.OPER_ZHAHU:
                break;
            case PaiOper.OPER_HAIDILAO:
                break;
            case PaiOper.OPER_LIANGDAO:
                index = EffectNameIndex.Liang;
                break;
            case PaiOper.OPER_BUPIAO:
                index = EffectNameIndex.bupiao;
                break;
            case PaiOper.OPER_PIAO1:
                index = EffectNameIndex.piao1;
                break;
            case PaiOper.OPER_PIAO2:
                index = EffectNameIndex.piao2;
                break;
            case PaiOper.OPER_PIAO3:
                index = EffectNameIndex.piao3;
                break;
            case PaiOper.OPER_PIAO4:
                index = EffectNameIndex.piao4;
                break;
            case PaiOper.OPER_PIAO5:
                index = EffectNameIndex.piao5;
                break;
            case PaiOper.OPER_PIAO6:
                index = EffectNameIndex.piao6;
                break;
            case PaiOper.OPER_PIAO7:
                index = EffectNameIndex.piao7;
                break;
            case PaiOper.OPER_PIAO8:
                index = EffectNameIndex.piao8;
                break;
            case PaiOper.OPER_PIAO9:
                index = EffectNameIndex.piao9;
                break;
            case PaiOper.OPER_NULL:
                break;
            default:
                break;
        }
        if (index != EffectNameIndex.None)
        {
            GameObject effObj = GetEffect(index);
            if (effObj != null)
            {
                effObj.SetActive(true);
                Transform effTrans = effObj.transform;
                // Parents the effect to the seat anchor and zeroes its local offset and rotation,
                // so it appears exactly at that seat.
                effTrans.parent = KeyPoint[playerIndex];
                effTrans.localPosition = Vector3.zero;
                effTrans.localRotation = Quaternion.identity;
                StartCoroutine(laterHide(effObj, 1.5f));
            }
        }
    }

    /// <summary>
    /// Deactivating the object is what frees it for reuse. The object keeps its last parent and
    /// position.
    /// </summary>
    IEnumerator laterHide(GameObject obj,float time)
    {
        yield return new WaitForSeconds(time);
        obj.SetActive(false);
    }

    /// <summary>
    /// The loop does not break, so the last inactive instance in the list wins. If the list has
    /// none, a new instance is requested and pooled only when it is non-null, so the method can
    /// return null.
    /// </summary>
    private GameObject GetEffect(EffectNameIndex idx)
    {
        GameObject retEffect = null;
        foreach (var eff in dicAlleff[idx])
        {
            if (eff.activeSelf == false)
            {
                retEffect = eff;
            }
        }
        if (retEffect == null)
        {
            retEffect = ResHelper.Self.GetEffect(idx);
            if (retEffect != null)
            {
                dicAlleff[idx].Add(retEffect);
            }
        }
        return retEffect;
    }

    /// <summary>
    /// Uses one cached marker instance, fetched once. Each call moves it under the given transform
    /// and resets its local position, scale and rotation.
    /// </summary>
    public void ShowCurrDachu(Transform trans)
    {
        if (dachuEffect == null)
        {
            dachuEffect = GetEffect(EffectNameIndex.CurrPai);
        }
        dachuEffect.SetActive(true);
        Transform effTrans = dachuEffect.transform;
        effTrans.parent = trans;
        effTrans.localPosition = Vector3.zero;
        effTrans.localScale = new Vector3(1f, 1f, 1f);
        effTrans.localRotation = Quaternion.identity;
    }

    public void HideCurrDachu()
    {
        if (dachuEffect != null)
        {
            dachuEffect.SetActive(false);
        }
    }

    /// <summary>
    /// A time of zero or less shows nothing. Only the world position is copied from trans, so
    /// parent, rotation and scale keep whatever values the pooled instance last had.
    /// </summary>
    public void ShowEffect(EffectNameIndex eff,Transform trans,float time)
    {
        if (time > 0)
        {
            GameObject effObj = GetEffect(eff);
            if (effObj != null)
            {
                effObj.SetActive(true);
                Transform effTrans = effObj.transform;
                effTrans.position = trans.position;
                StartCoroutine(laterHide(effObj, time));
            }
        }
    }
}
