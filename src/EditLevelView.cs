/*
 * Holds the inspector references for the level editor and creates the EditLevelMediator in init.
 * On each left click it casts a ray from the shop view's scene camera, up to 200 units, against
 * the "tiles" layer. It then sets the first hit's TileVo to the mediator's selected type. Dragging
 * moves plantObject along its local Z axis by the horizontal drag delta.
 */
using UnityEngine;

public class EditLevelView : MonoBehaviour {

	public GameObject levelListPanel;
	public GameObject levelEditPanel;
	public GameObject returnMainButton;
	public GameObject randomTestButton;
	public GameObject orderTestButton;
	public GameObject exportLevelDataButton;

	public UITable levelListTable;
	public GameObject levelButonModel;
	public GameObject addButton;
	public GameObject deleteButton;
	public GameObject sortButton;
	public GameObject returnListButton;
	public GameObject deleteTileButton;

	public UILabel waitTimeLabel;
	public UILabel SpeedLabel;
	public GameObject testPlayButton;

	public GameObject tileBox1;
	public GameObject tileBox2;
	public GameObject tileBox3;
	public GameObject tileBomBox;
	public GameObject tileJumpPont;
	public GameObject tileSnag;
	public GameObject tileSpring;
	public GameObject tileCoin;


	public GameObject levelTileContainer;
	public GameObject tileModel;
	public GameObject plantObject;

	public EditLevelMediator mediator;
	public TileVo selectTile;
	Ray _ray;
	/// <summary>
	/// Must run before a click lands on a tile, because Update dereferences mediator.
	/// </summary>
	public void init () {
		mediator = new EditLevelMediator(this);
	}

	void Update()
	{
		if(Input.GetMouseButtonDown(0))
		{
			_ray = Main.instance.shopView.sceneCamera.ScreenPointToRay(Input.mousePosition);
			RaycastHit[] hits = Physics.RaycastAll(_ray, 200, 1<< LayerMask.NameToLayer("tiles"));

			foreach (var hit in hits) {
			
				// The collider's own GameObject must carry the TileVo. The loop exits after the
				// first array element, so one click changes one tile at most.
				TileVo _vo = hit.collider.GetComponent<TileVo>();
				selectTile = _vo;
				_vo.SetTileType(mediator.currentSelectType);
				break;
			}

		}
	}
	void OnDrag(Vector2 delta)
	{
		plantObject.transform.localPosition += new Vector3(0,0,delta.x);
	}
}
