/*
 * Builds a single textured quad for the attached MeshFilter. Its corners span itemSizeInPixel from
 * the local origin, and its UVs select one cell of a texture atlas split into textureColoumns by
 * textureRows. Start computes the cell size tUnit and generates the mesh. The properties update
 * fields only, so GenerateMesh must be called again for a change to show. BuildMesh fills three
 * lists and UpdateMesh copies them into the mesh, then empties them for the next build.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;



public class MeshCreator : MonoBehaviour
{
    private Mesh mesh;

    private List<Vector3> newVerts = new List<Vector3>();
    private List<int> newTris = new List<int>();
    private List<Vector2> newUVs = new List<Vector2>();

    private int faceCount;
    /// <summary>
    /// Size of one atlas cell in UV space, 1/columns by 1/rows. A zero count gives an infinite
    /// component in float math rather than an exception.
    /// </summary>
    private Vector2 tUnit;

    [SerializeField]
    private int textureRows;

    [SerializeField]
    private int textureColoumns;

    [SerializeField]
    private Vector2 itemSizeInPixel;

    [SerializeField]
    private Vector2 texturePosition;

    /// <summary>
    /// Setting the rows or columns recomputes tUnit from both current counts, so they can be set in
    /// either order.
    /// </summary>
    public int TextureRows
    {
        get
        {
            return textureRows;
        }

        set
        {
            textureRows = value;
            tUnit = new Vector2((1f / textureColoumns), (1f / textureRows));
        }
    }

    public int TextureColoumns
    {
        get
        {
            return textureColoumns;
        }

        set
        {
            textureColoumns = value;
            tUnit = new Vector2((1f / textureColoumns), (1f / textureRows));
        }
    }

    public Vector2 ItemSizeInPixel
    {
        get
        {
            return itemSizeInPixel;
        }

        set
        {
            itemSizeInPixel = value;
        }
    }

    public Vector2 TexturePosition
    {
        get
        {
            return texturePosition;
        }

        set
        {
            texturePosition = value;
        }
    }

    public void Start()
    {
        tUnit = new Vector2((1f / textureColoumns), (1f / textureRows));
        GenerateMesh();
    }

    public void GenerateMesh()
    {
        BuildMesh(0, 0, 0, texturePosition);
        UpdateMesh();
    }

    /// <summary>
    /// Adds four corners counter-clockwise from the origin corner. Each face's indices are offset
    /// by faceCount*4 into the shared vertex list.
    /// </summary>
    void BuildMesh(float x, float y, float z, Vector2 texture)
    {
        newVerts.Add(new Vector3(x, y, z));
        newVerts.Add(new Vector3(x + itemSizeInPixel.x, y, z));
        newVerts.Add(new Vector3(x + itemSizeInPixel.x, y + itemSizeInPixel.y, z));
        newVerts.Add(new Vector3(x, y + itemSizeInPixel.y, z));

        // Two triangles, 3-2-1 and 3-1-0, share the diagonal between corners 1 and 3; their
        // winding decides which side of the quad faces the camera.
        newTris.Add(faceCount * 4 + 3);
        newTris.Add(faceCount * 4 + 2);
        newTris.Add(faceCount * 4 + 1);
        newTris.Add(faceCount * 4 + 3);
        newTris.Add(faceCount * 4 + 1);
        newTris.Add(faceCount * 4);

        // texture.x counts columns from the left and texture.y rows from the top, hence the 1
        // minus. With 4 columns, 2 rows and position (1,1): tUnit is (0.25,0.5), u runs 0.25 to
        // 0.5 and v runs 0 to 0.5.
        newUVs.Add(new Vector2(tUnit.x * (texture.x), 1 - (tUnit.y * (texture.y)) - tUnit.y));
        newUVs.Add(new Vector2(tUnit.x * (texture.x) + tUnit.x, 1 - (tUnit.y * (texture.y)) - tUnit.y));
        newUVs.Add(new Vector2(tUnit.x * (texture.x) + tUnit.x, 1 - (tUnit.y * (texture.y))));
        newUVs.Add(new Vector2(tUnit.x * (texture.x), 1 - (tUnit.y * (texture.y))));
    }

    void UpdateMesh()
    {
        if (mesh == null)
        {
            // Fetched once and cached. MeshFilter.mesh gives this object its own mesh instance, so
            // edits do not change a shared asset.
            mesh = GetComponent<MeshFilter>().mesh;
        }

        // Clearing first keeps old triangle indices from being checked against the new vertex
        // array while the arrays are replaced.
        mesh.Clear();
        mesh.vertices = newVerts.ToArray();
        mesh.triangles = newTris.ToArray();
        mesh.uv = newUVs.ToArray();
        mesh.Optimize();
        mesh.RecalculateNormals();

        // Resets the build state so the next GenerateMesh starts a fresh quad at index 0 instead
        // of appending to this one.
        faceCount = 0;
        newVerts.Clear();
        newTris.Clear();
        newUVs.Clear();
    }
}
