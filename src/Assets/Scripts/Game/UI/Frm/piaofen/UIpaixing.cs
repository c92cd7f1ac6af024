/*
 * Lays out up to 18 tile views, the object's children, in a row from a list of tile groups
 * assigned through setPaiVal. Groups are placed from the last list entry to the first, and each
 * tile steps 31 units along x. In a three-byte group, the third byte picks a tilt, and for 8, 9
 * and 10 it adds an extra tile stacked over the second one. The first entry is set off by a
 * 15-unit gap. Unused slots are hidden, and the getter returns the list last assigned.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class UIpaixing : MonoBehaviour {
    /// <summary>
    /// Filled from the children on the first assignment. The child count must not exceed 18, and
    /// each assignment's tiles, stacked ones included, must fit in the slots.
    /// </summary>
    Majiang[] maJiang = new Majiang[18];

    const float bInterval = 31;
    const float PaiInterval = 15;

    int i;
    List<byte[]> paiValArr = new List<byte[]>();

    public List<byte[]> setPaiVal {
        get {
            return paiValArr;
        }
        set {
            if (maJiang[0] == null) {
                for (i = 0; i < this.transform.childCount; i++) {
                    maJiang[i] = this.transform.GetChild(i).GetComponent<Majiang>();
                }
            }
            int changeI;
            int j;
            float y = 0;
            changeI = 0;
            // Each entry is read as [tile value, count] or [tile value, count, type]. Example: for
            // entries {a,2} and {b,3,7}, {b,3,7} is placed first as tilted tiles at x 0, 31 and
            // 62, and the group gap then brings y to 108. Entry 0 adds 15 more and puts two flat
            // tiles at 123 and 154, using five slots.
            for (i = value.Count-1; i >= 0; i--) {
                if (i > 0) {
                    if (value[i].Length == 3) {
                        for (j = 0; j < value[i][1]; j++) {
                            maJiang[changeI].Visible = true;
                            maJiang[changeI].PaiVal = value[i][0];
                            maJiang[changeI].transform.localPosition = new Vector3(y, 0, 0);
                            maJiang[changeI].transform.localEulerAngles = new Vector3(90, 0, 0);
                            maJiang[changeI].transform.localScale = new Vector3(100, 100, 100);
                            switch (value[i][2]) {
                                case 8:
                                case 9:
                                    maJiang[changeI].transform.localEulerAngles = new Vector3(45, -180, -180);
                                    // At the second tile a further slot is filled at the same x,
                                    // raised 15 and at z -16, without advancing y. So a type 8
                                    // group of count 3 uses four slots.
                                    if (j == 1) {
                                        changeI++;
                                        maJiang[changeI].Visible = true;
                                        maJiang[changeI].PaiVal = value[i][0];
                                        maJiang[changeI].transform.localPosition = new Vector3(y, PaiInterval, -16);
                                        maJiang[changeI].transform.localEulerAngles = new Vector3(45, -180, -180);
                                        maJiang[changeI].transform.localScale = new Vector3(100, 100, 100);
                                    }
                                    break;
                                case 10:
                                    // Type 10 tilts the row tiles differently, but its stacked
                                    // tile uses the same angles as types 8 and 9.
                                    maJiang[changeI].transform.localEulerAngles = new Vector3(45, 180, 0);
                                    if (j == 1) {
                                        changeI++;
                                        maJiang[changeI].Visible = true;
                                        maJiang[changeI].PaiVal = value[i][0];
                                        maJiang[changeI].transform.localPosition = new Vector3(y, PaiInterval, -16);
                                        maJiang[changeI].transform.localEulerAngles = new Vector3(45, -180, -180);
                                        maJiang[changeI].transform.localScale = new Vector3(100, 100, 100);
                                    }
                                    break;
                                case 7:
                                    maJiang[changeI].transform.localEulerAngles = new Vector3(45, -180, -180);
                                    break;
                            }
                            y += bInterval;
                            changeI++;
                        }
                        // Type 12 groups get no gap after them.
                        if (value[i][2] != 12) {
                            y += PaiInterval;
                        }
                    } else {
                        // Two-byte entries other than the first are laid flat, with no gap after
                        // them.
                        for (j = 0; j < value[i][1]; j++) {
                            maJiang[changeI].Visible = true;
                            maJiang[changeI].PaiVal = value[i][0];
                            maJiang[changeI].transform.localPosition = new Vector3(y, 0, 0);
                            maJiang[changeI].transform.localEulerAngles = new Vector3(90, 0, 0);
                            maJiang[changeI].transform.localScale = new Vector3(100, 100, 100);
                            y += bInterval;
                            changeI++;
                        }
                    }
                } else {
                    // The first entry always gets a 15-unit gap before it, even when it is the
                    // only one.
                    y += PaiInterval;
                    for (j = 0; j < value[i][1]; j++) {
                        maJiang[changeI].Visible = true;
                        maJiang[changeI].PaiVal = value[i][0];
                        maJiang[changeI].transform.localPosition = new Vector3(y, 0, 0);
                        maJiang[changeI].transform.localEulerAngles = new Vector3(90, 0, 0);
                        maJiang[changeI].transform.localScale = new Vector3(100, 100, 100);
                        y += bInterval;
                        changeI++;
                    }
                }
            }
            // Hides the leftover slots so tiles from an earlier, longer assignment do not stay
            // visible.
            for (i = changeI; i < maJiang.Length; i++) {
                maJiang[i].Visible = false;
            }

            paiValArr = value;
        }
    }

}
