/*
 * Builds one flat quad mesh for a square block of world cells, drawing only cells of one layer
 * whose item belongs to this chunk's sublayer. Start takes the MeshFilter's mesh and calls
 * GenerateMesh. GenerateMesh walks the cells, asks GetTexture for an atlas cell chosen from the
 * neighbouring cells, and has BuildMesh append four vertices, six triangle indices and four UVs
 * per quad. UpdateMesh then copies these buffers into the mesh and empties them, so the lists and
 * faceCount are shared scratch state that must be empty when GenerateMesh starts. Each call to
 * GenerateMesh rebuilds the whole chunk from the current world data.
 */
using System.Collections.Generic;
using UnityEngine;

public class Chunk : MonoBehaviour
{

    /// <summary>
    /// GenerateMesh needs Start to have run first, since UpdateMesh writes into this mesh.
    /// </summary>
    private Mesh     mesh;
    /// <summary>
    /// Number of quads added since the last UpdateMesh; each new quad's vertices start at index
    /// faceCount * 4.
    /// </summary>
    private int      faceCount;

    private List<Vector3> newVerts = new List<Vector3>();
    private List<int>     newTris  = new List<int>();
    private List<Vector2> newUVs   = new List<Vector2>();

    /// <summary>
    /// Copied from World constants when the component is created. tUnit serves both as the width of
    /// one atlas cell in UV space and as the factor that turns the chunk's position into a cell
    /// index in GenerateMesh.
    /// </summary>
    private float tUnit          = World.TEXTURE_UNIT;
    private byte  itemSizeInPixel = World.ITEM_SIZE_IN_PIXEL;
    private byte  chunkSize       = World.CHUNK_SIZE;
    /// <summary>
    /// Layer and SLayer must be set before Start runs, because Start builds the mesh straight away.
    /// </summary>
    private World.RealLayers layer;
    private World.SubLayer   sLayer;


    public World.RealLayers Layer
    {
        get
        {
            return layer;
        }
        set
        {
            layer = value;
        }
    }

    public World.SubLayer SLayer
    {
        get
        {
            return sLayer;
        }
        set
        {
            sLayer = value;
        }
    }


    // Use this for initialization
    public void Start()
    {
        mesh = GetComponent<MeshFilter>().mesh;
        GenerateMesh();
    }

    /// <summary>
    /// Метод генерации самого чанка
    /// </summary>
    public void GenerateMesh()
    {
        // Converts the chunk's position to the index of its bottom-left cell; rounding means a
        // product such as 15.9999 still lands on cell 16, so float error cannot shift the chunk by
        // a cell.
        int sX = Mathf.RoundToInt(transform.position.x * tUnit);
        int sY = Mathf.RoundToInt(transform.position.y * tUnit);

        // Every quad in the chunk gets this same z.
        float startZlayer = transform.position.z;

        int startY = sY;

        // x is the outer loop and sY returns to startY after each column, so cells are visited
        // column by column, bottom to top.
        for (int x = 0; x < chunkSize; x++)
        {
            for (int y = 0; y < chunkSize; y++)
            {
                int currentItemId = World.w.GetId(sX, sY, layer);
                // Empty cells (id 0) and items of another sublayer leave a gap. Vertex positions
                // are local to the chunk, one cell every itemSizeInPixel units.
                if (currentItemId != 0 && sLayer == Items.GetSublayerById(currentItemId))
                    BuildMesh(x * itemSizeInPixel, y * itemSizeInPixel, startZlayer, GetTexture(sX, sY, Items.GetSpreadTypeByID(currentItemId), layer), World.w.IsRotated(sX, sY, layer));
                sY++;
            }
            sX++;
            sY = startY;
        }

        // Runs even when no cell matched, which leaves an empty mesh.
        UpdateMesh();
    }

