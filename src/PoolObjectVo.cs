/*
 * A pool entry: the object, its type, and whether it is currently in use.
 */
using System;
using UnityEngine;

[Serializable]
public class PoolObjectVo
{
    public EnemyFactory.ObjectType type;
    public bool isWorking;
    public GameObject poolObject;
}
