/*
 * At start, builds a WorldLayers root, hands it to the generator, and under it creates one child
 * per World.RealLayers name holding a 10 by 6 grid of collider cells. Each cell gets one chunk per
 * sublayer with its tile material, and cells of the first layer also get shadow copies.
 */
using UnityEngine;

public class WorldSetup : MonoBehaviour {

    public GameObject chunk;
    public GameObject colliderPrefab;
    public Material[] tiles_page;
    public Material[] tiles_page_shadow;

    [SerializeField] private Generator generator;

    private Vector3 shadowOffset;

	void Start () {
        string[] layerNames = System.Enum.GetNames(typeof(World.RealLayers));
        string[] subLayerNames = System.Enum.GetNames(typeof(World.SubLayer));
        int layerWidth = 10;
        int layerHeight = 6;
        int tileSize = 320;

		shadowOffset = new Vector3(World.SHADOW_OFFSET, -World.SHADOW_OFFSET, 50f);

        GameObject go = new GameObject();
        go.transform.name = "WorldLayers";
        Transform worldLayers = go.transform;
        generator.WorldLayers = go;

        for (int i = 0; i < layerNames.Length; i++)
        {
            go = new GameObject();
            go.transform.name = layerNames[i];
            go.transform.SetParent(worldLayers);
            World.RealLayers layer = (World.RealLayers)i;
            Transform layerParent = go.transform;
            // Layers are stacked 100 apart in depth: layer 0 sits at z 100, layer 2 at z 300.
            layerParent.position = new Vector3(layerParent.position.x, layerParent.position.y, i * 100 + 100);

            for (int y = 0; y < layerHeight; y++)
            {
                for (int x = 0; x < layerWidth; x++)
                {

                    go = Instantiate(colliderPrefab);
                    go.transform.name = "x_" + x + " y_" + y;
                    go.transform.SetParent(layerParent);
                    // Uses the Unity layer whose name matches the enum entry.
                    go.layer = LayerMask.NameToLayer(layerNames[i]);
                    // Cells are 320 apart, so a layer spans 3200 by 1920; the half-tile offset
                    // makes each box cover its cell from the cell's bottom-left corner.
                    go.transform.localPosition = new Vector3(x * tileSize, y * tileSize, 0);
                    BoxCollider2D boxCollider = go.GetComponent<BoxCollider2D>();
                    boxCollider.size = new Vector2(tileSize, tileSize);
                    boxCollider.offset = new Vector2(tileSize * 0.5f, tileSize * 0.5f);
                    Transform cell = go.transform;

                    for (int subLayerIndex = 0; subLayerIndex < subLayerNames.Length; subLayerIndex++)
                    {
                        go = Instantiate(chunk);
                        go.name = subLayerNames[subLayerIndex];
                        go.transform.SetParent(cell);
                        go.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
                        go.GetComponent<Renderer>().material = tiles_page[subLayerIndex];
                        Chunk chunkComp = go.GetComponent<Chunk>();
                        chunkComp.Layer = layer;
                        // The sublayer value is the index plus one, and tiles_page needs a
                        // material for every sublayer name.
                        chunkComp.SLayer = (World.SubLayer)(subLayerIndex + 1);
                    }
					// Only the first layer gets shadows, shifted by (5, -5, 50) and using the
					// shadow materials.
					if (i == 0) {
						for (int subLayerIndex = 0; subLayerIndex < subLayerNames.Length; subLayerIndex++) {
							go = Instantiate (chunk);
							go.name = subLayerNames [subLayerIndex] + "_shadow";
							go.transform.SetParent (cell);
							go.transform.localPosition = shadowOffset;
							go.GetComponent<Renderer> ().material = tiles_page_shadow [subLayerIndex];
							Chunk chunkComp = go.GetComponent<Chunk> ();
							chunkComp.Layer = layer;
							chunkComp.SLayer = (World.SubLayer)(subLayerIndex + 1);
						}
					}
                }
            }
        }
    }
}
