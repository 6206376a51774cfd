using System;
using UnityEngine;

[Serializable]
public class GiftVo : MonoBehaviour
{
    public GiftVo.GIFT_TYPE type;
    public int roleId;
    public int goldCount;
    public int rolePatCount;

    // Nested Types
    public enum GIFT_TYPE
    {
        GOLD = 1,
        ROLE = 2,
        ROLE_PAT = 3
    }
}
