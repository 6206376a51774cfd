/*
 * Serializable component holding a level's name, data string, wait time and speed.
 */
using UnityEngine;

[System.Serializable]
public class LevelVo : MonoBehaviour
{
	public string levelName;
	public string levelData;
	public float waitTime;
	public float speed;
}
