/*
 * Lets the player mark a rectangular region of the world with two corner markers and a pointer
 * marker, then writes the active item into that region as a solid fill, outline, ellipse outline,
 * chessboard or maze, or replaces one block type with it. Marker positions are kept in world
 * units, meaning the grid cell times World.ITEM_SIZE_IN_PIXEL. Each tool converts the marked
 * mesh's position and size back to cell coordinates. Every tool first checks that the marked area
 * is active, writes cells through World.w, then rebuilds the covering chunk meshes through
 * UpdateChunks, which needs WorldLayers to be set first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Generator : MonoBehaviour {

	[SerializeField]
	private GameObject firstMarker;
	[SerializeField]
	private GameObject secondMarker;
	[SerializeField]
	private MeshCreator markedArea;
	[SerializeField]
	private GameObject pointerMarker;
	/// <summary>
	/// The marker that MoveActiveMarker and GetActiveMarkerPosition act on. It is null after
	/// RemoveMarkers and before the first SetMarkerActive call.
	/// </summary>
	private GameObject activeMarker;

	[SerializeField]
	private Image firstButton;
	[SerializeField]
	private Image secondButton;
	[SerializeField]
	private Image thirdButton;

	[SerializeField]
	private Color activeColor = Color.white;
	[SerializeField]
	private Color inactiveColor = Color.white;

	/// <summary>
	/// Parent with one child per real layer; UpdateChunks picks the child by the layer's int value
	/// and then the chunk groups inside it by index.
	/// </summary>
	private GameObject worldLayers;

	public GameObject WorldLayers
	{
		get
		{
			return worldLayers;
		}
		set
		{
			worldLayers = value;
		}
	}

	/// <summary>
	/// Activates the marker with id.
	/// </summary>
	/// <param name="id">Identifier.</param>
	public void SetMarkerActive (int id) {
		Player.instance.IsMarkerOn = true;
		// Ids 0 and 1 select the two corner markers and 2 selects the pointer. Any other id leaves
		// the previously active marker selected.
		if (id == 0) {
			firstButton.color = activeColor;
			secondButton.color = inactiveColor;
			thirdButton.color = inactiveColor;

			activeMarker = firstMarker;

		} else if (id == 1) {
			firstButton.color = inactiveColor;
			secondButton.color = activeColor;
			thirdButton.color = inactiveColor;

			activeMarker = secondMarker;
		} else if (id == 2) {
			firstButton.color = inactiveColor;
			secondButton.color = inactiveColor;
			thirdButton.color = activeColor;

			activeMarker = pointerMarker;
		}

		// If the active marker is not in the world yet, place it at the camera's position.
		if (!this.activeMarker.activeInHierarchy) {
			this.activeMarker.SetActive (true);

			Vector3 pos = Camera.main.transform.position;
			// The camera position is divided by the item size and rounded to get a cell, because
			// MoveActiveMarker expects cell coordinates and multiplies all three components, z
			// included, back by the item size.
			this.MoveActiveMarker (new Vector3 (Mathf.RoundToInt (pos.x / World.ITEM_SIZE_IN_PIXEL), Mathf.RoundToInt (pos.y / World.ITEM_SIZE_IN_PIXEL), this.activeMarker.transform.position.z));
		}

		//If both of thetm is available then add the marked area square to the markers.
		if (this.firstMarker.activeInHierarchy 
			&& this.secondMarker.activeInHierarchy 
			&& !this.markedArea.gameObject.activeInHierarchy) {
			// The area mesh is shown only once both corners exist; after that, marker moves
			// refresh it through MoveActiveMarker.
			this.markedArea.gameObject.SetActive (true);

			RefreshMarkedArea ();
		}
	}
	/// <summary>
	/// Removes the markers from the world.
	/// </summary>
	public void RemoveMarkers () {
		this.activeMarker = null;
		Player.instance.IsMarkerOn = false;
		this.firstMarker.SetActive (false);
		this.secondMarker.SetActive (false);
		this.pointerMarker.SetActive (false);
		this.markedArea.gameObject.SetActive (false);

		firstButton.color = inactiveColor;
		secondButton.color = inactiveColor;
		thirdButton.color = inactiveColor;
	}

	public void MoveActiveMarker (Vector3 newPosition) {
		// newPosition is in cells. For example, cell (3, 5) lands at (3S, 5S), where S is
		// World.ITEM_SIZE_IN_PIXEL.
		this.activeMarker.transform.position = newPosition * World.ITEM_SIZE_IN_PIXEL;

		if (this.firstMarker.activeInHierarchy 
			&& this.secondMarker.activeInHierarchy) {
			
			RefreshMarkedArea ();
		}
	}

	private void RefreshMarkedArea () {
		// The area starts at the lower-left of the two markers and includes both corner cells.
		// Markers at x = 2S and x = 5S give a width of 3S + S = 4S, which is four cells.
		float fromX = firstMarker.transform.position.x < secondMarker.transform.position.x ? firstMarker.transform.position.x : secondMarker.transform.position.x;
		float fromY = firstMarker.transform.position.y < secondMarker.transform.position.y ? firstMarker.transform.position.y : secondMarker.transform.position.y;
		float sizeY = Mathf.Abs (firstMarker.transform.position.y - secondMarker.transform.position.y);
		float sizeX = Mathf.Abs (firstMarker.transform.position.x - secondMarker.transform.position.x);

		markedArea.transform.position = new Vector3 (fromX, fromY, markedArea.transform.position.z);
		markedArea.ItemSizeInPixel = new Vector2 (sizeX + World.ITEM_SIZE_IN_PIXEL, sizeY + World.ITEM_SIZE_IN_PIXEL);
		markedArea.GenerateMesh ();
	}

	public Vector3 GetActiveMarkerPosition () {
		return this.activeMarker.transform.position;
	}

	/// <summary>
	/// Determines whether this instance is mark area in the world.
	/// </summary>
	/// <returns><c>true</c> if this instance is mark area on; otherwise, <c>false</c>.</returns>
	private bool IsMarkAreaOn () {
		// Uses the visible area mesh as the sign that both corners are placed; otherwise it alerts
		// the player and returns false so the caller stops.
		if(markedArea.gameObject.activeInHierarchy)
			return true;
		UIPopupManager.pm.CreateAlert("Both of the marker blocks have to be placed in the world, to mark a selection that you can fill, or generate in.", "OK");
		return false;
	}

	#region Geneator functions
	public void Fill () {
		if (!this.IsMarkAreaOn ()) { 
			return;
		}
		// Cell bounds: from is the area's lower-left cell and to is one past the last cell, so the
		// loops below run while x < toX and y < toY.
		int fromX = Mathf.RoundToInt (markedArea.transform.position.x / World.ITEM_SIZE_IN_PIXEL);
		int toX = fromX + Mathf.RoundToInt (markedArea.ItemSizeInPixel.x / World.ITEM_SIZE_IN_PIXEL); 
		int fromY = Mathf.RoundToInt (markedArea.transform.position.y / World.ITEM_SIZE_IN_PIXEL); 
		int toY = fromY + Mathf.RoundToInt (markedArea.ItemSizeInPixel.y / World.ITEM_SIZE_IN_PIXEL); 

		Item activeitem = Player.instance.ActiveItem;
		// The same formatted id is written into every affected cell, with the player's current
		// rotation flag.
		int itemID = Items.FormatId (activeitem.SubLayer, activeitem.SpreadType, activeitem.X, activeitem.Y);

		for (int y = fromY; y < toY; y++) {
			for (int x = fromX; x < toX; x++) {
				World.w.SetId (itemID, x, y, activeitem.RealLayer);
				World.w.SetRotation (x, y, activeitem.RealLayer, Player.instance.IsRotated);
			}
		}

		UpdateChunks (fromX, toX, fromY, toY, (int)activeitem.RealLayer);
	}
	/// <summary>
	/// Fills the edges of the selected area.
	/// </summary>
	public void FillEdges () {
		if (!this.IsMarkAreaOn ()) {
			return;
		}
		int fromX = Mathf.RoundToInt (markedArea.transform.position.x / World.ITEM_SIZE_IN_PIXEL);
		int toX = fromX + Mathf.RoundToInt (markedArea.ItemSizeInPixel.x / World.ITEM_SIZE_IN_PIXEL); 
		int fromY = Mathf.RoundToInt (markedArea.transform.position.y / World.ITEM_SIZE_IN_PIXEL); 
		int toY = fromY + Mathf.RoundToInt (markedArea.ItemSizeInPixel.y / World.ITEM_SIZE_IN_PIXEL); 

		Item activeitem = Player.instance.ActiveItem;
		int itemID = Items.FormatId (activeitem.SubLayer, activeitem.SpreadType, activeitem.X, activeitem.Y);

		for (int y = fromY; y < toY; y++) {
			for (int x = fromX; x < toX; x++) {
				// Only cells on the first or last row or column are written; interior cells keep
				// their contents.
				if (y == (fromY) || y == (toY - 1) || x == (fromX) || x == (toX - 1)) {
					World.w.SetId (itemID, x, y, activeitem.RealLayer);
					World.w.SetRotation (x, y, activeitem.RealLayer, Player.instance.IsRotated);
				}
			}
		}

		UpdateChunks (fromX, toX, fromY, toY, (int)activeitem.RealLayer);
	}

	/// <summary>
	/// Elipsoid 
	/// </summary>
	public void Elipsoid () {

		if (!this.IsMarkAreaOn ()) {
			return;
		}
		int fromX = Mathf.RoundToInt (markedArea.transform.position.x / World.ITEM_SIZE_IN_PIXEL);
		int toX = fromX + Mathf.RoundToInt (markedArea.ItemSizeInPixel.x / World.ITEM_SIZE_IN_PIXEL);
		int fromY = Mathf.RoundToInt (markedArea.transform.position.y / World.ITEM_SIZE_IN_PIXEL); 
		int toY = fromY + Mathf.RoundToInt (markedArea.ItemSizeInPixel.y / World.ITEM_SIZE_IN_PIXEL);

		Item activeitem = Player.instance.ActiveItem;
		int itemID = Items.FormatId (activeitem.SubLayer, activeitem.SpreadType, activeitem.X, activeitem.Y);


		// a and b are half-axes chosen so the ellipse fits inside the area. Widths 6 and 5 both
		// give a = 2, so the shape spans fromX to fromX + 4; heights work the same way for b.
		int width = Mathf.RoundToInt (markedArea.ItemSizeInPixel.x / World.ITEM_SIZE_IN_PIXEL);
		int height = Mathf.RoundToInt (markedArea.ItemSizeInPixel.y / World.ITEM_SIZE_IN_PIXEL);

		int a = (width % 2) == 0 ? width / 2 - 1 : width / 2; 
		int b = (height % 2) == 0 ? (height - 1) / 2 : height / 2; 

		int centerX = fromX + a;
		int centerY = fromY + b;

		int aSquared = a * a;
		int bSquared = b * b;

		int fourASquared = 4 * aSquared;
		int fourBSquared = 4 * bSquared;

		int x = 0;
		int y = b;

		// Midpoint ellipse drawing in two passes. This pass starts at the top point (0, b) and
		// steps x while the curve is flatter than 45 degrees, lowering y when the error turns
		// non-negative. Each point is mirrored into all four quadrants, and only the outline is
		// written, without setting rotation.
		int elipsoidError = 2 * bSquared + aSquared * (1 - 2 * b);

		while (bSquared * x <= aSquared * y) {
			World.w.SetId (itemID, centerX + x, centerY + y, activeitem.RealLayer);
			World.w.SetId (itemID, centerX - x, centerY + y, activeitem.RealLayer);
			World.w.SetId (itemID, centerX + x, centerY - y, activeitem.RealLayer);
			World.w.SetId (itemID, centerX - x, centerY - y, activeitem.RealLayer);

			if (elipsoidError >= 0) {
				elipsoidError += fourASquared * (1 - y);
				--y;
			}

			elipsoidError += bSquared * (4 * x + 6);
			++x;
		}

		// The second pass starts at the side point (a, 0) and steps y instead, covering the
		// steeper part of the curve until it meets the first pass.
		x = a;
		y = 0;

		elipsoidError = 2 * aSquared + bSquared * (1 - 2 * a);

		while (aSquared * y <= bSquared * x) {
			World.w.SetId (itemID, centerX + x, centerY + y, activeitem.RealLayer);
			World.w.SetId (itemID, centerX - x, centerY + y, activeitem.RealLayer);
			World.w.SetId (itemID, centerX + x, centerY - y, activeitem.RealLayer);
			World.w.SetId (itemID, centerX - x, centerY - y, activeitem.RealLayer);

			if (elipsoidError >= 0) {
				elipsoidError += fourBSquared * (1 - x);
				--x;
			}

			elipsoidError += aSquared * (4 * y + 6);
			++y;
		}

		UpdateChunks (fromX, toX, fromY, toY, (int)activeitem.RealLayer);
	}

	/// <summary>
	/// Chesses the board edge. The edge of the chess board will be the selected block.
	/// </summary>
	/// <param name="shift">Shift the generation by one.</param>
	/// <param name="isEdgeOnly">If set to <c>true</c> then only the egde will be the selected block. This function don't check neighbours.</param>
	private void ChessBoard (int shift, bool isEdgeOnly) {

		if (!this.IsMarkAreaOn ()) {
			return;
		}
		int fromX = Mathf.RoundToInt (markedArea.transform.position.x / World.ITEM_SIZE_IN_PIXEL);
		int toX = fromX + Mathf.RoundToInt (markedArea.ItemSizeInPixel.x / World.ITEM_SIZE_IN_PIXEL); 
		int fromY = Mathf.RoundToInt (markedArea.transform.position.y / World.ITEM_SIZE_IN_PIXEL); 
		int toY = fromY + Mathf.RoundToInt (markedArea.ItemSizeInPixel.y / World.ITEM_SIZE_IN_PIXEL); 

		Item activeitem = Player.instance.ActiveItem;
		int itemID = Items.FormatId (activeitem.SubLayer, activeitem.SpreadType, activeitem.X, activeitem.Y);

		for (int y = fromY; y < toY; y++) {
			for (int x = fromX; x < toX; x++) {
				if (isEdgeOnly && y != (fromY) && y != (toY - 1) && x != (fromX) && x != (toX - 1))
					continue;

				// Writes cells whose x + y has the parity given by shift, so shifts 0 and 1 give
				// the two opposite boards. With isEdgeOnly set, interior cells were already
				// skipped before this test.
				if ((x + y) % 2 == shift) {
					World.w.SetId (itemID, x, y, activeitem.RealLayer);
					World.w.SetRotation (x, y, activeitem.RealLayer, Player.instance.IsRotated);
				}
			}
		}

		UpdateChunks (fromX, toX, fromY, toY, (int)activeitem.RealLayer);
	}

	/// <summary>
	/// Public entry points for the four chessboard variants: shift 0 or 1, edge only or the whole
	/// area.
	/// </summary>
	public void ChessBoardEdge1 () {
		this.ChessBoard(0, true);
	}

	public void ChessBoardEdge2 () {
		this.ChessBoard(1, true);
	}

	public void ChessBoard1 () {
		this.ChessBoard(0, false);
	}

	public void ChessBoard2 () {
		this.ChessBoard(1, false);
	}

	/// <summary>
	/// Labirinth is generated with a randomized depth-first search.
	/// </summary>
	public void Labirinth () {

		if (!this.IsMarkAreaOn ()) {
			return;
		}

		int width = Mathf.RoundToInt (markedArea.ItemSizeInPixel.x / World.ITEM_SIZE_IN_PIXEL);
		int fromX = Mathf.RoundToInt (markedArea.transform.position.x / World.ITEM_SIZE_IN_PIXEL);
		int toX = fromX + width; 
		int height = Mathf.RoundToInt (markedArea.ItemSizeInPixel.y / World.ITEM_SIZE_IN_PIXEL);
		int fromY = Mathf.RoundToInt (markedArea.transform.position.y / World.ITEM_SIZE_IN_PIXEL); 
		int toY = fromY + height; 

		Item activeitem = Player.instance.ActiveItem;
		int itemID = Items.FormatId (activeitem.SubLayer, activeitem.SpreadType, activeitem.X, activeitem.Y);

		// Generating the array belonging to the maze.
		int[,] maze = GenerateMaze (width, height);

		for (int y = fromY; y < toY; y++) {
			for (int x = fromX; x < toX; x++) {
				// A maze value of 1 places the active item, while 0 clears the cell to id 0
				// unrotated, so every cell of the area is overwritten.
				if (maze [x - fromX, y - fromY] == 1) {
					World.w.SetId (itemID, x, y, activeitem.RealLayer);
					World.w.SetRotation (x, y, activeitem.RealLayer, Player.instance.IsRotated);
				} else {
					World.w.SetId (0, x, y, activeitem.RealLayer);
					World.w.SetRotation (x, y, activeitem.RealLayer, false);
				}
			}
		}

		UpdateChunks (fromX, toX, fromY, toY, (int)activeitem.RealLayer);
	}

	/// <summary>
	/// Replaces a selected block based on the pointers location to the new block.
	/// </summary>
	public void ReplaceBlocks () {

		if (!this.IsMarkAreaOn ()) {
			return;
		}

		// The pointer marker picks the block type to replace, and its cell may lie outside the
		// marked area.
		if (!pointerMarker.activeInHierarchy) {
			UIPopupManager.pm.CreateAlert ("You have to mark a block with the pointer to change it to an other block", "OK");
			return;
		}

		int width = Mathf.RoundToInt (markedArea.ItemSizeInPixel.x / World.ITEM_SIZE_IN_PIXEL);
		int fromX = Mathf.RoundToInt (markedArea.transform.position.x / World.ITEM_SIZE_IN_PIXEL);
		int toX = fromX + width; 
		int height = Mathf.RoundToInt (markedArea.ItemSizeInPixel.y / World.ITEM_SIZE_IN_PIXEL);
		int fromY = Mathf.RoundToInt (markedArea.transform.position.y / World.ITEM_SIZE_IN_PIXEL); 
		int toY = fromY + height; 

		Item activeitem = Player.instance.ActiveItem;
		int itemID = Items.FormatId (activeitem.SubLayer, activeitem.SpreadType, activeitem.X, activeitem.Y);

		int pointerX = Mathf.RoundToInt (pointerMarker.transform.position.x / World.ITEM_SIZE_IN_PIXEL);
		int pointerY = Mathf.RoundToInt (pointerMarker.transform.position.y / World.ITEM_SIZE_IN_PIXEL);

		// Only cells whose id in the active item's layer equals the id under the pointer are
		// replaced.
		int oldBlockID = World.w.GetId (pointerX, pointerY, activeitem.RealLayer);

		for (int y = fromY; y < toY; y++) {
			for (int x = fromX; x < toX; x++) {
				if (World.w.GetId (x, y, activeitem.RealLayer) == oldBlockID) {
					World.w.SetId (itemID, x, y, activeitem.RealLayer);
					World.w.SetRotation (x, y, activeitem.RealLayer, Player.instance.IsRotated);
				}
			}
		}

		UpdateChunks (fromX, toX, fromY, toY, (int)activeitem.RealLayer);
	}
	#endregion

	/// <summary>
	/// Updates the chunks in the given tower's coordinates. If fromX and toX or fromY and toY are equal then it wount generate every chunks boundry.
	/// </summary>
	/// <param name="fromX">From x.</param>
	/// <param name="toX">To x.</param>
	/// <param name="fromY">From y.</param>
	/// <param name="toY">To y.</param>
	/// <param name="layerIndex">Layer index.</param>
	private void UpdateChunks (int fromX, int toX, int fromY, int toY, int layerIndex) {
		Transform layer = this.worldLayers.transform.GetChild (layerIndex);

		// Chunk ranges start one cell below fromX and fromY and end at the chunk holding toX and
		// toY, which lie one past the area, so neighbouring chunks on every side are rebuilt too.
		// For fromX = 2 * CHUNK_SIZE, (fromX - 1) / CHUNK_SIZE gives 1.
		for (int y = ((fromY - 1) / World.CHUNK_SIZE); y <= (toY / World.CHUNK_SIZE); y++) {
			for (int x = ((fromX - 1) / World.CHUNK_SIZE); x <= (toX / World.CHUNK_SIZE); x++) {
				// Chunk groups are addressed as row * 10 + column, and indices of 60 or more are
				// skipped. Every Chunk under a group has its mesh regenerated.
				int idx = y * 10 + x;
				if (idx < 60) {
					for (int i = 0; i < layer.GetChild (idx).childCount; i++) {
						layer.GetChild (idx).GetChild (i).GetComponent<Chunk> ().GenerateMesh ();
					}
				}
			}
		}
	}

	#region Maze generator
	private int[,] GenerateMaze (int width, int height) {
		// 1 marks a wall and 0 a passage. The grid starts as all walls, and areas narrower or
		// shorter than two cells come back solid.
		int[,] maze = new int[width,height];

		for (int y = 0; y < height; y++) {
			for (int x = 0; x < width; x++) {
				maze [x, y] = 1;
			}
		}

		if (width < 2 || height < 2) {
			return maze;
		}

		System.Random rand = new System.Random ();
		// The start cell gets an odd row and column by redrawing until an odd value appears. With
		// at least two cells per side, index 1 always exists, so the loops end.
		int row = rand.Next (height);
		while (row % 2 == 0) {
			row = rand.Next (height);
		}
		int column = rand.Next (width);
		while (column % 2 == 0) {
			column = rand.Next (width);
		}

		maze [column, row] = 0;
		Recursion (column, row, maze);

		return maze;
	}

	/// <summary>
	/// Randomised depth-first carving. From cell (c, r) it tries the four directions in random
	/// order, and for each cell two steps away that is still a wall, it opens that cell and the one
	/// between, then continues from there. Carved cells therefore keep the start cell's odd parity.
	/// </summary>
	private void Recursion (int c, int r, int[,] maze) {
		foreach (int i in GenerateRandomDirections ()) {
			switch (i) {

			case 1: //up
				// The bound checks keep targets away from row 0, column 0 and the last row and
				// column, so the outer rim stays wall; continue moves on to the next direction.
				if (r - 2 <= 0)
					continue;
				if (maze [c, r - 2] != 0) {
					maze [c, r - 2] = 0;
					maze [c, r - 1] = 0;
					Recursion (c, r - 2, maze);
				}
				break;

			case 2: //right
				if (c + 2 >= maze.GetLength (0) - 1)
					continue;
				if (maze [c + 2, r] != 0) {
					maze [c + 2, r] = 0;
					maze [c + 1, r] = 0;
					Recursion (c + 2, r, maze);
				}
				break;

			case 3: //down
				if (r + 2 >= maze.GetLength (1) - 1)
					continue;
				if (maze [c, r + 2] != 0) {
					maze [c, r + 2] = 0;
					maze [c, r + 1] = 0;
					Recursion (c, r + 2, maze);
				}
				break;

			case 4: //left
				if (c - 2 <= 0)
					continue;
				if (maze [c - 2, r] != 0) {
					maze [c - 2, r] = 0;
					maze [c - 1, r] = 0;
					Recursion (c - 2, r, maze);
				}
				break;
			}
		}
	}

	/// <summary>
	/// Returns 1 to 4, read in Recursion as up, right, down and left, in random order.
	/// </summary>
	private int[] GenerateRandomDirections () {
		List<int> nums = new List<int> ();

		for (int i = 0; i < 4; i++) {
			nums.Add (i + 1);
		}

		this.Shuffle (nums);

		return nums.ToArray ();
	}

	/// <summary>
	/// Fisher-Yates shuffle. Random.Range with int arguments excludes the upper bound, so k falls
	/// in 0 to n - 1, and the slot at the shrinking end is swapped with a random slot at or before
	/// it.
	/// </summary>
	private void Shuffle (List<int> nums) {
		int n = nums.Count;
		int t = 0;
		int k = 0;

		while (n != 0) {
			k = Mathf.FloorToInt (Random.Range (0, n));
			--n;
			t = nums [n];
			nums [n] = nums [k];
			nums [k] = t;
		}
	}

	#endregion

}
