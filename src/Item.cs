/*
 * Describes one placeable item: its name, world layer, texture cell X and Y, sub-layer, spread
 * behaviour, whether it can rotate, and its block category. Values come either from a constructor
 * or from LoadDTO, which fills them from a row of strings.
 */
using System;
using UnityEngine;

public class Item : IDTOLoader {

	public enum SpreadTypes {
		none = 0,
		vertical = 1,
		horizontal = 2,
		both = 3,
		full = 4,
		random = 5,
		sticky = 6,
		steam = 7
	};

	#region Empty Item
	/// <summary>
	/// The empty item uses this value for both X and Y, so its icon is taken from that texture
	/// cell.
	/// </summary>
	public const byte EMPTY_ITEM_TEXTURE_OFFSET = 32;
	public const string EMPTY_ITEM_NAME = "Empty";
	public Item () : this (Item.EMPTY_ITEM_NAME, 
		World.RealLayers.block, 
		Item.EMPTY_ITEM_TEXTURE_OFFSET, 
		Item.EMPTY_ITEM_TEXTURE_OFFSET, 
		World.SubLayer.first, 
		SpreadTypes.none,
		false) {}

	/// <summary>
	/// The same empty item, but placed on the given layer instead of the block layer.
	/// </summary>
	public Item (World.RealLayers realLayer) : this (Item.EMPTY_ITEM_NAME, 
		realLayer, 
		Item.EMPTY_ITEM_TEXTURE_OFFSET, 
		Item.EMPTY_ITEM_TEXTURE_OFFSET, 
		World.SubLayer.first, 
		SpreadTypes.none,
		false) {}
	#endregion

	public Item (string name, World.RealLayers realLayer, byte x, byte y, World.SubLayer subLayer, SpreadTypes spreadType, bool isRotable) {
		this.Name = name;
		this.RealLayer = realLayer;
		this.X = x;
		this.Y = y;
		this.SubLayer = subLayer;
		this.SpreadType = spreadType;
		this.IsRotable = isRotable;
	}

	#region Getters-Setters
	public string Name {
		get;
		private set;
	}
	public World.RealLayers RealLayer {
		get;
		private set;
	}
	public byte X {
		get;
		private set;
	}
	public byte Y {
		get;
		private set;
	}
	public World.SubLayer SubLayer {
		get;
		private set;
	}
	public bool IsRotable {
		get;
		private set;
	}
	public SpreadTypes SpreadType {
		get;
		private set;
	}

	/// <summary>
	/// Only LoadDTO sets this, so items built by the constructors keep 0. FillInventory uses it as
	/// an index into its block parent array.
	/// </summary>
	public int BlockCategory {
		get;
		private set;
	}
	#endregion

	/// <summary>
	/// Fields are read by position from args[0] to args[7]. A non-numeric field makes int.Parse
	/// throw, and Convert.ToByte throws for an X or Y outside 0 to 255.
	/// </summary>
	public void LoadDTO (string[] args) {
		this.Name = args[0];
		this.RealLayer = (World.RealLayers) int.Parse (args [1]);
		this.X = Convert.ToByte (args [2]);
		this.Y = Convert.ToByte (args [3]);
		this.SubLayer = (World.SubLayer) int.Parse (args [4]);
		this.SpreadType = (SpreadTypes) int.Parse (args [5]);
		// Any nonzero number counts as rotatable.
		this.IsRotable = (int.Parse (args [6]) == 0 ? false : true);
		this.BlockCategory = int.Parse (args [7]);
	}
}
