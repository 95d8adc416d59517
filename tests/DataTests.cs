/*
 * Checks how the Items component reads its item databases and encodes item ids, with no scene
 * loaded. LoadItems builds an inactive object, adds Items, fills its two private TextAsset fields
 * by reflection with items.txt and items_free.txt from the Data folder beside the test binaries,
 * and only then activates it. Each test resets the engine on its own data folder before loading
 * and then asserts through Items' lookups and its static id helpers.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class DataTests : GameTest
{
    static Items LoadItems()
    {
        var go = new GameObject("Items");
        // The object stays inactive until both database fields are filled, so activating it at the
        // end is the first point at which the component can see them.
        go.SetActive(false);
        Items items = go.AddComponent<Items>();
        string data = Path.Combine(System.AppContext.BaseDirectory, "Data");
        // The fields are private and are reached by name, so renaming database or databaseFree in
        // Items makes GetField return null and this line throw.
        typeof(Items).GetField("database", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .SetValue(items, new TextAsset(File.ReadAllText(Path.Combine(data, "items.txt"))));
        typeof(Items).GetField("databaseFree", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .SetValue(items, new TextAsset(File.ReadAllText(Path.Combine(data, "items_free.txt"))));
        go.SetActive(true);
        return items;
    }

    [Fact]
    public void Items_read_the_free_database_row_by_row_while_the_full_version_is_not_bought()
    {
        Engine.Reset(Data);
        Items items = LoadItems();

        Assert.False(IAP.IsFullVersion);
        Assert.Equal(18, items.GetItemsCount());
        Item dirt = items.GetNthItem(0);
        Assert.Equal(("Dirt", World.RealLayers.block, 4, 1), (dirt.Name, dirt.RealLayer, (int)dirt.X, (int)dirt.Y));
        Assert.Equal((World.SubLayer.first, Item.SpreadTypes.full, false, 0), (dirt.SubLayer, dirt.SpreadType, dirt.IsRotable, dirt.BlockCategory));
        Item platform = items.GetItemByName("wooden platform");
        Assert.Equal((World.SubLayer.second, Item.SpreadTypes.horizontal, true, 1), (platform.SubLayer, platform.SpreadType, platform.IsRotable, platform.BlockCategory));
        Assert.Equal(World.RealLayers.background, items.GetItemByName("Cave Background").RealLayer);
        // Door has no row in the free database, and a missing name yields an item named
        // EMPTY_ITEM_NAME rather than null.
        Assert.Equal(Item.EMPTY_ITEM_NAME, items.GetItemByName("Door").Name);
    }

    [Fact]
    public void Ids_that_the_code_names_decode_to_their_items_and_unknown_ids_fall_back_to_empty()
    {
        Engine.Reset(Data);
        Items items = LoadItems();

        Item bedrock = items.GetItemByName("Bedrock");
        Assert.Equal(1400427, Items.FormatId(bedrock));
        // The id made by FormatId decodes back through the static helpers to the same sub-layer,
        // spread type and texture cell.
        Assert.Equal(World.SubLayer.first, Items.GetSublayerById(1400427));
        Assert.Equal(Item.SpreadTypes.full, Items.GetSpreadTypeByID(1400427));
        Assert.Equal(new Vector2(4, 27), Items.GetTexture(1400427));
        Assert.Equal(Vector2.one, Items.GetTexture(0));
        // A spread type of none formats to id 0, whatever the other arguments are.
        Assert.Equal(0, Items.FormatId(World.SubLayer.first, Item.SpreadTypes.none, 32, 1));
        Assert.Equal("Cave Background", items.GetItemById(1000801).Name);
        Assert.Equal("Rock Background", items.GetItemById(1001303).Name);
        foreach (int id in new[] { 1002304, 1002504, 1002704, 1002303, 1002503, 1002703, 1002903 })
        {
            Assert.StartsWith("Sheet Music: ", items.GetItemById(id).Name);
        }
        // An id with no item falls back to the empty item, which sits on the block layer.
        Item empty = items.GetItemById(1999999);
        Assert.Equal((Item.EMPTY_ITEM_NAME, World.RealLayers.block), (empty.Name, empty.RealLayer));
    }
}
