// Builds the WorldPlanner scene: the world and its chunks, the camera with the player, the
// generator, the inventory, weather, save, render and info.
using System;
using UnityEngine;
using UnityEngine.UI;

static class WorldPlannerScene
{
    static readonly string[] GeneratorTools =
    {
        "RemoveMarkers", "Fill", "FillEdges", "Elipsoid", "ChessBoard1", "ChessBoard2",
        "ChessBoardEdge1", "ChessBoardEdge2", "Labirinth", "ReplaceBlocks"
    };

    public static void Build()
    {
        Transform canvas = Make.UI("Canvas", null, 1280, 720, typeof(Canvas)).transform;
        ButtonManager bm = Make.Common(canvas);

        GameObject worldObject = Make.Obj("World", null, typeof(Items), typeof(World), typeof(WorldSetup), typeof(TextureIO));
        Items items = worldObject.GetComponent<Items>();
        Make.Set(items, "database", Make.Data("items.txt"));
        Make.Set(items, "databaseFree", Make.Data("items_free.txt"));
        World world = worldObject.GetComponent<World>();

        GameObject chunk = Make.Prefab(Make.Obj("Chunk", null, typeof(MeshFilter), typeof(MeshRenderer), typeof(Chunk)));
        GameObject cell = Make.Prefab(Make.Obj("Cell", null, typeof(BoxCollider2D)));
        WorldSetup setup = worldObject.GetComponent<WorldSetup>();
        setup.chunk = chunk;
        setup.colliderPrefab = cell;
        setup.tiles_page = new Material[4];
        setup.tiles_page_shadow = new Material[4];
        Texture[] tiles = new Texture[4];
        for (int i = 0; i < 4; i++)
        {
            tiles[i] = Make.Texture("tiles_" + (i + 1));
            setup.tiles_page[i] = new Material { name = "tiles_" + (i + 1), mainTexture = tiles[i] };
            setup.tiles_page_shadow[i] = new Material { name = "tiles_" + (i + 1) + "_shadow", mainTexture = tiles[i], color = new Color(0, 0, 0, 0.5f) };
        }

        GameObject weatherBackground = Make.Obj("WeatherBackground", null, typeof(SpriteRenderer));
        weatherBackground.SetActive(false);
        GameObject weatherPanel = Make.UI("Weathers", canvas, 400, 60, typeof(Image), typeof(Weather));
        Weather weather = weatherPanel.GetComponent<Weather>();
        Make.Set(weather, "weatherRenderer", weatherBackground.GetComponent<SpriteRenderer>());
        Sprite[] weathers = new Sprite[4];
        for (int i = 0; i < weathers.Length; i++)
        {
            weathers[i] = Make.Sprite("weather_" + i);
            Make.Button("Weather" + i, weatherPanel.transform, weather, nameof(Weather.SetWeatherById), i);
        }
        Make.Set(weather, "weathers", weathers);

        TextureIO texIO = worldObject.GetComponent<TextureIO>();
        Make.Set(texIO, "world", world);
        Make.Set(texIO, "fullSize", new RenderTexture(3200, 1920, 24));
        Make.Set(texIO, "thumbnail", new RenderTexture(320, 192, 24));
        Make.Set(texIO, "thumbCamera", Camera("ThumbCamera", false));
        Make.Set(texIO, "fullCamera", Camera("FullCamera", false));
        Make.Set(texIO, "weather", weatherBackground);
        Make.Set(world, "weather", weather);
        Make.Set(world, "items", items);
        Make.Set(world, "texIO", texIO);

        GameObject generatorObject = Make.Obj("Generator", null, typeof(Generator));
        Generator generator = generatorObject.GetComponent<Generator>();
        Make.Set(setup, "generator", generator);
        Make.Set(generator, "firstMarker", Marker("FirstMarker", generatorObject.transform));
        Make.Set(generator, "secondMarker", Marker("SecondMarker", generatorObject.transform));
        Make.Set(generator, "pointerMarker", Marker("PointerMarker", generatorObject.transform));
        GameObject area = Make.Obj("MarkedArea", generatorObject.transform, typeof(MeshFilter), typeof(MeshRenderer), typeof(MeshCreator));
        MeshCreator areaMesh = area.GetComponent<MeshCreator>();
        areaMesh.TextureRows = 1;
        areaMesh.TextureColoumns = 1;
        area.SetActive(false);
        Make.Set(generator, "markedArea", areaMesh);
        Make.Set(generator, "activeColor", Color.white);
        Make.Set(generator, "inactiveColor", new Color(0.5f, 0.5f, 0.5f, 1));
        Transform tools = Make.UI("Generator", canvas, 200, 600).transform;
        string[] markerButtons = { "firstButton", "secondButton", "thirdButton" };
        for (int i = 0; i < 3; i++)
        {
            Button b = Make.Button("Marker" + i, tools, generator, nameof(Generator.SetMarkerActive), i);
            Make.Set(generator, markerButtons[i], b.GetComponent<Image>());
        }
        foreach (string tool in GeneratorTools) Make.Button(tool, tools, generator, tool);

        GameObject mainCamera = Camera("Main Camera", true);
        mainCamera.tag = "MainCamera";
        mainCamera.transform.position = new Vector3(0, 0, -10);
        Player player = mainCamera.AddComponent<Player>();
        Make.Set(player, "world", world);
        Make.Set(player, "generator", generator);

        GameObject inventory = Make.UI("Inventory", canvas, 320, 400, typeof(UIChecker), typeof(Inventory), typeof(IconButtonColors), typeof(FillInventory), typeof(FastInventory));
        IconButtonColors ibc = inventory.GetComponent<IconButtonColors>();
        ibc.activeItem = new Color32(255, 220, 0, 255);
        ibc.destroyer = new Color32(200, 60, 60, 255);
        ibc.blockBackground1 = new Color32(90, 90, 90, 255);
        ibc.blockBackground2 = new Color32(120, 120, 120, 255);
        ibc.backgroundBackground1 = new Color32(60, 90, 120, 255);
        ibc.backgroundBackground2 = new Color32(80, 110, 140, 255);
        Transform tabs = Make.UI("Tabs", inventory.transform, 320, 40).transform;
        RectTransform grids = (RectTransform)Make.UI("Grids", inventory.transform, 320, 160).transform;
        string[] gridNames = { "Blocks0", "Blocks1", "Backgrounds" };
        Transform[] gridParents = new Transform[gridNames.Length];
        for (int i = 0; i < gridNames.Length; i++)
        {
            GameObject grid = Make.UI(gridNames[i], grids, 320, 160, typeof(GridLayoutGroup), typeof(GridScrollRect));
            grid.GetComponent<GridLayoutGroup>().cellSize = new Vector2(160, 160);
            Make.Set(grid.GetComponent<GridScrollRect>(), "container", grids);
            grid.SetActive(i == 0);
            gridParents[i] = grid.transform;
            Make.Button("Tab" + i, tabs, inventory.GetComponent<Inventory>(), nameof(Inventory.ChangeActiveInventory), i);
        }
        Inventory inv = inventory.GetComponent<Inventory>();
        Make.Set(inv, "inventoryGrids", grids);
        Make.Set(inv, "menuParent", tabs);
        Make.Set(inv, "isMenuIconButton", false);
        Make.Set(inv, "activePanelButtonColor", new Color(1, 0.86f, 0, 1));
        Make.Set(inv, "upButton", ScrollButton("Up", inventory.transform, gridParents[0], GridScrollRectHandler.Direction.positive));
        Make.Set(inv, "downButton", ScrollButton("Down", inventory.transform, gridParents[0], GridScrollRectHandler.Direction.negative));

        FillInventory fill = inventory.GetComponent<FillInventory>();
        Make.Set(fill, "textures", tiles);
        Make.Set(fill, "blockParents", new[] { gridParents[0], gridParents[1] });
        Make.Set(fill, "backgroundParent", gridParents[2]);
        Make.Set(fill, "iconButton", Make.Prefab(IconButton("IconButton", null)));

        GameObject fast = Make.UI("Fast", canvas, 100, 720, typeof(UIChecker));
        FastInventory fastInventory = inventory.GetComponent<FastInventory>();
        fastInventory.sideMenu = fast.transform;
        Make.Set(fastInventory, "ibc", ibc);
        Make.Set(fastInventory, "eraserButton", IconButton("Eraser", fast.transform).GetComponent<IconButton>());
        for (int i = 0; i < 8; i++) IconButton("Slot" + i, fast.transform);
        Make.Set(fastInventory, "items", items);
        Make.Set(fastInventory, "activeItemName", Make.Text("ItemName", canvas, "Empty"));
        Make.Set(player, "fastInventory", fastInventory);

        Make.SidePanel(canvas);

        WorldPlannerUIManager ui = Make.Obj("UIManager", canvas, typeof(WorldPlannerUIManager)).GetComponent<WorldPlannerUIManager>();
        Button rotation = Make.UI("Rotation", canvas, 60, 60, typeof(Image), typeof(Button)).GetComponent<Button>();
        Make.UI("Clockwise", rotation.transform, 60, 60, typeof(Image));
        Make.UI("Back", rotation.transform, 60, 60, typeof(Image));
        rotation.onClick.AddPersistentListener(player, nameof(Player.SwitchRotation));
        rotation.onClick.AddPersistentListener(ui, nameof(WorldPlannerUIManager.ToggleRotationButton));
        rotation.gameObject.SetActive(false);
        Make.Set(ui, "rotationButton", rotation.transform);
        Make.Button("SetItem", canvas, player, nameof(Player.SetItemByName), Make.Input("ItemInput", canvas));
        Make.Button("SetNth", canvas, player, nameof(Player.SetNthItemActive), Make.Text("ItemNumber", canvas, "0"));

        Make.Button("Mode", canvas, bm, nameof(ButtonManager.ToggleMoveCamera));
        Make.Button("Save", canvas, world, nameof(World.SaveWorld));
        Make.Button("Render", canvas, texIO, nameof(TextureIO.RenderWorld));
        Make.Button("Info", canvas, bm, nameof(ButtonManager.FillInformation), Make.Text("InfoText", canvas, string.Empty));
        Make.Button("Back", canvas, bm, nameof(ButtonManager.LoadScene), "Menu");

        FPSDisplay fps = Make.Obj("FPS", null, typeof(FPSDisplay)).GetComponent<FPSDisplay>();
        fps.fpsDisplayer = Make.Prefab(Make.UI("FPSDisplayer", null, 200, 30));
        Make.Text("Text", fps.fpsDisplayer.transform, string.Empty);
    }

