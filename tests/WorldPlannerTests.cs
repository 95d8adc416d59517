/*
 * Drives the world-planner scene with taps, drags, pinches and clicks, then checks block and
 * background IDs, chunk meshes and UI state. NewWorld starts each test. Tap turns a world cell
 * into screen coordinates for the default camera, and Choose picks an item by name. ChunkMesh and
 * Texture read a chunk's mesh so the tests can see which atlas cell each quad uses. Later tests
 * cover the generator tools, saving and renaming, converting old files, rendering, world info, the
 * inventory grids and how textures spread.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WorldPlannerTests : GameTest
{
    /// <summary>
    /// Item IDs compared against World.w.GetId and the fast-slot buttons in several tests.
    /// </summary>
    const int Rock = 1301201, Dirt = 1400401, WoodBlock = 2002001, Platform = 2200806, Bedrock = 1400427;

    /// <summary>
    /// Creates a world in the Worlds list and waits once so World.w and its chunk objects exist.
    /// </summary>
    void NewWorld(string name = "CASTLE")
    {
        Start();
        Create("Worlds", name);
        Run("wait 1");
    }

    /// <summary>Taps world cell X,Y with the camera where the world opens (screen 1280 x 720, one pixel a unit).</summary>
    void Tap(int x, int y)
    {
        // A cell is 32 units and +16 aims at its centre. The camera starts at 1600,960 (the first
        // drag in the camera test moves it to 1700), so the screen's lower-left corner is at world
        // 960,600. For example, Tap(40,20) sends "tap 336 56".
        Run($"tap {x * 32 + 16 - 960} {y * 32 + 16 - 600}");
    }

    void Choose(string item)
    {
        // Item names match regardless of case, since "dirt" selects Dirt.
        Run($"type Canvas/ItemInput \"{item}\"", "click Canvas/SetItem");
    }

    /// <summary>
    /// Reads the block layer, where 0 means empty.
    /// </summary>
    static int Block(int x, int y) => World.w.GetId(x, y, World.RealLayers.block);

    static Mesh ChunkMesh(string layer, int cx, int cy, string sublayer)
    {
        // A chunk covers 10 by 10 cells, so cell 40,20 lies in chunk x_4 y_4/2, written "x_4 y_2",
        // and 39,20 lies in chunk x_3 y_2. The world's 100 by 60 cells give 60 chunks.
        return Find($"WorldLayers/{layer}/x_{cx} y_{cy}/{sublayer}").GetComponent<MeshFilter>().mesh;
    }

    /// <summary>The atlas cell that quad N of a chunk's mesh shows.</summary>
    static Vector2 Texture(Mesh mesh, int n)
    {
        // Each quad has four vertices, so quad n begins at vertex n*4.
        Vector2 uv = mesh.uv[n * 4];
        // The atlas is 32 cells per side, and V grows upward. The first vertex is read as lying on
        // the cell's lower edge, so one is subtracted to get the row counted from the top. For
        // example, uv 0.375,0.9375 gives 12 and 2-1, which is 12,1.
        return new Vector2(Mathf.RoundToInt(uv.x * 32), Mathf.RoundToInt((1 - uv.y) * 32) - 1);
    }

    static (int, int) PngSize(string path)
    {
        byte[] d = File.ReadAllBytes(path);
        // In a PNG, the IHDR width and height are big-endian 32-bit values at bytes 16 and 20.
        // Only their low two bytes are read, so sizes must be below 65536.
        return ((d[18] << 8) | d[19], (d[22] << 8) | d[23]);
    }

    [Fact]
    public void A_new_world_has_bedrock_rows_a_background_grid_and_chunk_meshes()
    {
        NewWorld();
        Assert.Equal("CASTLE", World.w.WorldName);
        Assert.Null(Find("WorldCreator"));
        // Rows 0 to 5 are bedrock and row 6 is empty, which gives 600 bedrock blocks across the
        // 100 columns.
        Assert.Equal((Bedrock, 0), (Block(5, 5), Block(5, 6)));
        Assert.Equal(1001303, World.w.GetId(10, 3, World.RealLayers.background));
        Assert.Equal(1000801, World.w.GetId(5, 5, World.RealLayers.background));
        Assert.Equal(60, Find("WorldLayers/block").transform.childCount);
        Assert.Equal(8, Find("WorldLayers/block/x_0 y_0").transform.childCount);
        Assert.Equal(4, Find("WorldLayers/background/x_9 y_5").transform.childCount);
        // Six bedrock rows of ten cells give 60 quads, and 60 quads of four vertices each give
        // 240. The background chunk is full, so it has 100 quads and 400 vertices.
        Assert.Equal(240, ChunkMesh("block", 0, 0, "first").vertices.Length);
        Assert.Equal(240, ChunkMesh("block", 0, 0, "first_shadow").vertices.Length);
        Assert.Equal(400, ChunkMesh("background", 0, 0, "first").vertices.Length);
        // Chunk y 1 holds rows 10 to 19, which have no blocks.
        Assert.Empty(ChunkMesh("block", 0, 1, "first").vertices);
        Assert.Matches(@"^[\d.,]+ ms \([\d.,]+ fps\)$", Get<Text>("Canvas/FPSDisplayer/Text").text);
    }

    [Fact]
    public void Taps_place_and_erase_in_both_layers_and_redraw_neighbouring_chunks_but_not_through_the_UI()
    {
        NewWorld();
        Run("click Canvas/Mode", "click \"Canvas/Inventory/Grids/Blocks0/ItemButton (block) :: 2\"");
        Assert.Equal("Rock", Get<Text>("Canvas/ItemName").text);
        // While the inventory is pressed, a tap in the world places nothing.
        Run("press Canvas/Inventory");
        Tap(40, 20);
        Run("release Canvas/Inventory");
        Assert.Equal(0, Block(40, 20));

        Tap(40, 20);
        Assert.Equal(Rock, Block(40, 20));
        Assert.Equal(new Vector2(12, 1), Texture(ChunkMesh("block", 4, 2, "first"), 0));
        Tap(39, 20);
        // Placing at 39,20 in chunk 3 changes the texture of 40,20 in chunk 4, so the neighbouring
        // chunk is rebuilt too.
        Assert.Equal(new Vector2(15, 1), Texture(ChunkMesh("block", 4, 2, "first"), 0));

        Choose("Sheet Music: Drums");
        Tap(45, 25);
        Assert.Equal(1002903, World.w.GetId(45, 25, World.RealLayers.background));

        // Each click on the eraser switches between the block eraser and the background eraser.
        Run("click Canvas/Fast/Eraser");
        Assert.Equal("Block eraser", Get<Text>("Canvas/ItemName").text);
        Tap(40, 20);
        Assert.Equal(0, Block(40, 20));
        // The last block of chunk 4,2 is gone, so its mesh has no vertices.
        Assert.Empty(ChunkMesh("block", 4, 2, "first").vertices);
        Run("click Canvas/Fast/Eraser");
        Assert.Equal("Background eraser", Get<Text>("Canvas/ItemName").text);
        Tap(45, 25);
        Assert.Equal(0, World.w.GetId(45, 25, World.RealLayers.background));
    }

    [Fact]
    public void Rotatable_items_show_the_rotation_button_and_are_placed_mirrored()
    {
        NewWorld();
        Run("click Canvas/Mode");
        Choose("Wooden Platform");
        Assert.True(Find("Canvas/Rotation").activeSelf);
        Run("click Canvas/Rotation");
        Assert.True(Player.instance.IsRotated);
        Assert.False(Find("Canvas/Rotation/Clockwise").activeSelf);
        Tap(40, 20);
        Assert.True(World.w.IsRotated(40, 20, World.RealLayers.block));
        Vector2[] uv = ChunkMesh("block", 4, 2, "second").uv;
        // Mirroring swaps U, so the first vertex has the larger U.
        Assert.True(uv[0].x > uv[1].x);
        Choose("Sign");
        // The clockwise marker is shown for Sign, which is then placed unrotated even though
        // IsRotated was set.
        Assert.True(Find("Canvas/Rotation/Clockwise").activeSelf);
        Tap(42, 20);
        Assert.False(World.w.IsRotated(42, 20, World.RealLayers.block));

        Choose("Rock");
        Assert.False(Find("Canvas/Rotation").activeSelf);
        Assert.False(Player.instance.IsRotated);
        Tap(41, 20);
        // The first tap places a rock. Tapping the same rock again with R held rotates it.
        Engine.SetKey(KeyCode.R, true);
        Tap(41, 20);
        Engine.SetKey(KeyCode.R, false);
        Assert.True(World.w.IsRotated(41, 20, World.RealLayers.block));
    }

    [Fact]
    public void The_camera_moves_by_drag_and_zooms_by_pinch_within_the_world()
    {
        NewWorld();
        Transform cam = Camera.main.transform;
        Run("drag 640 360 540 360");
        // Dragging 100 pixels left moves the camera 100 units right.
        Assert.Equal((1700f, 960f), (cam.position.x, cam.position.y));
        Run("drag 640 360 -3000 0");
        // A far drag stops at 2560,1320. With the 1280 by 720 view that puts the right and top
        // edges at 3200 and 1920.
        Assert.Equal((2560f, 1320f), (cam.position.x, cam.position.y));

        Run("pinch 100");
        // Pinching in stops at size 160, and a further inward pinch leaves it there.
        Assert.Equal(160f, Camera.main.orthographicSize);
        Run("pinch -2000");
        Assert.Equal(160f, Camera.main.orthographicSize);
        Run("pinch -300");
        Assert.Equal(760f, Camera.main.orthographicSize);
        // At size 760 the half-width is 760*1280/720, about 1351.1. The camera is pushed back so
        // its right and top edges stay at 3200 and 1920.
        Assert.Equal(3200f - 760f * 1280 / 720, cam.position.x, 2);
        Assert.Equal(1920f - 760f, cam.position.y);
    }

    [Fact]
    public void Items_are_chosen_by_button_name_and_number_and_the_fast_inventory_shifts()
    {
        NewWorld();
        Run("click \"Canvas/Inventory/Grids/Blocks0/ItemButton (block) :: 2\"");
        // Choosing a button puts its item in fast slot 0 and marks that slot with the active
        // colour.
        Assert.Equal(Rock, Get<ItemSetterButton>("Canvas/Fast/Slot0").ID);
        Color32 active = Get<IconButtonColors>("Canvas/Inventory").activeItem;
        Assert.Equal(active, Get<IconButton>("Canvas/Fast/Slot0").BackgroundColor);

        Choose("dirt");
        Assert.Equal("Dirt", Get<Text>("Canvas/ItemName").text);
        // A newly chosen item goes into slot 0 and the earlier one shifts to slot 1.
        Assert.Equal((Dirt, Rock), (Get<ItemSetterButton>("Canvas/Fast/Slot0").ID, Get<ItemSetterButton>("Canvas/Fast/Slot1").ID));

        Run("click Canvas/Fast/Slot1");
        Assert.Equal("Rock", Get<Text>("Canvas/ItemName").text);
        // Choosing from a slot leaves the slot order unchanged and only moves the active colour.
        Assert.Equal((Dirt, Rock), (Get<ItemSetterButton>("Canvas/Fast/Slot0").ID, Get<ItemSetterButton>("Canvas/Fast/Slot1").ID));
        Assert.Equal(active, Get<IconButton>("Canvas/Fast/Slot1").BackgroundColor);
        Assert.NotEqual(active, Get<IconButton>("Canvas/Fast/Slot0").BackgroundColor);

        // Item number 4 selects Wooden Platform and puts it in slot 0.
        Run("type Canvas/ItemNumber 4", "click Canvas/SetNth");
        Assert.Equal("Wooden Platform", Player.instance.ActiveItem.Name);
        Assert.Equal("Wooden Platform", Get<Text>("Canvas/ItemName").text);
        Assert.Equal((Platform, active), (Get<ItemSetterButton>("Canvas/Fast/Slot0").ID, Get<IconButton>("Canvas/Fast/Slot0").BackgroundColor));
    }

    /// <summary>
    /// Marker0 and Marker1 set opposite corners of the area that the generator buttons act on.
    /// </summary>
    void Mark(int x0, int y0, int x1, int y1)
    {
        Run("click Canvas/Generator/Marker0");
        Tap(x0, y0);
        Run("click Canvas/Generator/Marker1");
        Tap(x1, y1);
    }

    /// <summary>
    /// Counts cells with the given ID in x 40 to 44 and y 20 to 24, a 5 by 5 area of 25 cells.
    /// </summary>
    int Count(int id) => Enumerable.Range(40, 5).Sum(x => Enumerable.Range(20, 5).Count(y => Block(x, y) == id));

    [Fact]
    public void Generator_tools_fill_the_marked_area_and_alert_without_markers()
    {
        NewWorld();
        Run("click Canvas/Mode", "click Canvas/Generator/Fill");
        // Without both markers, Fill only opens a popup, which is closed before continuing.
        Assert.StartsWith("Both of the marker blocks have to be placed", Popup);
        Run("click Canvas/Popup/Window/First");

        Choose("Rock");
        Mark(40, 20, 44, 24);
        // Five cells of 32 units give a marked area of 160 by 160.
        Assert.Equal(new Vector2(160, 160), Get<MeshCreator>("Generator/MarkedArea").ItemSizeInPixel);
        Run("click Canvas/Generator/Fill");
        Assert.Equal(25, Count(Rock));
        // 25 filled cells give 25 quads, or 100 vertices.
        Assert.Equal(100, ChunkMesh("block", 4, 2, "first").vertices.Length);

        Choose("Dirt");
        Run("click Canvas/Generator/FillEdges");
        // The 16 border cells of the 5 by 5 area become dirt, and the 9 inner cells stay rock.
        Assert.Equal((16, 9), (Count(Dirt), Count(Rock)));
        Choose("Wood Block");
        Run("click Canvas/Generator/ChessBoard1");
        // ChessBoard1 fills 13 of the 25 cells, including the corner 40,20. ChessBoard2 fills the
        // other 12.
        Assert.Equal(13, Count(WoodBlock));
        Assert.Equal(WoodBlock, Block(40, 20));
        Run("click Canvas/Generator/ChessBoard2");
        Assert.Equal(25, Count(WoodBlock));

        Choose("Rock");
        Run("click Canvas/Generator/ChessBoardEdge2");
        // ChessBoardEdge2 writes only half the 16 border cells and leaves the inner cells alone.
        // ChessBoardEdge1 writes the other half.
        Assert.Equal((8, WoodBlock, Rock), (Count(Rock), Block(41, 21), Block(41, 20)));
        Run("click Canvas/Generator/ChessBoardEdge1");
        Assert.Equal(16, Count(Rock));

        Choose("Dirt");
        Run("click Canvas/Generator/Elipsoid");
        // Elipsoid sets cells on the outline and leaves the centre 42,22 as it was.
        Assert.Equal((Dirt, Dirt, Dirt, WoodBlock), (Block(42, 24), Block(40, 22), Block(44, 22), Block(42, 22)));

        Run("click Canvas/Generator/ReplaceBlocks");
        // ReplaceBlocks needs Marker2. Here it replaces every Wood Block, the type at 42,22, with
        // Rock and leaves dirt alone.
        Assert.StartsWith("You have to mark a block with the pointer", Popup);
        Run("click Canvas/Popup/Window/First", "click Canvas/Generator/Marker2");
        Tap(42, 22);
        Choose("Rock");
        Run("click Canvas/Generator/ReplaceBlocks");
        Assert.Equal((0, 12, 13), (Count(WoodBlock), Count(Dirt), Count(Rock)));

        Run("click Canvas/Generator/Labirinth");
        Assert.Equal((Rock, 0), (Block(40, 20), Block(41, 21)));

        Run("click Canvas/Generator/RemoveMarkers");
        // Once the markers are removed, the marked area is hidden and taps place items again.
        Assert.False(Find("Generator/MarkedArea").activeSelf);
        Choose("Wood Block");
        Tap(50, 30);
        Assert.Equal(WoodBlock, Block(50, 30));
    }

    [Fact]
    public void A_saved_world_opens_with_its_blocks_rotations_and_weather_also_after_a_rename()
    {
        NewWorld("castle");
        Run("click Canvas/Mode");
        Choose("Wooden Platform");
        Run("click Canvas/Rotation");
        Tap(40, 20);
        Run("click Canvas/Weathers/Weather2", "click Canvas/Save", "wait 3");
        Assert.Equal("World was saved successfully.", Popup);
        // The thumbnail is a tenth of the 3200 by 1920 render.
        Assert.Equal((320, 192), PngSize(PathOf("GttWorlds/CASTLE_thumb.png")));

        // "castle" is saved and listed as CASTLE.
        Run("click Canvas/Back", "wait 2", "click Canvas/Menu/Worlds", "wait 3", "click Canvas/Worlds/List/CASTLE", "wait 2");
        Assert.Equal((Platform, true), (Block(40, 20), World.w.IsRotated(40, 20, World.RealLayers.block)));
        Assert.Equal(2, Get<Weather>("Canvas/Weathers").WeatherIndex);
        Assert.Equal("weather_2", Get<Image>("Canvas/Weathers").sprite.name);

        Run("click Canvas/Back", "wait 2", "click Canvas/Menu/Worlds", "wait 3");
        Rename("Worlds", "CASTLE", "lake");
        Run("click Canvas/Worlds/List/LAKE", "wait 2");
        Assert.Equal(("LAKE", Platform), (World.w.WorldName, Block(40, 20)));
    }

    [Fact]
    public void An_old_format_world_is_converted_by_item_names_and_saved_in_the_new_folder()
    {
        // Builds an instance of the old type named "world" by reflection and sets its block and
        // background arrays. It then writes the instance with BinaryFormatter into the old Worlds
        // folder.
        Type oldType = typeof(World).Assembly.GetType("world");
        object old = Activator.CreateInstance(oldType);
        var blocks = new int[100, 60];
        var backgrounds = new int[100, 60];
        blocks[0, 0] = 4;
        blocks[1, 0] = 1;
        blocks[2, 0] = 2;
        backgrounds[0, 0] = 1;
        backgrounds[1, 0] = 23;
        oldType.GetField("blockLayer").SetValue(old, blocks);
        oldType.GetField("backgroundLayer").SetValue(old, backgrounds);
        Touch("Worlds/OLDONE.mrk");
        using (FileStream f = File.Create(PathOf("Worlds/OLDONE.mrk"))) new BinaryFormatter().Serialize(f, old);

        Start();
        Run("click Canvas/Menu/Worlds", "wait 3", "click Canvas/Worlds/List/OLDONE", "wait 4");
        // Old IDs are converted by item name. Old blocks 4 and 1 become Bedrock and Dirt, and old
        // block 2 becomes empty.
        Assert.Equal((Bedrock, Dirt, 0), (Block(0, 0), Block(1, 0), Block(2, 0)));
        Assert.Equal(1000801, World.w.GetId(0, 0, World.RealLayers.background));
        Assert.Equal(1002304, World.w.GetId(1, 0, World.RealLayers.background));
        // After opening, the world is also stored in GttWorlds.
        Assert.True(File.Exists(PathOf("GttWorlds/OLDONE.mrk")));
    }

    [Fact]
    public void Rendering_writes_a_3200_by_1920_picture_of_the_world()
    {
        NewWorld();
        Run("click Canvas/Render", "wait 2");
        Assert.Equal("The world has been successfully rendered.", Popup);
        // The render is 3200 by 1920, one pixel per world unit of the 100 by 60 cell world.
        Assert.Equal((3200, 1920), PngSize(PathOf("GttWorlds/CASTLE.png")));
    }

    [Fact]
    public void World_info_counts_each_block_and_background_by_name()
    {
        NewWorld();
        Run("click Canvas/Info");
        // 600 bedrock is six rows of 100, and the two background counts add up to all 6000 cells.
        Assert.Equal("<size=\"32\">Blocks: </size>\nBedrock: 600\n<size=\"32\">Backgrounds: </size>\nRock Background: 2160\nCave Background: 3840\n",
            Get<Text>("Canvas/InfoText").text);
    }

    [Fact]
    public void Inventory_has_alternating_buttons_per_category_tabs_and_scrolling_grids()
    {
        NewWorld();
        IconButtonColors ibc = Get<IconButtonColors>("Canvas/Inventory");
        Assert.Equal(4, Find("Canvas/Inventory/Grids/Blocks0").transform.childCount);
        Assert.Equal(5, Find("Canvas/Inventory/Grids/Blocks1").transform.childCount);
        Color32[] colors = Enumerable.Range(0, 4).Select(i => Get<IconButton>($"Canvas/Inventory/Grids/Blocks0/ItemButton (block) :: {i}").BackgroundColor).ToArray();
        // Button backgrounds alternate between the two block colours in this 2,1,1,2 pattern.
        Assert.Equal(new[] { ibc.blockBackground2, ibc.blockBackground1, ibc.blockBackground1, ibc.blockBackground2 }, colors);

        Run("click Canvas/Inventory/Tabs/Tab2");
        Assert.False(Find("Canvas/Inventory/Grids/Blocks0").activeSelf);
        Assert.Equal(9, Find("Canvas/Inventory/Grids/Backgrounds").transform.childCount);
        RectTransform grid = (RectTransform)Find("Canvas/Inventory/Grids/Backgrounds").transform;
        Run("scroll Canvas/Inventory/Grids/Backgrounds 100");
        Assert.Equal(100f, grid.anchoredPosition.y);
        Run("scroll Canvas/Inventory/Grids/Backgrounds 5000");
        // Scrolling is clamped at 640, and at that point the last background button (index 8) is
        // active.
        Assert.Equal(640f, grid.anchoredPosition.y);
        Assert.True(Find("Canvas/Inventory/Grids/Backgrounds/ItemButton (background) :: 8").activeSelf);
        Run("press Canvas/Inventory/Up", "wait 2", "release Canvas/Inventory/Up");
        // Holding Up for two waits moves the grid back 3 steps of 120.
        Assert.Equal(640f - 3 * 120, grid.anchoredPosition.y);
        Run("scroll Canvas/Inventory/Grids/Backgrounds 200", "scroll Canvas/Inventory/Grids/Backgrounds -5000");
        // Scrolling back past the top brings the first button back.
        Assert.True(Find("Canvas/Inventory/Grids/Backgrounds/ItemButton (background) :: 0").activeSelf);
    }

    [Fact]
    public void Chunk_textures_follow_the_spread_type_and_the_neighbours()
    {
        NewWorld();
        Run("click Canvas/Mode");
        Choose("Ladder");
        Tap(40, 20);
        Tap(40, 21);
        Mesh third = ChunkMesh("block", 4, 2, "third");
        // Ladder cells stacked vertically take different atlas cells in the third sublayer.
        Assert.Equal((new Vector2(9, 6), new Vector2(11, 6)), (Texture(third, 0), Texture(third, 1)));

        Choose("Wooden Platform");
        Tap(42, 20);
        Tap(43, 20);
        Mesh second = ChunkMesh("block", 4, 2, "second");
        // Neighbouring platforms take different atlas cells in the second sublayer.
        Assert.Equal((new Vector2(5, 6), new Vector2(7, 6)), (Texture(second, 0), Texture(second, 1)));

        Choose("Dirt");
        Tap(45, 20);
        Tap(46, 20);
        Assert.Equal(new Vector2(5, 3), Texture(ChunkMesh("block", 4, 2, "first"), 0));

        Choose("Slime");
        Tap(45, 21);
        // Slime is drawn as the third quad of the third sublayer, after the two ladders.
        Assert.Equal(new Vector2(19, 6), Texture(ChunkMesh("block", 4, 2, "third"), 2));

        Choose("Daisy");
        Tap(48, 20);
        Choose("Sign");
        Tap(48, 21);
        Mesh forth = ChunkMesh("block", 4, 2, "forth");
        // Daisy and Sign are drawn in the sublayer named forth.
        Assert.Equal((new Vector2(16, 6), new Vector2(24, 6)), (Texture(forth, 0), Texture(forth, 1)));
    }
}