    /// <summary>
    /// "построение" блока 
    /// </summary>
    /// <param name="x">позиция на сцене (X)</param>
    /// <param name="y">позиция на сцене (Y)</param>
    /// <param name="z">позиция на сцене (Z)</param>
    /// <param name="texture">нащупываемая текстура из текстурного атласа (Vector2)</param>
    /// <param name="isRotated">повернут ли сам блок?</param>
    void BuildMesh(float x, float y, float z, Vector2 texture, bool isRotated)
    {
        // Corners go bottom-left, bottom-right, top-right, top-left, in the same order as the UVs
        // added below.
        newVerts.Add(new Vector3(x, y, z));
        newVerts.Add(new Vector3(x + itemSizeInPixel, y, z));
        newVerts.Add(new Vector3(x + itemSizeInPixel, y + itemSizeInPixel, z));
        newVerts.Add(new Vector3(x, y + itemSizeInPixel, z));

        // Two triangles per quad, (3,2,1) and (3,1,0), offset by faceCount * 4; e.g. the third
        // quad (faceCount 2) adds 11, 10, 9, 11, 9, 8.
        newTris.Add(faceCount * 4 + 3);
        newTris.Add(faceCount * 4 + 2);
        newTris.Add(faceCount * 4 + 1);
        newTris.Add(faceCount * 4 + 3);
        newTris.Add(faceCount * 4 + 1);
        newTris.Add(faceCount * 4 + 0);

        if (isRotated == false)
        {
            // texture.x counts atlas columns from the left and texture.y counts rows from the top,
            // hence 1 - tUnit * texture.y; if tUnit were 0.25, texture (1, 0) would span u 0.25 to
            // 0.5 and v 0.75 to 1.
            newUVs.Add(new Vector2(tUnit * texture.x, 1f - tUnit * texture.y - tUnit));
            newUVs.Add(new Vector2(tUnit * texture.x + tUnit, 1f - tUnit * texture.y - tUnit));
            newUVs.Add(new Vector2(tUnit * texture.x + tUnit, 1f - tUnit * texture.y));
            newUVs.Add(new Vector2(tUnit * texture.x, 1f - tUnit * texture.y));
        }
        else
        {
            // Swapping the left and right u values mirrors the tile horizontally rather than
            // turning it.
            newUVs.Add(new Vector2(tUnit * texture.x + tUnit, 1f - tUnit * texture.y - tUnit));
            newUVs.Add(new Vector2(tUnit * texture.x, 1f - tUnit * texture.y - tUnit));
            newUVs.Add(new Vector2(tUnit * texture.x, 1f - tUnit * texture.y));
            newUVs.Add(new Vector2(tUnit * texture.x + tUnit, 1f - tUnit * texture.y));
        }



        // Incremented only after the indices above, which need the old count.
        faceCount++;
    }

    /// <summary>
    /// Метод для обновления чанка (обновляем информацию о всем чанке)
    /// </summary>
    void UpdateMesh()
    {
        // Clearing first stops the new vertex array from being checked against old triangle
        // indices. Vertices are set before triangles because every triangle index must fall inside
        // the vertex array.
        mesh.Clear();
        mesh.vertices = newVerts.ToArray();
        mesh.triangles = newTris.ToArray();
        mesh.uv = newUVs.ToArray();
        mesh.Optimize();
        mesh.RecalculateNormals();

        // Resetting the counter and the buffers here lets the next GenerateMesh start again from
        // index 0.
        faceCount = 0;

        newVerts.Clear();
        newTris.Clear();
        newUVs.Clear();
    }