    static GameObject Camera(string name, bool active)
    {
        GameObject go = Make.Obj(name, null, typeof(Camera));
        go.SetActive(active);
        return go;
    }

    static GameObject Marker(string name, Transform parent)
    {
        GameObject marker = Make.Obj(name, parent, typeof(SpriteRenderer));
        marker.SetActive(false);
        return marker;
    }

    static GridScrollRectHandler ScrollButton(string name, Transform parent, Transform grid, GridScrollRectHandler.Direction direction)
    {
        GridScrollRectHandler h = Make.UI(name, parent, 60, 40, typeof(Image), typeof(GridScrollRectHandler)).GetComponent<GridScrollRectHandler>();
        Make.Set(h, "gridScrollRect", grid.GetComponent<GridScrollRect>());
        Make.Set(h, "direction", direction);
        return h;
    }

    /// <summary>An item button: icon and border children; a click activates its item.</summary>
    static GameObject IconButton(string name, Transform parent)
    {
        GameObject go = Make.UI(name, parent, 160, 160, typeof(Image), typeof(Button), typeof(IconButton), typeof(ItemSetterButton));
        Make.UI("Icon", go.transform, 150, 150, typeof(RawImage));
        Make.UI("Border", go.transform, 150, 150, typeof(RawImage));
        Make.Set(go.GetComponent<IconButton>(), "realTextureSize", 1f / 32f);
        Make.Set(go.GetComponent<IconButton>(), "iconPadding", new Vector2(4, 4));
        go.GetComponent<Button>().onClick.AddPersistentListener(go.GetComponent<ItemSetterButton>(), nameof(ItemSetterButton.ActivateItem));
        return go;
    }
}
