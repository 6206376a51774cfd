/*
 * Represents one grid cell with its row and column and a set of child objects, one per content
 * kind. SetTileType records the type, hides every content object and then shows the one that
 * matches. EMPTY and SELECTED show none of them, and the empty and selected objects are not
 * toggled here.
 */
using UnityEngine;

public class TileVo : MonoBehaviour {

	public int rowIndex;
	public int columnIndex;
	
	public GameObject empty;
	public GameObject selected;
	public GameObject box1;
	public GameObject two_box1;
	public GameObject three_box1;
	public GameObject bomb_box;
	public GameObject snack;
	public GameObject air_jump_point;
	public GameObject gold;
	public GameObject spring;

	public TileType tileType = TileType.EMPTY;

	public enum TileType{
		/// <summary>
		/// Only box1, two_box1, three_box1, bomb_box, snack, air_jump_point, gold and spring have
		/// objects that SetTileType shows.
		/// </summary>
		EMPTY = -1,
		SELECTED = -2,
		BOX1 = 1,
		TWO_BOX1 = 11,
		THREE_BOX1 = 111,
		BOMB_BOX = 12,
		SNACK = 4,
		AIR_JUMP_POINT = 8,
		GOLD = 9,
		Spring = 90, 
	}

	public void SetTileType(TileType type){
		tileType = type;
		// Hiding everything first means only one content object is ever active after this call.
		hideAllObject();

		switch (type) {
			case TileType.BOX1:
				box1.SetActive(true);
				break;

			case TileType.TWO_BOX1:
				two_box1.SetActive(true);
				break;

			case TileType.THREE_BOX1:
				three_box1.SetActive(true);
				break;

			case TileType.Spring:
				spring.SetActive(true);
				break;

			case TileType.SNACK:
				snack.SetActive(true);
				break;

			case TileType.GOLD:
				gold.SetActive(true);
				break;

			case TileType.BOMB_BOX:
				bomb_box.SetActive(true);
				break;

			case TileType.AIR_JUMP_POINT:
				air_jump_point.SetActive(true);
				break;

			// An empty tile keeps everything hidden. SELECTED has no case and ends the same way.
			case TileType.EMPTY:
				break;
		}
	}

	private void hideAllObject(){
		box1.SetActive(false);
		two_box1.SetActive(false);
		three_box1.SetActive(false);
		bomb_box.SetActive(false);
		snack.SetActive(false);
		air_jump_point.SetActive(false);
		gold.SetActive(false);
		spring.SetActive(false);
	}

}
