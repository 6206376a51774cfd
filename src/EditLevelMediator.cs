/*
 * Drives the level editor's two panels, a level list and a tile-editing grid, by attaching NGUI
 * click handlers to the buttons of an EditLevelView. A palette click highlights that button,
 * restores the previous one to white and records a tile type in currentSelectType, which
 * EditLevelView.Update applies to any grid tile the user clicks. The first Show call builds
 * everything once: hidden preview objects under the model tile, the level-list buttons, and then a
 * grid of clones of that model tile. Later Show calls only reset which panel is visible.
 */
using UnityEngine;
using System.Collections.Generic;

public class EditLevelMediator  {

	private EditLevelView _view;
	/// <summary>
	/// Written by OnClickBox and read by EditLevelView on every tile click; it holds the enum's
	/// zero value until a palette button is clicked.
	/// </summary>
	public TileVo.TileType currentSelectType;
	/// <summary>
	/// Remembers the highlighted palette button so the next click can turn it back to white.
	/// </summary>
	private GameObject prevTargetButton;
	/// <summary>
	/// Set inside InitModelTile; Show checks it to skip all one-time building after the first call.
	/// </summary>
	private bool isInitModelTile;

	/// <summary>
	/// The grid is columnCount by rowCount, so 20 x 10 gives 200 tile clones.
	/// </summary>
	public int columnCount = 20;
	public int rowCount = 10;

	/// <summary>
	/// Spacing between neighbouring tiles in the grid, in local units.
	/// </summary>
	float cubeWidth = 1.3f;
	float cubeHeight = 1.3f;

	public EditLevelMediator(EditLevelView view)
	{
		_view = view;
		InitEventListiner();
	}
	
	private void InitEventListiner()
	{
		UIEventListener.Get(_view.returnListButton).onClick += OnReturnLevelList;
		UIEventListener.Get(_view.returnMainButton).onClick += OnReturnMain;

		UIEventListener.Get(_view.tileBox1).onClick += OnClickBox;
		UIEventListener.Get(_view.tileBox2).onClick += OnClickBox;
		UIEventListener.Get(_view.tileBox3).onClick += OnClickBox;

		UIEventListener.Get(_view.tileBomBox).onClick += OnClickBox;

		UIEventListener.Get(_view.tileCoin).onClick += OnClickBox;

		UIEventListener.Get(_view.tileJumpPont).onClick += OnClickBox;

		UIEventListener.Get(_view.tileSnag).onClick += OnClickBox;

		UIEventListener.Get(_view.tileSpring).onClick += OnClickBox;

		// The delete button shares the palette handler and maps to TileType.EMPTY, so clicking a
		// tile with it selected clears that tile.
		UIEventListener.Get(_view.deleteTileButton).onClick += OnClickBox;
	}

	private void OnReturnMain(GameObject go)
	{
		Close();
		Main.instance.OnReturnStartView();
	}

	private void OnReturnLevelList(GameObject go)
	{
		_view.levelEditPanel.SetActive(false);
		_view.levelListPanel.SetActive(true);
	}

	private void OnClickBox(GameObject go)
	{
		if(prevTargetButton != null)
		{
			prevTargetButton.GetComponent<UISprite>().color = Color.white;
		}

		go.GetComponent<UISprite>().color = Color.green;
		prevTargetButton = go;

		// Matching is by object identity against the view's buttons. A button that matches none of
		// them is still highlighted, but the selected type stays unchanged.
		if(go.Equals(_view.tileBox1))
		{
			currentSelectType = TileVo.TileType.BOX1;
		}else if(go.Equals(_view.tileBox2))
		{
			currentSelectType = TileVo.TileType.TWO_BOX1;
		}
		else if(go.Equals(_view.tileBox3))
		{
			currentSelectType = TileVo.TileType.THREE_BOX1;
		}
		else if(go.Equals(_view.tileCoin))
		{
			currentSelectType = TileVo.TileType.GOLD;
		}
		else if(go.Equals(_view.tileJumpPont))
		{
			currentSelectType = TileVo.TileType.AIR_JUMP_POINT;
		}
		else if(go.Equals(_view.tileSnag))
		{
			currentSelectType = TileVo.TileType.SNACK;
		}
		else if(go.Equals(_view.tileSpring))
		{
			currentSelectType = TileVo.TileType.Spring;
		}
		else if(go.Equals(_view.tileBomBox))
		{
			currentSelectType = TileVo.TileType.BOMB_BOX;
		}
		else if(go.Equals(_view.deleteTileButton))
		{
			currentSelectType = TileVo.TileType.EMPTY;
		}
	}