    /// <summary>
    /// Метод для получения текстуры на основе информации о блоках вокруг данного
    /// </summary>
    /// <param name="x">позиция на сцене (X)</param>
    /// <param name="y">позиция на сцене (Y)</param>
    /// <param name="spreadType">метод "распространения текстуры" (см. Item.cs)</param>
    /// <param name="layer">слой?</param>
    /// <returns></returns>
    Vector2 GetTexture(int x, int y, Item.SpreadTypes spreadType, World.RealLayers layer)
    {
        // Every result is an offset from the item's default atlas cell, so each spread type relies
        // on its variant tiles being laid out at fixed steps around that cell.
        int currentId = World.w.GetId(x, y, layer);
        Vector2 defaultTexture = Items.GetTexture(currentId);
        
        int xItems = World.WORLD_WIDTH;
        int yItems = World.WORLD_HEIGHT;
        bool isRotated = World.w.IsRotated(x, y, layer);
        // Объявление переменных, отвечающих за получения информации о правом-верхнем, верхнем, правом-нижнем, левом-нижнем, нижнем, левом-верхнем итд блоках
        bool rU = false, topSH = false, lU = false, rD = false, downSH = false, lD = false, leftSV = false, rightSV = false;
        // Cells outside the world count as connected in the vertical, horizontal, both and full
        // modes, so tiles at the world edge look continued. In sticky mode they count as not
        // touching.
        switch (spreadType)
        {
            case Item.SpreadTypes.none:
                return defaultTexture;
            case Item.SpreadTypes.vertical:
                // Vertical joins only neighbours with the same id and the same rotation; e.g. a
                // matching tile above but none below gives topSH true, downSH false and cell
                // default.x - 3.
                topSH = (y == yItems - 1) || World.w.GetId(x, y + 1, layer) == currentId && isRotated == World.w.IsRotated(x, y + 1, layer);
                downSH = (y == 0) || World.w.GetId(x, y - 1, layer) == currentId && isRotated == World.w.IsRotated(x, y - 1, layer);

                if (topSH == false && downSH == false)
                    return defaultTexture;
                if (topSH == true && downSH == false)
                    return new Vector2(defaultTexture.x - 3, defaultTexture.y);
                if (topSH == false && downSH == true)
                    return new Vector2(defaultTexture.x - 1, defaultTexture.y);
                if (topSH == true && downSH == true)
                    return new Vector2(defaultTexture.x - 2, defaultTexture.y);
                break;
            case Item.SpreadTypes.horizontal:
                // Rotated tiles swap the one-sided pieces because BuildMesh also mirrors their
                // UVs: with a matching neighbour only on the left, an unrotated tile uses x - 1
                // and a rotated one uses x - 3.
                leftSV = (x == 0) || World.w.GetId(x - 1, y, layer) == currentId && isRotated == World.w.IsRotated(x - 1, y, layer);
                rightSV = (x == xItems - 1) || World.w.GetId(x + 1, y, layer) == currentId && isRotated == World.w.IsRotated(x + 1, y, layer);

                if (leftSV == false && rightSV == false)
                    return defaultTexture;
                if (leftSV == true && rightSV == false)
                    return isRotated == false ? new Vector2(defaultTexture.x - 1, defaultTexture.y) : new Vector2(defaultTexture.x - 3, defaultTexture.y);
                if (leftSV == false && rightSV == true)
                    return isRotated == false ? new Vector2(defaultTexture.x - 3, defaultTexture.y) : new Vector2(defaultTexture.x - 1, defaultTexture.y);
                if (leftSV == true && rightSV == true)
                    return new Vector2(defaultTexture.x - 2, defaultTexture.y);
                break;
            case Item.SpreadTypes.both:
                // Unlike vertical and horizontal, this mode ignores rotation. It checks the four
                // sides only, and each of the 16 side combinations has its own offset.
                topSH = (y == yItems - 1) || World.w.GetId(x, y + 1, layer) == currentId;
                downSH = (y == 0) || World.w.GetId(x, y - 1, layer) == currentId;
                leftSV = (x == 0) || World.w.GetId(x - 1, y, layer) == currentId;
                rightSV = (x == xItems - 1) || World.w.GetId(x + 1, y, layer) == currentId;
                
                if (leftSV == false && rightSV == false && topSH == false && downSH == false)
                    return defaultTexture;
                if (leftSV == true && rightSV == false && topSH == false && downSH == false)
                    return new Vector2(defaultTexture.x + 3, defaultTexture.y);
                if (leftSV == false && rightSV == true && topSH == false && downSH == false)
                    return new Vector2(defaultTexture.x + 2, defaultTexture.y);
                if (leftSV == false && rightSV == false && topSH == true && downSH == false)
                    return new Vector2(defaultTexture.x - 1, defaultTexture.y);
                if (leftSV == false && rightSV == false && topSH == false && downSH == true)
                    return new Vector2(defaultTexture.x - 2, defaultTexture.y);
                if (leftSV == true && rightSV == true && topSH == false && downSH == false)
                    return new Vector2(defaultTexture.x + 1, defaultTexture.y);
                if (leftSV == false && rightSV == false && topSH == true && downSH == true)
                    return new Vector2(defaultTexture.x - 3, defaultTexture.y);
                if (leftSV == true && rightSV == false && topSH == true && downSH == false)
                    return new Vector2(defaultTexture.x - 4, defaultTexture.y);
                if (leftSV == false && rightSV == true && topSH == false && downSH == true)
                    return new Vector2(defaultTexture.x + 1, defaultTexture.y - 1);
                if (leftSV == false && rightSV == true && topSH == true && downSH == false)
                    return new Vector2(defaultTexture.x + 3, defaultTexture.y - 1);
                if (leftSV == true && rightSV == false && topSH == false && downSH == true)
                    return new Vector2(defaultTexture.x + 2, defaultTexture.y - 1);
                if (leftSV == false && rightSV == true && topSH == true && downSH == true)
                    return new Vector2(defaultTexture.x - 1, defaultTexture.y - 1);
                if (leftSV == true && rightSV == false && topSH == true && downSH == true)
                    return new Vector2(defaultTexture.x, defaultTexture.y - 1);
                if (leftSV == true && rightSV == true && topSH == false && downSH == true)
                    return new Vector2(defaultTexture.x - 3, defaultTexture.y - 1);
                if (leftSV == true && rightSV == true && topSH == true && downSH == false)
                    return new Vector2(defaultTexture.x - 2, defaultTexture.y - 1);
                if (leftSV == true && rightSV == true && topSH == true && downSH == true)
                    return new Vector2(defaultTexture.x - 4, defaultTexture.y - 1);
                break;
            case Item.SpreadTypes.full:
                // Full also checks the four diagonals, but a diagonal only changes the result when
                // both sides next to it connect. E.g. with left and top connected, an empty
                // top-left diagonal gives x, y + 4, while a filled one gives x - 4, y.
                lU = (x == 0) || (y == yItems - 1) || (World.w.GetId(x - 1, y + 1, layer) == currentId);
                topSH = (y == yItems - 1) || (World.w.GetId(x, y + 1, layer) == currentId);
                rU = (x == xItems - 1) || (y == yItems - 1) || (World.w.GetId(x + 1, y + 1, layer) == currentId);
                lD = (x == 0) || (y == 0) || (World.w.GetId(x - 1, y - 1, layer) == currentId);
                downSH = (y == 0) || (World.w.GetId(x, y - 1, layer) == currentId);
                rD = (x == xItems - 1) || (y == 0) || (World.w.GetId(x + 1, y - 1, layer) == currentId);
                leftSV = (x == 0) || (World.w.GetId(x - 1, y, layer) == currentId);
                rightSV = (x == xItems - 1) || (World.w.GetId(x + 1, y, layer) == currentId);
                
                if (!leftSV && !rightSV && !topSH && !downSH)
                    return defaultTexture; // none
                if (!leftSV && !rightSV && topSH && !downSH)
                    return new Vector2(defaultTexture.x - 1, defaultTexture.y); //top
                if (!leftSV && !rightSV && !topSH && downSH)
                    return new Vector2(defaultTexture.x - 2, defaultTexture.y); //bot
                if (!leftSV && !rightSV && topSH && downSH)
                    return new Vector2(defaultTexture.x - 3, defaultTexture.y); //botTop
                if(leftSV && rightSV && !topSH && !downSH)
                    return new Vector2(defaultTexture.x, defaultTexture.y + 2); //leftRight
                if (leftSV && !rightSV && !topSH && !downSH)
                    return new Vector2(defaultTexture.x + 2, defaultTexture.y + 2); //right
                if (!leftSV && rightSV && !topSH && !downSH)
                    return new Vector2(defaultTexture.x + 1, defaultTexture.y + 2); //left
                if (leftSV && !rightSV && topSH && !downSH && (!lU))
                    return new Vector2(defaultTexture.x, defaultTexture.y + 4); //botRightTop
                if (!leftSV && rightSV && topSH && !downSH && (!rU))
                    return new Vector2(defaultTexture.x - 1, defaultTexture.y + 4); // botleftTop
                if (leftSV && !rightSV && !topSH && downSH && (!lD))
                    return new Vector2(defaultTexture.x + 2, defaultTexture.y + 4); // topLeftBot
                if (!leftSV && rightSV && !topSH && downSH && (!rD))
                    return new Vector2(defaultTexture.x + 1, defaultTexture.y + 4); // topRightBot
                if (leftSV && !rightSV && topSH && !downSH && (lU))
                    return new Vector2(defaultTexture.x - 4, defaultTexture.y); // botright
                if (!leftSV && rightSV && topSH && !downSH && (rU))
                    return new Vector2(defaultTexture.x + 3, defaultTexture.y - 1); // botleft
                if (leftSV && !rightSV && !topSH && downSH && (lD))
                    return new Vector2(defaultTexture.x + 2, defaultTexture.y - 1); //topright
                if (!leftSV && rightSV && !topSH && downSH && (rD))
                    return new Vector2(defaultTexture.x + 1, defaultTexture.y - 1); // topleft
                if (leftSV && rightSV && !topSH && downSH && (lD) && (rD))  
                    return new Vector2(defaultTexture.x - 3, defaultTexture.y - 1); //topLeftRight
                if (leftSV && rightSV && topSH && !downSH && (lU) && (rU))
                    return new Vector2(defaultTexture.x - 2, defaultTexture.y - 1); // botleftRight
                if (!leftSV && rightSV && topSH && downSH && (rU) && (rD))
                    return new Vector2(defaultTexture.x - 1, defaultTexture.y - 1); // botTopRight
                if (leftSV && !rightSV && topSH && downSH && (lU) && (lD))
                    return new Vector2(defaultTexture.x, defaultTexture.y - 1); // botTopLeft
                if (leftSV && rightSV && topSH && downSH && (!lU) && (rU) && (lD) && (rD))
                    return new Vector2(defaultTexture.x + 1, defaultTexture.y);
                if (leftSV && rightSV && topSH && downSH && (lU) && (!rU) && (lD) && (rD))
                    return new Vector2(defaultTexture.x + 2, defaultTexture.y);
                if (leftSV && rightSV && topSH && downSH && (lU) && (rU) && (!lD) && (rD))
                    return new Vector2(defaultTexture.x + 3, defaultTexture.y);
                if (leftSV && rightSV && topSH && downSH && (lU) && (rU) && (lD) && (!rD))
                    return new Vector2(defaultTexture.x - 4, defaultTexture.y + 1);
                if (leftSV && rightSV && topSH && downSH && (!lU) && (!rU) && (lD) && (rD))
                    return new Vector2(defaultTexture.x - 3, defaultTexture.y + 1);
                if (leftSV && rightSV && topSH && downSH && (lU) && (rU) && (!lD) && (!rD))
                    return new Vector2(defaultTexture.x - 2, defaultTexture.y + 1);
                if (leftSV && rightSV && topSH && downSH && (!lU) && (rU) && (!lD) && (rD))
                    return new Vector2(defaultTexture.x - 1, defaultTexture.y + 1);
                if (leftSV && rightSV && topSH && downSH && (lU) && (!rU) && (lD) && (!rD))
                    return new Vector2(defaultTexture.x, defaultTexture.y + 1);
                if (leftSV && rightSV && topSH && downSH && (!lU) && (lD) && (!rD) && (rU))
                    return new Vector2(defaultTexture.x + 1, defaultTexture.y + 1);
                if (leftSV && rightSV && topSH && downSH && (lU) && (!lD) && (rD) && (!rU))
                    return new Vector2(defaultTexture.x + 2, defaultTexture.y + 1);
                if (leftSV && rightSV && topSH && downSH && (lU) && (!lD) && (!rD) && (!rU))
                    return new Vector2(defaultTexture.x + 3, defaultTexture.y + 1);
                if (leftSV && rightSV && topSH && downSH && (!lU) && (!lD) && (!rD) && (rU))
                    return new Vector2(defaultTexture.x - 4, defaultTexture.y + 2);
                if (leftSV && rightSV && topSH && downSH && (!lU) && (lD) && (!rD) && (!rU))
                    return new Vector2(defaultTexture.x - 3, defaultTexture.y + 2);
                if (leftSV && rightSV && topSH && downSH && (!lU) && (!lD) && (rD) && (!rU))
                    return new Vector2(defaultTexture.x - 2, defaultTexture.y + 2);
                if (leftSV && rightSV && topSH && downSH && (!lU) && (!lD) && (!rD) && (!rU))
                    return new Vector2(defaultTexture.x - 1, defaultTexture.y + 2);
                if (!leftSV && rightSV && topSH && downSH && (!rU) && (rD))
                    return new Vector2(defaultTexture.x + 3, defaultTexture.y + 2);
                if (!leftSV && rightSV && topSH && downSH && (rU) && (!rD))
                    return new Vector2(defaultTexture.x - 4, defaultTexture.y + 3);
                if (!leftSV && rightSV && topSH && downSH && (!rU) && (!rD))
                    return new Vector2(defaultTexture.x - 3, defaultTexture.y + 3);
                if (leftSV && !rightSV && topSH && downSH && (!lU) && (lD))
                    return new Vector2(defaultTexture.x - 2, defaultTexture.y + 3);
                if (leftSV && !rightSV && topSH && downSH && (lU) && (!lD))
                    return new Vector2(defaultTexture.x - 1, defaultTexture.y + 3);
                if (leftSV && !rightSV && topSH && downSH && (!lU) && (!lD))
                    return new Vector2(defaultTexture.x, defaultTexture.y + 3);
                if (leftSV && rightSV && !topSH && downSH && (!lD) && (rD))
                    return new Vector2(defaultTexture.x + 1, defaultTexture.y + 3);
                if (leftSV && rightSV && !topSH && downSH && (lD) && (!rD))
                    return new Vector2(defaultTexture.x + 2, defaultTexture.y + 3);
                if (leftSV && rightSV && !topSH && downSH && (!lD) && (!rD))
                    return new Vector2(defaultTexture.x + 3, defaultTexture.y + 3);
                if (leftSV && rightSV && topSH && !downSH && (!lU) && (rU))
                    return new Vector2(defaultTexture.x - 4, defaultTexture.y + 4);
                if (leftSV && rightSV && topSH && !downSH && (lU) && (!rU))
                    return new Vector2(defaultTexture.x - 3, defaultTexture.y + 4);
                if (leftSV && rightSV && topSH && !downSH && (!lU) && (!rU))
                    return new Vector2(defaultTexture.x - 2, defaultTexture.y + 4);

                // The fully surrounded case is checked last, but the earlier tests are mutually
                // exclusive, so its place in the list does not change the result.
                if (leftSV && rightSV && topSH && downSH && (lU) && (rU) && (lD) && (rD))
                    return new Vector2(defaultTexture.x - 4, defaultTexture.y - 1); //all
                break;
            case Item.SpreadTypes.random:
                return defaultTexture;
            case Item.SpreadTypes.sticky:
                // Sticky marks a side when the neighbour holds a different non-empty item. For a
                // background tile, a different non-empty item in the block layer of that neighbour
                // cell also counts. On other layers tmpBottomBlock stays 0, so only the same-layer
                // test applies.
                int tmpBlockId = 0, tmpBottomBlock = 0;
                if (y != yItems - 1)
                {
                    tmpBlockId = World.w.GetId(x, y + 1, layer);
                    if (layer == World.RealLayers.background) tmpBottomBlock = World.w.GetId(x, y + 1, World.RealLayers.block);
                    topSH = (tmpBlockId != currentId && tmpBlockId != 0) || (tmpBottomBlock != currentId && tmpBottomBlock != 0);
                }
                if (y != 0)
                {
                    tmpBlockId = World.w.GetId(x, y - 1, layer);
                    if (layer == World.RealLayers.background) tmpBottomBlock = World.w.GetId(x, y - 1, World.RealLayers.block);
                    downSH = (tmpBlockId != currentId && tmpBlockId != 0) || (tmpBottomBlock != currentId && tmpBottomBlock != 0);
                }
                if (x != 0)
                {
                    tmpBlockId = World.w.GetId(x - 1, y, layer);
                    if (layer == World.RealLayers.background) tmpBottomBlock = World.w.GetId(x - 1, y, World.RealLayers.block);
                    leftSV = (tmpBlockId != currentId && tmpBlockId != 0) || (tmpBottomBlock != currentId && tmpBottomBlock != 0);
                }
                if (x != xItems - 1)
                {
                    tmpBlockId = World.w.GetId(x + 1, y, layer);
                    if (layer == World.RealLayers.background) tmpBottomBlock = World.w.GetId(x + 1, y, World.RealLayers.block);
                    rightSV = (tmpBlockId != currentId && tmpBlockId != 0) || (tmpBottomBlock != currentId && tmpBottomBlock != 0);
                }
                // Only one side is shown, chosen in the order down, top, left, right; e.g. a
                // background tile with blocks below it and to its left returns x - 1.
                if (downSH)
                    return new Vector2(defaultTexture.x - 1, defaultTexture.y);
                if (topSH)
                    return new Vector2(defaultTexture.x - 3, defaultTexture.y);
                if (leftSV)
                    return new Vector2(defaultTexture.x - 4, defaultTexture.y);
                if (rightSV)
                    return new Vector2(defaultTexture.x - 2, defaultTexture.y);
                return defaultTexture;
            case Item.SpreadTypes.steam:
                return defaultTexture;
            default:
                // Reached only for a spread type not listed above; the tile then uses atlas cell
                // (0, 0).
                Debug.Log("There was an error in the spreading system");
                return new Vector2(0, 0);
        }
        // Reached when a case breaks without meeting any of its conditions; the same fallback cell
        // (0, 0) is returned.
        Debug.Log("There was an error in the spreading system");
        return new Vector2(0, 0);
    }
}
