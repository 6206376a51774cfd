/*
 * Checks the level editor reached from the start view. Most tests start the game and open the
 * editor and its first level. They then tap buttons, click tiles in the scene or drag the view
 * through Do, and read active children, tile types, button colours and positions. Grid tiles are
 * clones of the editor's tileModel under levelTileContainer, picked by a '#' index, while the
 * model itself stays under editLevelView.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EditorTests : GameTest
{
    const string Tile = "levelTileContainer/tileModel(Clone)";

    /// <summary>
    /// Waits a second after start, then opens the editor and the first entry of the level list.
    /// </summary>
    void OpenLevel()
    {
        StartGame();
        Do("wait 1", "tap startView/editLevelButton", "tap levelListTable/0");
    }

    // The names of a tile's active children (its shown objects).
    static string[] Shown(GameObject tile) =>
        Enumerable.Range(0, tile.transform.childCount).Select(i => tile.transform.GetChild(i).gameObject)
            .Where(g => g.activeSelf).Select(g => g.name).ToArray();

    [Fact]
    public void EditingATileThroughTheSceneShowsOnlyItsOwnObject()
    {
        OpenLevel();
        Assert.False(Active("startView") || Active("player"));
        Assert.True(Active("levelEditPanel") && !Active("levelListPanel"));
        // 200 tiles: 10 rows by 20 columns, as the grid test checks.
        Assert.Equal(200, Find("levelTileContainer").transform.childCount);
        Do("tap tileCoin", "click " + Tile + "#5", "click tileCoin", "wait 0.1");
        var tile = Find(Tile + "#5");
        Assert.Equal(TileVo.TileType.GOLD, tile.GetComponent<TileVo>().tileType);
        // Only tile #5 shows gold: the model the tiles were cloned from and the next tile stay
        // empty, so the change reaches neither the shared model nor a neighbour.
        Assert.Equal(new[] { "gold(Clone)" }, Shown(tile));
        Assert.Empty(Shown(Find("editLevelView/tileModel")));
        Assert.Empty(Shown(Find(Tile + "#6")));
        // The delete button selects EMPTY, so clicking the tile again leaves it showing nothing.
        Do("tap deleteTileButton", "click " + Tile + "#5", "wait 0.1");
        Assert.Empty(Shown(tile));
        Assert.False(Logged("Exception"));
    }

    [Fact]
    public void DragScrollsTheGridAndBothWaysBack()
    {
        OpenLevel();
        Do("drag editLevelView 30", "drag editLevelView -10");
        Assert.Equal(20f, Find("plantObject").transform.localPosition.z, 3);
        // The two drags add up to 30 − 10 = 20, and a tile's world z is its local z plus 20, so
        // the tiles move by the same 20 as plantObject.
        Assert.Equal(Find(Tile + "#1").transform.localPosition.z + 20f, Find(Tile + "#1").transform.position.z, 3);
        Do("tap returnListButton");
        Assert.True(Active("levelListPanel") && !Active("levelEditPanel") && !Active("tileBox1"));
        Do("tap returnMainButton", "wait 0.1");
        Assert.False(Active("editLevelView"));
        Assert.True(Active("startView/startButton") && Active("player"));
        Do("tap startView/editLevelButton");   // opened again: the same grid and level list, none added
        Assert.Equal(200, Find("levelTileContainer").transform.childCount);
        Assert.Equal(1, Find("levelListTable").transform.childCount);
    }

    [Fact]
    public void SelectedButtonTurnsGreenThePreviousWhiteAndPicksItsType()
    {
        OpenLevel();
        var m = main.editLevelMediator;
        (string, TileVo.TileType)[] buttons = {
            ("tileBox1", TileVo.TileType.BOX1), ("tileBox2", TileVo.TileType.TWO_BOX1), ("tileBox3", TileVo.TileType.THREE_BOX1),
            ("tileCoin", TileVo.TileType.GOLD), ("tileJumpPont", TileVo.TileType.AIR_JUMP_POINT), ("tileSnag", TileVo.TileType.SNACK),
            ("tileSpring", TileVo.TileType.Spring), ("tileBomBox", TileVo.TileType.BOMB_BOX), ("deleteTileButton", TileVo.TileType.EMPTY) };
        // Holds the button tapped one step earlier, whose colour must have turned back to white.
        string prev = null;
        foreach (var (b, type) in buttons)
        {
            Do("tap " + b);
            Assert.Equal(type, m.currentSelectType);
            Assert.Equal(Color.green, Find(b).GetComponent<UISprite>().color);
            if (prev != null) Assert.Equal(Color.white, Find(prev).GetComponent<UISprite>().color);
            prev = b;
        }
        // Tapping the selected button again leaves it green rather than toggling it off.
        Do("tap deleteTileButton");
        Assert.Equal(Color.green, Find("deleteTileButton").GetComponent<UISprite>().color);
    }

    [Fact]
    public void SetTileTypeShowsExactlyOneObjectOfTheType()
    {
        OpenLevel();
        var vo = Find(Tile + "#3").GetComponent<TileVo>();
        (TileVo.TileType, GameObject)[] cases = {
            (TileVo.TileType.BOX1, vo.box1), (TileVo.TileType.TWO_BOX1, vo.two_box1), (TileVo.TileType.THREE_BOX1, vo.three_box1),
            (TileVo.TileType.BOMB_BOX, vo.bomb_box), (TileVo.TileType.SNACK, vo.snack), (TileVo.TileType.AIR_JUMP_POINT, vo.air_jump_point),
            (TileVo.TileType.GOLD, vo.gold), (TileVo.TileType.Spring, vo.spring) };
        foreach (var (type, go) in cases)
        {
            vo.SetTileType(type);
            // Each type's object is moved under the tile before it is shown.
            Assert.Equal(vo.transform, go.transform.parent);
            Assert.Equal(new[] { go.name }, Shown(vo.gameObject));
        }
        // Eight distinct names: every type has an object of its own.
        Assert.Equal(8, cases.Select(c => c.Item2.name).Distinct().Count());
        // SELECTED hides every object, yet it is still kept as the tile's type.
        vo.SetTileType(TileVo.TileType.SELECTED);
        Assert.Empty(Shown(vo.gameObject));
        Assert.Equal(TileVo.TileType.SELECTED, vo.tileType);
    }

    [Fact]
    public void GridHasOneTilePerRowAndColumnAtItsPlace()
    {
        StartGame();
        // The model's x becomes the start of the tiles' local z. With x = 2, column 0 lies at 2 −
        // 0.65 = 1.35 and column 19 at 1.35 + 19·1.3 = 26.05. Row 9 lies at y = 9·1.3 = 11.7.
        Find("editLevelView/tileModel").transform.position = new Vector3(2, 0, 0);
        Do("wait 1", "tap startView/editLevelButton");
        // Inactive objects are included, but only direct children of the container are kept.
        var tiles = Find("levelTileContainer").GetComponentsInChildren<TileVo>(true).Where(t => t.transform.parent.name == "levelTileContainer").ToList();
        Assert.Equal(200, tiles.Count);
        // row·100 + column is a unique key because columns stay under 100, so 200 distinct keys
        // mean each cell appears exactly once.
        Assert.Equal(200, tiles.Select(t => t.rowIndex * 100 + t.columnIndex).Distinct().Count());
        foreach (var t in tiles)
        {
            Assert.InRange(t.rowIndex, 0, 9);
            Assert.InRange(t.columnIndex, 0, 19);
            var p = t.transform.localPosition;
            Assert.Equal(0f, p.x, 3);
            Assert.Equal(t.rowIndex * 1.3f, p.y, 3);
            Assert.Equal(2f - 0.65f + t.columnIndex * 1.3f, p.z, 3);
            Assert.True(t.gameObject.activeSelf);
            // tiles is index 9 in LayerMask's name table.
            Assert.Equal(LayerMask.NameToLayer("tiles"), t.gameObject.layer);
        }
    }
}
