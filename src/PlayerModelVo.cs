using UnityEngine;

/// <summary>
/// Serializable so Unity can store these fields and show them in the inspector.
/// </summary>
[System.Serializable]
public class PlayerModelVo
{
    
    public int id;

    /// <summary>
    /// 角色名称
    /// </summary>
    public string roleName;
    
    /// <summary>
    /// 售价
    /// </summary>
    public int price;

    /// <summary>
    /// 起跳音效
    /// </summary>
    public string jumpSound;

    public string doubleJumpSound;

    public string groundedSound;

    public string hitSound;

    /// <summary>
    /// 模型资源库名称
    /// </summary>
    public string modelResoundName;

    public bool isUnlock;

    public int needScore;
}
