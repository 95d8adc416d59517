/*
 * Drives the camera and places the active item on the world grid from mouse and touch input. Each
 * Update clears the UI-pointer flag when no touches are down, records a press that began outside
 * the UI, and applies a two-finger pinch zoom. While the button is held, it then either paints the
 * active item into the cell under the pointer and rebuilds the affected chunk meshes, or drags the
 * camera, depending on IsMoveCamera. The pointer, marker and move-camera flags are set from
 * outside through their properties, and the active item comes from SetActiveItem or SetDestroyer.
 */
using UnityEngine;
using UnityEngine.UI;

public class Player : MonoBehaviour {
    [SerializeField] private World world;
    [SerializeField] private Generator generator;
    [SerializeField] private FastInventory fastInventory;
    
    private Item activeItem;
    /// <summary>
    /// Assigned in Start rather than Awake, so other components see it only after this Start has
    /// run.
    /// </summary>
    public static Player instance;
    private int widthInChunks;
    private int heightInChunks;
    private RaycastHit2D hit;
    private bool isMouseDownInMovementArea;
    private bool _isRotated;
    private bool _isPointerOverUI;
    private bool _isMarkerOn;
    /// <summary>
    /// Screen position where the drag began; current_position is the latest one, and
    /// camera_position is this object's position when the drag began.
    /// </summary>
    private Vector3 hit_position = Vector3.zero;
    private Vector3 current_position = Vector3.zero;
    private Vector3 camera_position = Vector3.zero;
    private float orthoZoomSpeed = 2f;
    private bool _isMoveCamera = true;
    
    public Item ActiveItem => activeItem;
    
    public bool IsRotated => _isRotated;

    public bool IsMoveCamera {
        get => _isMoveCamera;
        set => _isMoveCamera = value;
    }

    public bool IsPointerOverUI {
        get => _isPointerOverUI;
        set => _isPointerOverUI = value;
    }

    public bool IsMarkerOn {
        get => _isMarkerOn;
        set => _isMarkerOn = value;
    }
    
    private void Start() {
        instance = this;
        widthInChunks = 10;
        heightInChunks = 6;
        activeItem = new Item();
        // Half the screen height as orthographic size maps one world unit to one screen pixel
        // vertically. The start position 1600, 960 is the centre of the 3200 by 1920 area that
        // NormalizeCameraPosition clamps to.
        Camera.main.orthographicSize = Screen.height * 0.5f;
        transform.position = new Vector3(1600f, 960f, transform.position.z);
    }
    
    private void ResetPointerOverUIElement() {
        // In the editor the flag is left as other code set it; on a device it is cleared whenever
        // no finger is down.
        if (Input.touchCount == 0 && !Application.isEditor) {
            _isPointerOverUI = false;
        }
    }
    
    private void CheckIfPointerIsInMovementArea() {
        if (!_isPointerOverUI && Input.GetMouseButtonDown(0)) {
            isMouseDownInMovementArea = true;
        }
    }
    
