/*
 * Holds a 100-by-60 world made of a block layer and a background layer. It builds, loads, saves,
 * renames and deletes that world as files under Application.persistentDataPath. Start reads the
 * scene's WorldCreator and picks one of four paths: load a current save, convert an old save,
 * build a song world, or build a default world; with no creator it names the world from the clock
 * and builds a default one. The build and load paths fill the layers and layerFacing arrays,
 * indexed [layer, x, y]. Current saves store worldData in GttWorlds, and old saves store world in
 * Worlds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

[Serializable]
class world {
	public string name;
	public int weatherID;

    // Original Grow Map Layers
	public int[,] blockLayer;
	public int[,] blockBothLayer;
	public int[,] blockVAHLayer;
	public int[,] shadowLayer;
	public int[,] bothShadowLayer;
	public int[,] vAHShadowLayer;
	public int[,] backgroundLayer;
	public int[,] backgroundBothLayer;
	public int[,] backgroundVAHLayer;
	public int[,] foregroundLayer;	// Not used.

    /// <summary>
    /// Blank constructor.
    /// </summary>
	public world() {
		// Every field starts as an empty string or a 0-by-0 array, so none is null.
		name = string.Empty;
		weatherID = 0;

		blockLayer = new int[0, 0];
		blockBothLayer = new int[0, 0];
		blockVAHLayer = new int[0, 0];
		shadowLayer = new int[0, 0];
		bothShadowLayer = new int[0, 0];
		vAHShadowLayer = new int[0, 0];
		backgroundLayer = new int[0, 0];
		backgroundBothLayer = new int[0, 0];
		backgroundVAHLayer = new int[0, 0];
		foregroundLayer = new int[0, 0];
	}
}

[Serializable]
class worldData {
    public string name;
    public int weatherID;
    public int[,,] layers;
    public bool[,,] layerFacing;
}

/// <summary>
/// Limits the type names BinaryFormatter may resolve to the two save classes, matched by full name
/// with the assembly name ignored; any other name throws SerializationException, which aborts the
/// load.
/// </summary>
sealed class WorldSaveBinder : SerializationBinder {
    public override Type BindToType(string assemblyName, string typeName) {
        if (typeName == typeof(worldData).FullName) {
            return typeof(worldData);
        }
        if (typeName == typeof(world).FullName) {
            return typeof(world);
        }
        throw new SerializationException("Unexpected type in world file: " + typeName);
    }
}

public class World : MonoBehaviour {

    public const int WORLD_HEIGHT = 60;
    public const int WORLD_WIDTH = 100;
    public const int CHUNK_SIZE = 10;
    public const int EMPTY_ITEM_ID = 0;
    /// <summary>
    /// Equals 1/32.
    /// </summary>
    public const float TEXTURE_UNIT = 0.03125f;
    public const float SHADOW_OFFSET = 5.0f;

    public const byte ITEM_SIZE_IN_PIXEL = 32;

    [SerializeField]
    private Weather weather;     
    [SerializeField]
    private Items items;
    [SerializeField]
    private TextureIO texIO;

    private string worldName;
    private int creationTime;
    /// <summary>
    /// Shaped [layer, x, y], where layer is a RealLayers value cast to byte (block 0, background
    /// 1), x is below WORLD_WIDTH and y is below WORLD_HEIGHT.
    /// </summary>
    private int[,,] layers; //layers[0] = blockData; layers[1] = backgroundData
    /// <summary>
    /// Same shape as layers, with one flag per cell, read by IsRotated and written by both
    /// SetRotation overloads.
    /// </summary>
    private bool[,,] layerFacing;

    private enum Facing {
        right,
        left
    }

    public enum RealLayers {
        block,
        background
    }

    public enum SubLayer {
        first = 1,
        second = 2,
        third = 3,
        forth = 4
    }

    public string WorldName {
		get { return worldName;  }
        set { worldName = value; }
    }

    public int CreationTime {
        get { return creationTime;  }
        set { creationTime = value; }
    }

    /// <summary>
    /// Null until Start runs on an instance, then refers to that instance.
    /// </summary>
    public static World w;

    // Use this for initialization
    public void Start () {

        w = this;    

        WorldCreator creator = FindObjectOfType<WorldCreator>();

        // The creator carries the chosen name and mode, and Load takes priority over IsSongWorld.
        if (creator != null){
            //Do we want to create a new world, or load an old one
            worldName = creator.WorldName;
            if (creator.Load){
                //Are we loading an old world as well, or a new one
                if (creator.IsOld) {
                    LoadOldWorld();
                } else {
                    LoadWorld();
                }
            } else if (creator.IsSongWorld){
                CreateSongWorld(creator.SongLayer);
            } else {
                CreateWorld();
            }
            // The creator is destroyed once its settings are used, so the next scene load finds no
            // stale choice.
            Destroy(creator.gameObject);

        } else {
            DateTime date = DateTime.Now;
            // The date and time fields are joined without zero padding, so month 3, day 7 gives
            // "37" and hour 9, minute 5 gives "95".
            worldName = "Unnamed_"+
                        date.Month + string.Empty + date.Day + string.Empty + date.Year + "_" +
                        date.Hour + string.Empty + date.Minute + string.Empty + date.Second + string.Empty + date.Millisecond;
            CreateWorld();
        }
        CreatorDestroyer.RemoveUnusedCreators();
    }

    /// <summary>
    /// Builds the same block layer as CreateWorld but fills the background from songLayer, which
    /// must be at least WORLD_WIDTH by WORLD_HEIGHT or indexing throws.
    /// </summary>
    void CreateSongWorld(int[,] songLayer) {

        InitializeWorld();

        for (int y = 0; y < WORLD_HEIGHT; y++) {
            for (int x = 0; x < WORLD_WIDTH; x++) {

                // From Layer 0 to 5 put bedrock.
                if (y < 6) {
                    layers[(byte)RealLayers.block, x, y] = 1400427;
                } else {
                    layers[(byte)RealLayers.block, x, y] = EMPTY_ITEM_ID;
                }

                // This is the part of our map which establishes the song divisions in the world.
                // Chunks.
                bool chunkCheck = x % CHUNK_SIZE == 9 || x % CHUNK_SIZE == 0 || y % CHUNK_SIZE == 9 || y % CHUNK_SIZE == 0;

                // And the song blocks.
                bool songDataCheck = songLayer[x, y] == EMPTY_ITEM_ID;

                // A non-empty song cell wins even on a border; an empty cell gets the border id on
                // a border and the plain fill id elsewhere. For example, x 19 with song 0 takes
                // the border id, and x 19 with song 7 takes 7.
                if (chunkCheck && songDataCheck) {
                    layers[(byte)RealLayers.background, x, y] = 1001303;
                } else if(!songDataCheck){
                    layers[(byte)RealLayers.background, x, y] = songLayer[x, y];
                } else {
                    layers[(byte)RealLayers.background, x, y] = 1000801;
                }

            }
        }
    }

    /// <summary>
    /// Nothing checks bounds, so a coordinate outside the grid, or a call before the arrays exist,
    /// throws.
    /// </summary>
    public bool IsRotated(int x, int y, RealLayers rl) {
        return layerFacing[(byte)rl, x, y];
    }

    public void SetRotation(int x, int y, RealLayers layer, bool isRotated) {
        layerFacing[(byte)layer, x, y] = isRotated;
    }

    public int GetId(int x, int y, RealLayers layer) {
        return layers[(byte)layer, x, y];
    }

    /// <summary>
    /// Same effect as the other SetRotation overload, with the flag given first.
    /// </summary>
    public void SetRotation(bool isRotated, int x, int y, RealLayers layer) {
        layerFacing[(byte)layer, x, y] = isRotated;
    }

    public void SetId(int id, int x, int y, RealLayers layer) {
        layers[(byte)layer, x, y] = id;
    }

    /// <summary>
    /// The layer count is the number of RealLayers names, currently 2, so a new enum member grows
    /// both arrays. New arrays hold 0 (EMPTY_ITEM_ID) and false in every cell.
    /// </summary>
    void InitializeWorld() {
        int numberOfLayers = Enum.GetNames(typeof(RealLayers)).Length;
        layers = new int[numberOfLayers, WORLD_WIDTH, WORLD_HEIGHT];
        layerFacing = new bool[numberOfLayers, WORLD_WIDTH, WORLD_HEIGHT];
    }

    /// <summary>
    /// Loops y outermost but writes by [layer, x, y]. Rows below 6 get the bedrock id, higher rows
    /// are empty, and the background alternates between the border id and the fill id by chunk
    /// position.
    /// </summary>
    public void CreateWorld() {

        InitializeWorld();

        for (int y = 0; y < WORLD_HEIGHT; y++) {
            for (int x = 0; x < WORLD_WIDTH; x++) {

                //From Layer 0 to 5 put bedrock.
                if (y < 6) {
                    layers[(byte)RealLayers.block, x, y] = 1400427;
                } else {
                    layers[(byte)RealLayers.block, x, y] = EMPTY_ITEM_ID;
                }

                // For example, (x 15, y 12) is not on any border and gets the fill id, while (x
                // 20, y 12) is on one and gets the border id.
                if (x % CHUNK_SIZE == 9 || x % CHUNK_SIZE == 0 || y % CHUNK_SIZE == 9 || y % CHUNK_SIZE == 0) {
                    layers[(byte)RealLayers.background, x, y] = 1001303;
                } else {
                    layers[(byte)RealLayers.background, x, y] = 1000801;
                }

            }
        }
    }

    /// <summary>
    /// Reads GttWorlds/&lt;worldName&gt;.mrk. When that file is missing, the method returns without
    /// touching layers or weather.
    /// </summary>
    public void LoadWorld(){

        if (File.Exists(Application.persistentDataPath + "/GttWorlds/" + this.worldName + ".mrk")){
            BinaryFormatter bf = new BinaryFormatter();
            // The binder is set before Deserialize, so only the two save classes can be resolved
            // from the stream.
            bf.Binder = new WorldSaveBinder();
            FileStream file = File.Open(Application.persistentDataPath + "/GttWorlds/" + this.worldName + ".mrk", FileMode.Open);
            worldData wd;
            // The finally block closes the stream even when Deserialize or the cast throws; the
            // exception still leaves the method.
            try {
                wd = (worldData)bf.Deserialize(file);
            } finally {
                file.Close();
            }

            InitializeWorld();

            // The stored arrays replace the freshly built ones, so their sizes are whatever the
            // file holds.
            this.layers = wd.layers;
            this.layerFacing = wd.layerFacing;

            // Weather is restored from the saved id after the tiles are in place.
            weather.SetWeatherById(wd.weatherID);
        }
    }

    /// <summary>
    /// Returns at once, while the save runs over the following frames in SaveWorldIEnumerator, so
    /// callers can't assume the file exists when this returns.
    /// </summary>
    public void SaveWorld(){

        StartCoroutine("SaveWorldIEnumerator");

    }

    /// <summary>
    /// Shows a wait popup, writes worldData to GttWorlds/&lt;worldName&gt;.mrk, makes a thumbnail
    /// through texIO, closes the popup, then shows a success alert.
    /// </summary>
    IEnumerator SaveWorldIEnumerator() {

        UIPopupManager.pm.CreateWait("Saving world...");
        // Yields a frame so the wait popup can be drawn before the blocking write.
        yield return null;

        yield return new WaitForEndOfFrame();

        BinaryFormatter bf = new BinaryFormatter();
        if (!Directory.Exists(Application.persistentDataPath + "/GttWorlds/")){
            Directory.CreateDirectory(Application.persistentDataPath + "/GttWorlds/");
        }
        // File.Create replaces any existing save of the same name.
        FileStream file = File.Create(Application.persistentDataPath + "/GttWorlds/" + this.worldName + ".mrk");
        worldData wd = new worldData();
        wd.name = worldName;
        wd.weatherID = weather.WeatherIndex;
        // The live arrays are stored by reference, and the write completes before the next yield.
        wd.layers = layers;
        wd.layerFacing = layerFacing;
        bf.Serialize(file, wd);
        file.Close();
        // Runs after the save file is closed, within the frame the coroutine resumed in at end of
        // frame.
        texIO.CreateThumbnail();

        UIPopupManager.pm.UIP.Close();

        // Yields a frame between closing the wait popup and opening the alert.
        yield return null;

        UIPopupManager.pm.CreateAlert("World was saved successfully.", "OK");

    }



    /// <summary>
    /// Removes a current-format world. The two PNG files are looked for only when the .mrk exists;
    /// otherwise it logs a message and leaves them.
    /// </summary>
    public static void DeleteWorldByName(string name){

        string path = Application.persistentDataPath + "/GttWorlds/" + name + ".mrk";
        if (File.Exists(path)){

            File.Delete(path);

            // The thumbnail and the full image share the save's base name, with suffixes
            // "_thumb.png" and ".png".
            path = Application.persistentDataPath + "/GttWorlds/" + name + "_thumb.png";
            if (File.Exists(path)){
                File.Delete(path);
            }

            path = Application.persistentDataPath + "/GttWorlds/" + name + ".png";
            if (File.Exists(path)){
                File.Delete(path);
            }

        } else {
            Debug.Log("File doesn't exist!");
        }

    }

    /// <summary>
    /// Old-format worlds keep only a .mrk in the Worlds folder, so only that file is removed.
    /// </summary>
    public static void DeleteOldWorldByName(string name){

        string path = Application.persistentDataPath + "/Worlds/" + name + ".mrk";
        if (File.Exists(path)){

            File.Delete(path);

        } else {
            Debug.Log("File doesn't exist!" + name);
        }

    }

    /// <summary>
    /// Moves each of the three files on its own, so any that are missing are skipped. File.Move
    /// throws if the target name already exists, and that leaves the files moved before it under
    /// the new name.
    /// </summary>
    public static void RenameWorld(string oldName, string newName){

        string path = Application.persistentDataPath + "/GttWorlds/" + oldName + ".mrk";
        string newPath = Application.persistentDataPath + "/GttWorlds/" + newName + ".mrk";
        if (File.Exists(path)){

            File.Move(path, newPath);

        }

        path = Application.persistentDataPath + "/GttWorlds/" + oldName + "_thumb.png";
        newPath = Application.persistentDataPath + "/GttWorlds/" + newName + "_thumb.png";
        if (File.Exists(path)){

            File.Move(path, newPath);

        }

        path = Application.persistentDataPath + "/GttWorlds/" + oldName + ".png";
        newPath = Application.persistentDataPath + "/GttWorlds/" + newName + ".png";
        if (File.Exists(path)){

            File.Move(path, newPath);

        }

    }

    /// <summary>
    /// Converts an old save by reading world from Worlds/&lt;worldName&gt;.mrk, mapping each cell
    /// to the current item ids by name, and then starting SaveWorld. SaveWorld is started even when
    /// the old file is missing.
    /// </summary>
    public void LoadOldWorld(){

        if (File.Exists(Application.persistentDataPath + "/Worlds/" + this.worldName + ".mrk")){
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new WorldSaveBinder();
            // The path is built from worldName again, so it matches the one checked above.
            FileStream file = File.Open(Application.persistentDataPath + "/Worlds/" + worldName + ".mrk", FileMode.Open);
            world oldWorld;
            try {
                oldWorld = (world)bf.Deserialize(file);
            } finally {
                file.Close();
            }

            int[,] blockLayer = oldWorld.blockLayer;
            int[,] backgroundLayer = oldWorld.backgroundLayer;

			// Position in this table is the old block id, and the name at that position is looked
			// up in items. An old id at or beyond the table length throws.
			string[] blockNames = new string[]{
				string.Empty,                  //This is an empty layer.
				"Dirt",
				"Lava",
				"Main Door",
				"Bedrock",
				"Rock",
				"Door",
				"Grass",
				"Sign",
				"Daisy",
				"Pointy Sign",
				"Crappy Sign",
				"Danger Sign",
				"Dungeon Door",
				"Portcullis",
				"Boombox",
				"Olde Timey Radio",
				"Wood Block",
				"Wooden Platform",
				"Toilet",
				"Disco Ball",
				"Bricks",
				"Mystery Block",
				"Death Spikes",
				"Grey Block",
				"Black Block",
				"White Block",
				"Red Block",
				"Orange Block",
				"Yellow Block",
				"Green Block",
				"Aqua Block",
				"Blue Block",
				"Purple Block",
				"Brown Block",
				"Steel Block",
				"Poppy",
				"Rose",
				"Bush",
				"Mushroom",
				"Small Lock",
				"Big Lock",
				"Huge Lock",
				"Wooden Chair",
				"Note Block",
				"Wooden Table",
				"House Entrance",
				"Signal Jammer",
				"Bathtub",
				"World Lock",
				"Music Box",
				"Evil Bricks",
				"Cuzco Wall Mount",
				"Robot Wants Dubstep",
				"Golden Block",
				"Crystal Block",
				"Picket Fence",
				"Bed",
				"Polka Dot Block",
				"Fireplace",
				"Rubber Ducky",
				"Rainbow Block",
				"Cannon",
				"High Tech Block",
				"Cactus",
				"Sandstone",
				"Stone Wall",
				"Chandelier",
				"Cloudstone Block",
				"Dreamstone Block",
				"Super Crate Box",
				"Lava Rock",
				"Time-Space Rupture",
				"Heartstone Block",
				"Heartstone",
				"Ultra Trophy 3000",
				"Ultra Trophy 3001",
				"Stove",
				"Checkpoint",
				"Race Start Flag",
				"Race End Flag",
				"Plumbing",
				"Ice",
				"Sand",
				"Fishbowl",
				"Venus Guytrap",
				"Dice Block",
				"Dresser",
				"Table Lamp",
				"Art Deco Block",
				"Victrola",
				"Big Old Sideways Arrow",
				"Big Old Up Arrow",
				"Big Old Down Arrow",
				"Pastel Pink Block",
				"Pastel Orange Block",
				"Pastel Yellow Block",
				"Pastel Green Block",
				"Pastel Aqua Block",
				"Pastel Blue Block",
				"Pastel Purple Block",
				"Pinball Bumper",
				"Pot O' Gold",
				"Orange Portal",
				"Blue Portal",
				"Glass Block",
				"Bookcase",
				"Secret Passage",
				"Ladder",
				"Rollback Plaque",
				"Happy Joy Plaque",
				"Treasure Chest",
				"Dragon Gate",
				"Barrel",
				"Tavern Sign",
                "Steel Girder",
                "Pinball Sproinger",
				"Tangram Block A",
				"Tangram Block B",
				"Tangram Block C",
				"Tangram Block D",
				"Tangram Block E",
				"Tangram Block F",
				"Tangram Block G",
				"Tangram Block H",
				"Tangram Block I",
				"Tangram Block J",
				"Tangram Block K",
				"Tangram Block L",
				"School Desk",
				"Red Bricks",
				"Mailbox",
				"Bulletin Board",
				"Swiss Cheese Block",
				"Granite Block",
				"Marble Block",
				"Pencil",
				"Grimstone",
				"Iron Bars",
				"Jail Door",
				"Skeleton",
				"Torch",
				"Olmec Head",
				"Adobe Block",
				"Ultra Pinata",
				"Pinata",
				"Acid",
				"Clouds",
				"Card Block - Spade",
				"Card Block - Club",
				"Card Block - Heart",
				"Card Block - Diamond",
				"Slot Machine",
				"Roulette Wheel",
				"Password Door",
				"Traffic Barricade",
				"Toxic Waste Barrel",
				"Toxic Waste",
				"Biohazard Sign",
				"Tombstone",
				"Military Radio",
				"Refrigerator",
				"Emerald Block",
				"Ruby Block",
				"Coral",
				"Hula Bobblehead",
				"Seaweed",
				"Beach Umbrella",
				"Palm Tree",
				"Garbage",
				"Screen Door",
				"Wrought-Iron Fence",
				"Velvet Rope",
				"Cow",
				"Chicken",
				"Wheat",
				"Barn Block",
				"Barn Door",
				"Shockinator",
				"Laboratory",
				"Steel Table",
				"Science Station",
				"Weather Machine - Sunny",
				"Weather Machine - Night",
				"Boulder",
				"Weather Machine - Arid",
				"Scoreboard",
				"E-Z Cook Oven",
				"Sugar Cane",
				"Silver Idol",
				"Ancient Stone Gate",
				"Obelisk",
				"Sungate",
				"Slime",
				"Achievement Block",
				"Weather Machine - Rainy City",
				"Street Sign",
				"Sidewalk",
				"Fire Escape",
				"Public Lava",
				"Fire Hydrant",
				"Hedge",
				"Blue Mailbox",
				"ATM Machine",
				"Saloon Doors",
				"Western Banner",
				"Buffalo",
				"Rustic Fence",
				"Campfire",
				"Chinese Lantern",
				"Scarecrow",
				"Pillar",
				"Foliage",
				"Amphora",
				"Potted Daisy",
				"Innie Block",
				"Outie Block",
				"Rocket Thruster",
				"Solar Panel",
				"Martian Soil",
				"Mars Rock",
				"Martian Tree",
				"Forcefield",
				"Compu Panel",
				"Rollback Plaque II",
				"Jack O' Lantern",
				"Pumpkin Block",
				"Jack O' Block",
				"Lit Jack O' Block",
				"Weather Machine - Spooky",
				"Creepstone Platform",
				"Disabled Platform",
				"Evil Eye",
				"Boney Block",
				"Cobweb",
				"Heart Monitor",
				"Hospital Bed",
				"Punch Jammer",
				"Zombie Jammer",
				"Hospital Curtain",
				"Hospital Door",
				"Cutaway Building",
				"Roshambo Block",
				"Cow Cube",
				"Staircase",
				"Terracotta Pot",
				"Climbing Vine",
				"Rock Platform",
				"Cave Entrance",
				"Prehistoric Palm",
				"Ice Cube",
				"Frozen DNA Fragment A",
				"Frozen DNA Fragment B",
				"Snowy Rocks",
				"Candy Cane Block",
				"Candy Cane Fence",
				"Weather Machine - Snowy",
				"Festivus Pole",
				"Giant Candle",
				"Mannequin",
				"Display Box",
				"For Sale Sign",
				"Gem Sign",
				"Shop Sign",
				"Exclamation Sign",
				"Cash Register",
				"Security Camera",
				"Open Sign",
				"Television",
				"Couch",
				"Donation Box",
				"Microwave",
				"Wall Clock",
				"Weather Machine - Nothingness",
				"Purple Stuff",
				"Orange Stuff",
				"Blarney Stone",
				"Celtic Block",
				"Great White Shark",
				"Jellyfish",
				"Sunken Anchor",
				"Giant Clam",
				"Deep Sand",
				"Deep Rock",
				"Pastel Pink Flower Block",
				"Pastel Orange Flower Block",
				"Pastel Yellow Flower Block",
				"Pastel Green Flower Block",
				"Pastel Aqua Flower Block",
				"Pastel Blue Flower Block",
				"Pastel Purple Flower Block",
				"Churro Block",
				"Party Cactus",
				"Mystery Pinata",
				"Theater Curtains",
				"GHX Speaker",
				"Marque Block",
				"Director Chair",
				"Theater Seat",
				"Movie Camera",
				"Red Glass Block",
				"Blue Glass Block",
				"Growie Award",
				"Staging Platform",
				"Game Block",
				"Busted Game Block",
				"Game Flag",
				"Derpy Star Block",
				"Lava Cube",
				"Coffee Maker",
				"Awkward Friendly Unicorn",
				"Very Bad Unicorn",
				"Happy Unicorn Block",
				"Game Grave",
				"Game Goal",
				"Game Generator",
				"Barbecue Grill",
				"Sandcastle",
				"Gateway To Adventure",
				"Path Marker",
				"Adventure Item - Rope",
				"Adventure Item - Key",
				"Adventure Item - Golden Idol",
				"Adventure Item - Banana",
				"Adventure Item - Torch",
				"Lazy Cobra",
				"Drumkit",
				"Stage Support",
				"Mega Rock Speaker",
				"Weather Machine - Warp Speed",
				"Guestbook",
				"Flatscreen TV",
				"Tiger Block",
				"Seagull",
				"Flower Checkpoint",
				"Diving Board",
				"Diving Board Support",
				"Legendary Wizard",
				"Diamond Lock",
				"Puzzle Brick",
				"Sunflower Checkpoint",
				"Moon Block",
				"Hanging Guytrap",
				"Carnival Awning",
				"Carnival Block",
				"Red Pennant",
				"Blue Pennant",
				"Green Pennant",
				"Yellow Pennant",
				"Lion Block",
				"Elephant Block",
				"The Ringmaster",
				"Golden Ticket Booth",
				"Carnival Sign",
				"Bullseye",
				"Carnival Tent",
				"Carnival Landing",
				"Carnival Platform",
				"Card Block - Back",
				"Card Block - Pentagon",
				"Card Block - Star",
				"Card Block - Sizzle",
				"Card Block - Plus",
				"Mirror Maze Block",
				"Calliope",
				"Haunted Mausoleum",
				"Deadly Spider",
				"Hanging Thread",
				"Twisted Spikes",
				"Glowy Block",
				"Dark Grey Block",
				"Dark Red Block",
				"Dark Orange Block",
				"Dark Yellow Block",
				"Dark Green Block",
				"Dark Aqua Block",
				"Dark Blue Block",
				"Dark Purple Block",
				"Dark Brown Block",
				"Alien Block",
				"Xenoid Block",
				"Space Commander Chair",
				"Weather Machine - Comet",
				"Phone Booth",
				"Xenonite Crystal",
				"Candy Cane Platform",
				"Icicles",
				"Siberian Tiger Block",
				"Weather Machine - Party",
				"Party Boom Boksz",
				"Party Block",
				"Red Crystal",
				"Green Crystal",
				"Blue Crystal",
				"White Crystal",
				"Black Crystal",
				"Crystal Tree",
				"Crystal Spike",
				"Crystal Clock",
				"Crystal Gate",
				"Valensing",
				"Superpower - Heat Vision",
				"Superpower - Incinerate",
				"Superpower - Flame On!",
				"Superpower - Liquify",
				"Superpower - Overheat",
				"Superpower - Ice Shards",
				"Superpower - Frost Breath",
				"Superpower - Ice Barrier",
				"Superpower - Puddle",
				"Superpower - Frozen Mirror",
				"Superpower - Super Strength",
				"Superpower - Super Speed",
				"Superpower - Enrage",
				"Superpower - Crush",
				"Superpower - Regeneration",
				"Superpower - Shocking Fist",
				"Superpower - Thunderstorm",
				"Superpower - Overcharge",
				"Superpower - Megawatt Pulse",
				"Superpower - Resuscitate",
				"Superpower - Death Ray",
				"Superpower - g-Virus",
				"Superpower - Ducktape",
				"Superpower - Ban Hammer",
				"Henchman",
				"Shamrock Sign",
				"Emerald Lock",
				"Superpower - Lucky Shot",
				"Clothing Compactor",
				"Locke's Mystery Box",
				"Locke",
				"Happy Grass",
				"Bouncey Bunny",
				"Chocolate Block",
				"Dark Chocolate Block",
				"Easter Egg - Striped",
				"Easter Egg - Polka Dots",
				"Easter Egg - Jagged",
				"Easter Egg - Wavey",
				"Easter Egg - Checkered",
				"Easter Egg - Rainbow",
				"Superpower - Egg Shield",
				"Holiday Gift Box",
				"Transmatter Field",
				"Asteroid",
				"Holographic Sign",
				"Carnival Spikeball",
				"Nacho Block",
				"Wrestling Ring",
				"Pinata Block",
				"Shifty Block",
				"Superpower - Atomic Backbreaker"
			};

			// Position is the old background id, mapped in the same way as blockNames.
			string[] backgroundNames = new string[]{
				string.Empty,
				"Cave Background",
				"Wooden Background",
				"Window",
				"Glass Pane",
				"Wooden Window",
				"Rock Background",
				"Painting: Yerfdog",
				"Painting: Dink Duck",
				"Brick Background",
				"Flowery Wallpaper",
				"Stripey Wallpaper",
				"Checker Wallpaper",
				"The Darkness",
				"High Tech Wall",
				"Magic Bacon Wallpaper",
				"Bubble Wrap",
				"Art Wall",
				"Amber Glass",
				"Sheet Music: Blank",
				"Sheet Music: Bass Note",
				"Sheet Music: Sharp Bass",
				"Sheet Music: Flat Bass",
				"Sheet Music: Piano Note",
				"Sheet Music: Sharp Piano",
				"Sheet Music: Flat Piano",
				"Sheet Music: Drums",
				"Blue Star Wallpaper",
				"Sandstone Wall",
				"Wall Like An Egyptian",
				"Grey Wallpaper",
				"Red Wallpaper",
				"Orange Wallpaper",
				"Yellow Wallpaper",
				"Green Wallpaper",
				"Aqua Wallpaper",
				"Blue Wallpaper",
				"Purple Wallpaper",
				"Lattice Background",
				"Copper Plumbing",
				"Chalkboard",
				"Blackrock Wall",
				"Neon Lights",
				"Ocean Rock",
				"Red Wood Wall",
				"Gargoyle",
				"Gothic Building",
				"Streetlamp",
				"Tenement Building",
				"Western Building",
				"Sequoia Tree",
				"Space Connector",
				"White Wallpaper",
				"Black Wallpaper",
				"Porthole",
				"Haunted House",
				"Hospital Wall",
				"Hospital Window",
				"Cliffside",
				"Window Curtains",
				"Movie Screen",
				"Evil Brick Background",
				"Rock N' Roll Wallpaper",
				"Brown Wallpaper",
				"Funhouse Mirror",
				"Carnival Wallpaper",
				"Creepy Wallpaper",
				"Ion Conduit",
				"Carnival Pipe",
				"Stained Glass",
				"Villain Portrait - The fire bug",
				"Villain Portrait - Jimmy Frost",
				"Villain Portrait - Big Bertha",
				"Villain Portrait - Shockinator",
				"Villain Portrait - Generic#17",
				"Villain Portrait - Kat 5",
				"Villain Portrait - Professor Pummel",
				"Villain Portrait - Dragon Hand",
				"Villain Portrait - Dr. Destructo",
				"Villain Portrait - Ms. Terry",
				"Villain Portrait - Z. Everett Koop",
				"Villain Portrait - Almighty Seth",
				"Villain Portrait - Devil Ham",
				"Villain Portrait - Paddy O'Malice",
				"Patchwork Quilt",
				"Pastel Pink Wallpaper",
				"Pastel Orange Wallpaper",
				"Pastel Yellow Wallpaper",
				"Pastel Green Wallpaper",
				"Pastel Aqua Wallpaper",
				"Pastel Blue Wallpaper",
				"Pastel Purple Wallpaper",
				"Villain Portrait - Bunny Barko",
				"Villain Portrait - El Peligro"
			};


			// The loops take their bounds from the new arrays, so both old layers must be at least
			// WORLD_WIDTH by WORLD_HEIGHT.
			InitializeWorld();

			for (int xi = 0; xi < layers.GetLength(1); xi++) {
				for (int yi = 0; yi < layers.GetLength(2); yi++) {

					// A name that resolves to an item called Item.EMPTY_ITEM_NAME is stored as
					// EMPTY_ITEM_ID; any other item is stored as the value Items.FormatId returns
					// for it.
					Item item = items.GetItemByName(blockNames[blockLayer[xi, yi]]);
					if (item.Name != Item.EMPTY_ITEM_NAME) {
						layers[(byte)RealLayers.block, xi, yi] = Items.FormatId(item);
					} else {
						layers[(byte)RealLayers.block, xi, yi] = EMPTY_ITEM_ID;
					}

					item = items.GetItemByName(backgroundNames[backgroundLayer[xi, yi]]);
					if (item.Name != Item.EMPTY_ITEM_NAME) {
						layers[(byte)RealLayers.background, xi, yi] = Items.FormatId(item);
					} else {
						layers[(byte)RealLayers.background, xi, yi] = EMPTY_ITEM_ID;
					}

				}
			}

        }

        // Writes the converted world in the current format to GttWorlds under the same name. The
        // old file in Worlds is not removed here; DeleteOldWorldByName does that separately.
        SaveWorld();

    }

}
