/*
 * Loads the item catalogue from a text asset and answers lookups by list index, by numeric id or
 * by name. The id packs an item's sublayer, spread type and texture cell into decimal digits, and
 * the static helpers unpack those digits. Awake sets the static instance and fills the list, so
 * callers such as Player must use Items.instance only after that has run.
 */
using System.Linq;
using UnityEngine;

public class Items : MonoBehaviour {
    private const byte Y_PLACE = 0;
    private const byte Y_SIZE = 2;
    private const byte X_PLACE = 2;
    private const byte X_SIZE = 2;
    private const byte SPREAD_TYPE_PLACE = 5;
    private const byte SPREAD_TYPE_SIZE = 1;
    private const byte SUBLAYER_PLACE = 6;
    private const byte SUBLAYER_SIZE = 2;
    public const int NUMBER_OF_TEXTURES_PER_ROW = 32;
    private const char DATA_SEPARATOR = ';';
    /// <summary>
    /// Static access point for the other components, assigned in Awake.
    /// </summary>
    public static Items instance;
    [SerializeField] private TextAsset database;
    [SerializeField] private TextAsset databaseFree;
    private System.Collections.Generic.List<Item> allItems;
    
    private void Awake() {
        instance = this;
        FillItems();
    }
    
    private void FillItems() {
        // The free database is the default; the full one is used only when IAP.IsFullVersion is
        // true.
        TextAsset source = databaseFree;
        if (IAP.IsFullVersion) {
            source = database;
        }
        DataSource<Item> dataSource = new DataSource<Item>(source, DATA_SEPARATOR);
        allItems = dataSource.Data.ToList();
    }
    
    private Item FormatString(string s) {
        string[] fields = s.Split(new[] {DATA_SEPARATOR});
        if (fields.Length != 8) {
            throw new System.Exception("Data was not in the correct form");
        }
        World.RealLayers realLayer = (World.RealLayers)int.Parse(fields[1]);
        if (realLayer == World.RealLayers.block || realLayer == World.RealLayers.background) {
            string name = fields[0];
            byte x = System.Convert.ToByte(fields[2]);
            byte y = System.Convert.ToByte(fields[3]);
            World.SubLayer subLayer = (World.SubLayer)int.Parse(fields[4]);
            Item.SpreadTypes spreadType = (Item.SpreadTypes)int.Parse(fields[5]);
            bool isRotable = int.Parse(fields[6]) != 0;
            return new Item(name, realLayer, x, y, subLayer, spreadType, isRotable);
        }
        return new Item();
    }
    
    public Item GetNthItem(int n) {
        return allItems[n];
    }
    
    /// <summary>
    /// A linear scan that compares each item's computed id with the one asked for; if none matches,
    /// a new empty Item is returned rather than null.
    /// </summary>
    public Item GetItemById(int id) {
        return (from item in allItems
            where FormatId(item) == id
            select item).FirstOrDefault() ?? new Item();
    }
    
    public int GetItemsCount() {
        return allItems.Count;
    }
    
    /// <summary>
    /// The comparison lower-cases both sides, so "Stone" and "stone" find the same item; the first
    /// match in list order wins and a miss yields a new Item.
    /// </summary>
    public Item GetItemByName(string name) {
        return (from item in allItems
            where item.Name.ToLower() == name.ToLower()
            select item).FirstOrDefault() ?? new Item();
    }
    
    /// <summary>
    /// The float power is rounded back to an int, which gives the exact values 10, 100, 100000 and
    /// 1000000 used here.
    /// </summary>
    private static int TenToThePowerOf(int n) {
        return Mathf.RoundToInt(Mathf.Pow(10f, n));
    }
    
    /// <summary>
    /// The spread type is the single digit at the 10^5 place, so id 1000503 gives 1000503 / 100000
    /// = 10, and 10 % 10 = 0.
    /// </summary>
    public static Item.SpreadTypes GetSpreadTypeByID(int id) {
        return (Item.SpreadTypes)(id / TenToThePowerOf(5) % TenToThePowerOf(1));
    }
    
    /// <summary>
    /// The sublayer is the two digits from the 10^6 place up, so id 1000503 gives sublayer 1.
    /// </summary>
    public static World.SubLayer GetSublayerById(int id) {
        return (World.SubLayer)(id / TenToThePowerOf(6) % TenToThePowerOf(2));
    }
    
    /// <summary>
    /// Digits are laid out as sublayer·10^6 + spread·10^5 + x·100 + y; for example sublayer 1,
    /// spread 0, x 5, y 3 gives 1000503. Any x of 32 or more yields id 0.
    /// </summary>
    public static int FormatId(World.SubLayer sl, Item.SpreadTypes st, byte x, byte y) {
        return (x < NUMBER_OF_TEXTURES_PER_ROW)
            ? ((int)sl * TenToThePowerOf(6) + (int)st * TenToThePowerOf(5) + x * TenToThePowerOf(2)) + y
            : 0;
    }
    
    public static int FormatId(Item item) {
        return FormatId(item.SubLayer, item.SpreadType, item.X, item.Y);
    }
    
    /// <summary>
    /// Id 0 maps to Vector2.one; otherwise x is read from the hundreds pair and y from the last two
    /// digits, so 1000503 gives (5, 3).
    /// </summary>
    public static Vector2 GetTexture(int id) {
        if (id == 0) {
            return Vector2.one;
        }
        return new Vector2(id / TenToThePowerOf(2) % TenToThePowerOf(2), id % TenToThePowerOf(2));
    }
}