	public void Show()
	{
		_view.gameObject.SetActive(true);
		_view.levelListPanel.SetActive(true);
		_view.levelEditPanel.SetActive(false);

		// Panels are reset on every call before this check, so reopening always starts on the
		// level list.
		if(isInitModelTile)
		{
			return;
		}
		// InitModelTile must run before InitTiles, because Instantiate copies the model's child
		// hierarchy and every grid tile needs its own copies of the preview objects.
		InitModelTile();
		InitLevelList();
		InitTiles();
	}
	private void InitLevelList()
	{
		// The list holds a single in-memory entry, so exactly one level button is created.
		LevelVo levelVo = new LevelVo();
		levelVo.levelName = "11111";
		List<LevelVo> levelList = new List<LevelVo>();
		levelList.Add(levelVo);

		for(int levelIndex=0;levelIndex<levelList.Count;levelIndex++)
		{
			GameObject levelButon = Object.Instantiate(_view.levelButonModel);
			levelButon.transform.SetParent( _view.levelListTable.transform);
			levelButon.transform.localPosition = Vector3.zero;
			levelButon.transform.localScale = Vector3.one;
			// Each button is named after its list index, but OnOpenEditPanel does not read the
			// name, so every button opens the same edit panel.
			levelButon.name = levelIndex.ToString();
			levelButon.SetActive(true);

			UIEventListener.Get(levelButon).onClick +=OnOpenEditPanel;
		}

		// The buttons are parented with zero local position, and UITable.Reposition then lays them
		// out.
		_view.levelListTable.Reposition();
	}

	private void OnOpenEditPanel(GameObject go)
	{
		_view.levelListPanel.SetActive(false);
		_view.levelEditPanel.SetActive(true);
	}

	private void InitModelTile()
	{
		if(isInitModelTile)
		{
			return;
		}
		isInitModelTile = true;

		List<EnemyFactory.ObjectType> needInitList = new List<EnemyFactory.ObjectType>();
		needInitList.Add(EnemyFactory.ObjectType.BOX1);
		needInitList.Add(EnemyFactory.ObjectType.TWO_BOX1);
		needInitList.Add(EnemyFactory.ObjectType.THREE_BOX1);
		needInitList.Add(EnemyFactory.ObjectType.Spring);
		needInitList.Add(EnemyFactory.ObjectType.SNACK);
		needInitList.Add(EnemyFactory.ObjectType.GOLD);
		needInitList.Add(EnemyFactory.ObjectType.BOMB_BOX);
		needInitList.Add(EnemyFactory.ObjectType.AIR_JUMP_POINT);


		for(int index=0;index<needInitList.Count;index++)
		{
			// boxPath is indexed by the enum's integer value, so every listed ObjectType needs an
			// entry at that index.
			string boxPath = EnemyFactory.instance.boxPath[(int)needInitList[index]];
			GameObject sourceObject = EnemyFactory.GetObjectSourceBy(boxPath);
			GameObject source = Object.Instantiate(sourceObject);
			source.transform.SetParent(_view.tileModel.transform);
			source.transform.localPosition = Vector3.zero;
			source.transform.localScale = Vector3.one;
			source.transform.localEulerAngles = new Vector3(0,-90,0);
			// Made kinematic so physics does not move the previews that sit inside the model tile.
			if(source.GetComponent<Rigidbody>() != null)
			{
				source.GetComponent<Rigidbody>().isKinematic = true;
			}
			// Left inactive, and each is assigned to its matching TileVo field so it can be
			// toggled per tile type.
			source.SetActive(false);

			TileVo _vo = _view.tileModel.GetComponent<TileVo>();
			switch(needInitList[index])
			{
			case EnemyFactory.ObjectType.BOX1:
				_vo.box1 = source;
				break;
			case EnemyFactory.ObjectType.TWO_BOX1:
				_vo.two_box1 = source;
				break;
			case EnemyFactory.ObjectType.THREE_BOX1:
				_vo.three_box1 = source;
				break;
			case EnemyFactory.ObjectType.Spring:
				_vo.spring = source;
				break;
			case EnemyFactory.ObjectType.SNACK:
				_vo.snack = source;
				break;
			case EnemyFactory.ObjectType.GOLD:
				_vo.gold = source;
				break;
			case EnemyFactory.ObjectType.BOMB_BOX:
				_vo.bomb_box = source;
				break;
			case EnemyFactory.ObjectType.AIR_JUMP_POINT:
				_vo.air_jump_point = source;
				break;
			default:
				break;
			}

		}


	}


	private void InitTiles()
	{

		for (int columnIndex = 0; columnIndex < columnCount; columnIndex++) {

			for (int rowIndex = 0; rowIndex < rowCount; rowIndex ++) {
				
				GameObject tile = Object.Instantiate(_view.tileModel);
				tile.SetActive(true);
				
				TileVo _vo = tile.GetComponent<TileVo>();
				_vo.rowIndex = rowIndex;
				_vo.columnIndex = columnIndex;


				
				// Worked example: with the model at world x 0 and columnIndex 2, x = 0 - 0.65 +
				// 2.6 = 1.95. With rowIndex 3, y = 3.9. The x value becomes the local z, so
				// columns run along the container's Z axis and rows run up Y.
				float x = _view.tileModel.transform.position.x  - cubeWidth/2 + columnIndex * cubeWidth;
				float y = rowIndex * cubeHeight;
				Vector3 targetLocalPosition = new Vector3(0,y,x);
				
				tile.transform.parent = _view.levelTileContainer.transform;
				tile.transform.localPosition = targetLocalPosition;
				tile.transform.localScale = Vector3.one;

				// Clones of the model tile come out dynamic if the model has a non-kinematic
				// Rigidbody, so they are made kinematic here to keep the grid still.
				if(tile.GetComponent<Rigidbody>()!=null)
				{
					tile.GetComponent<Rigidbody>().isKinematic = true;
				}
			}
		}
	}
	
	private void Close()
	{
		_view.gameObject.SetActive(false);
	}
}
