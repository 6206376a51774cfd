/*
 * A per-gift data component that is read when the player collects the gift; the type values start
 * at 1.
 */
using System;
using UnityEngine;

[Serializable]
public class GiftVo : MonoBehaviour
{
    public GIFT_TYPE type;
    public int roleId;
    public int goldCount;
    public int rolePatCount;

    public enum GIFT_TYPE
    {
        GOLD = 1,
        ROLE = 2,
        ROLE_PAT = 3
    }
}