    /// <summary>
    /// The zoom is the change in finger distance times orthoZoomSpeed: fingers moving from 300 to
    /// 250 pixels apart give +100, a larger view. Size stays between 60 and 960.
    /// </summary>
    private void PinchToZoom() {
        if (!_isPointerOverUI && _isMoveCamera && Input.touchCount == 2) {
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);
            Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;
            float prevTouchDistance = (touchZeroPrevPos - touchOnePrevPos).magnitude;
            float touchDistance = (touchZero.position - touchOne.position).magnitude;
            float zoom = (prevTouchDistance - touchDistance) * orthoZoomSpeed;
            if (Mathf.Abs(zoom) > 0f) {
                if (zoom > 0f) {
                    if (Camera.main.orthographicSize + zoom <= 960f) {
                        Camera.main.orthographicSize += zoom;
                        // Only zooming out re-clamps the position, because a larger view can reach
                        // past the world edges.
                        NormalizeCameraPosition(Camera.main.transform.position);
                    }
                } else if (Camera.main.orthographicSize + zoom >= 60f) {
                    Camera.main.orthographicSize += zoom;
                }
            }
        }
    }
    
    private void Update() {
        ResetPointerOverUIElement();
        CheckIfPointerIsInMovementArea();
        PinchToZoom();
        if (!_isPointerOverUI && isMouseDownInMovementArea && Input.GetMouseButton(0)) {
            if (!_isMoveCamera) {
                // Addition binds tighter than the shift, so this selects physics layer RealLayer +
                // 8; RealLayer 0 gives layer 8.
                int layerMask = 1 << (byte)activeItem.RealLayer + 8;
                Vector2 screenPoint = Input.mousePosition;
                Vector3 worldPoint = Camera.main.ScreenToWorldPoint(screenPoint);
                hit = Physics2D.Raycast(worldPoint, Vector3.forward, float.PositiveInfinity, layerMask);
                if (hit) {
                    // Grid cell indices come from flooring the world point divided by the item
                    // size, so negative coordinates fall to the next lower cell.
                    int x = Mathf.FloorToInt(worldPoint.x / World.ITEM_SIZE_IN_PIXEL);
                    int y = Mathf.FloorToInt(worldPoint.y / World.ITEM_SIZE_IN_PIXEL);
                    // Holding R sets the cell's rotation and rebuilds every Chunk beneath the hit
                    // object.
                    if (Input.GetKey(KeyCode.R)) {
                        world.SetRotation(true, x, y, activeItem.RealLayer);
                        for (int i = 0; i < hit.collider.transform.childCount; i++) {
                            hit.transform.GetChild(i).GetComponent<Chunk>().GenerateMesh();
                        }
                    }
                    if (_isMarkerOn) {
                        generator.MoveActiveMarker(new Vector3(x, y));
                    } else {
                        int itemId = Items.FormatId(activeItem);
                        // A cell is rewritten only if its id differs, or the item is rotatable and
                        // its stored rotation differs from the current setting, so holding still
                        // over a painted cell does not rebuild meshes every frame.
                        if (itemId != world.GetId(x, y, activeItem.RealLayer) ||
                            activeItem.IsRotable && World.w.IsRotated(x, y, activeItem.RealLayer) == !_isRotated) {
                            world.SetId(itemId, x, y, activeItem.RealLayer);
                            world.SetRotation(x, y, activeItem.RealLayer, _isRotated);
                            for (int j = 0; j < hit.collider.transform.childCount; j++) {
                                hit.transform.GetChild(j).GetComponent<Chunk>().GenerateMesh();
                            }
                            // The eight neighbouring offsets are visited, skipping the centre, so
                            // adjacent chunks can be rebuilt when the edited cell sits on a chunk
                            // border.
                            for (int k = -1; k <= 1; k++) {
                                for (int l = -1; l <= 1; l++) {
                                    if (l == 0 && k == 0) {
                                        continue;
                                    }
                                    UpdateChunk(x, y, x / World.CHUNK_SIZE + l, y / World.CHUNK_SIZE + k, widthInChunks, heightInChunks, hit.transform.parent,
                                        x + l, y + k);
                                }
                            }
                        }
                    }
                }
            } else {
                // A fresh press stores the start points; later frames measure the drag against
                // them rather than against the previous frame.
                if (Input.GetMouseButtonDown(0)) {
                    isMouseDownInMovementArea = true;
                    hit_position = Input.mousePosition;
                    camera_position = transform.position;
                }
                if (Input.GetMouseButton(0) && isMouseDownInMovementArea) {
                    current_position = Input.mousePosition;
                    MouseCameraDrag();
                }
            }
        }
        if (Input.GetMouseButtonUp(0) && isMouseDownInMovementArea) {
            isMouseDownInMovementArea = false;
        }
    }
    
    private void MouseCameraDrag() {
        // The world-space difference between the start and current pointer is negated, so dragging
        // right by 50 units moves the view 50 units left and the scene follows the pointer.
        Vector3 dragOffset = Camera.main.ScreenToWorldPoint(current_position) - Camera.main.ScreenToWorldPoint(hit_position);
        dragOffset *= -1f;
        Vector3 position = camera_position + dragOffset;
        NormalizeCameraPosition(position);
    }
    
    /// <summary>
    /// Keeps the visible rectangle inside 0 to 3200 by 0 to 1920. With size 540 on a 1920 by 1080
    /// screen, halfWidth is 960, so x is held to 960..2240 and y to 540..1380. The lower bounds are
    /// applied last, so they win when the view is larger than the area.
    /// </summary>
    private void NormalizeCameraPosition(Vector3 position) {
        float orthographicSize = Camera.main.orthographicSize;
        float halfWidth = orthographicSize * Screen.width / Screen.height;
        float maxX = 3200f - halfWidth;
        float maxY = 1920f - orthographicSize;
        if (position.y > maxY) {
            position = new Vector3(position.x, maxY, position.z);
        }
        if (position.y < orthographicSize) {
            position = new Vector3(position.x, orthographicSize, position.z);
        }
        if (position.x > maxX) {
            position = new Vector3(maxX, position.y, position.z);
        }
        if (position.x < halfWidth) {
            position = new Vector3(halfWidth, position.y, position.z);
        }
        transform.position = position;
    }
    
    /// <summary>
    /// Neighbour chunk coordinates are checked against the 10 by 6 grid, and the chunk at (3, 2) is
    /// child 3 + 2·10 = 23 of parent. The border test uses the edited cell, not the direction, so
    /// every in-range neighbour is rebuilt when the cell's index within its chunk is 0 or 9.
    /// </summary>
    private void UpdateChunk(int xPos, int yPos, int dirChunkX, int dirChunkY, int widthInChunks, int heightInChunks,
        Transform parent, int xPosDir, int yPosDir) {
        if (dirChunkX < widthInChunks && dirChunkX >= 0 && dirChunkY < heightInChunks && dirChunkY >= 0) {
            if (xPos % World.CHUNK_SIZE == 9 || xPos % World.CHUNK_SIZE == 0 || yPos % World.CHUNK_SIZE == 9 || yPos % World.CHUNK_SIZE == 0) {
                Transform child = parent.GetChild(dirChunkX + dirChunkY * widthInChunks);
                for (int i = 0; i < child.childCount; i++) {
                    child.GetChild(i).GetComponent<Chunk>().GenerateMesh();
                }
            }
        }
    }
    
    /// <summary>
    /// The label text is parsed as a list index. Convert.ToInt32 throws on non-numeric text, and an
    /// index outside the list throws from the list.
    /// </summary>
    public void SetNthItemActive(Text text) {
        int n = System.Convert.ToInt32(text.text);
        SetActiveItem(Items.instance.GetNthItem(n));
    }
    
    /// <summary>
    /// An unknown name yields a new empty Item from GetItemByName.
    /// </summary>
    public void SetItemByName(InputField field) {
        SetActiveItem(Items.instance.GetItemByName(field.text));
    }
    
    /// <summary>
    /// Besides storing the item, this syncs the fast inventory, clears rotation and shows the
    /// rotation button only for rotatable items.
    /// </summary>
    public void SetActiveItem(Item item) {
        activeItem = item;
        fastInventory.SetActiveItem(item);
        instance.ResetRotation();
        if (activeItem.IsRotable) {
            WorldPlannerUIManager.instance.ShowRotationButton();
        } else {
            WorldPlannerUIManager.instance.HideRotationButton();
        }
    }
    
    /// <summary>
    /// Replaces the active item with one built from only the layer, leaving the inventory, rotation
    /// and rotation button unchanged.
    /// </summary>
    public void SetDestroyer(World.RealLayers realLayer) {
        activeItem = new Item(realLayer);
    }
    
    public World.SubLayer GetActiveItemsSubLayer() {
        return activeItem.SubLayer;
    }
    
    public void SwitchRotation() {
        _isRotated = !_isRotated;
    }
    
    public void ResetRotation() {
        _isRotated = false;
    }
}
