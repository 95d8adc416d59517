using UnityEngine;
using UnityEngine.UI;

public class Player : MonoBehaviour {
    [SerializeField] private World world;
    [SerializeField] private Generator generator;
    [SerializeField] private FastInventory fastInventory;
    
    private Item activeItem;
    public static Player instance;
    private int wcs;
    private int hcs;
    private RaycastHit2D hit;
    private bool isMouseDownInMovementArea;
    private bool _isRotated;
    private bool _isPointerOverUI;
    private bool _isMarkerOn;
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
        wcs = 10;
        hcs = 6;
        activeItem = new Item();
        Camera.main.orthographicSize = Screen.height * 0.5f;
        transform.position = new Vector3(1600f, 960f, transform.position.z);
    }
    
    private void ResetPointerOverUIElement() {
        if (Input.touchCount == 0 && !Application.isEditor) {
            _isPointerOverUI = false;
        }
    }
    
    private void CheckIfPointerIsInMovementArea() {
        if (!_isPointerOverUI && Input.GetMouseButtonDown(0)) {
            isMouseDownInMovementArea = true;
        }
    }
    
    private void PinchToZoom() {
        if (!_isPointerOverUI && _isMoveCamera && Input.touchCount == 2) {
            Touch touch = Input.GetTouch(0);
            Touch touch2 = Input.GetTouch(1);
            Vector2 vector = touch.position - touch.deltaPosition;
            Vector2 vector2 = touch2.position - touch2.deltaPosition;
            float magnitude = (vector - vector2).magnitude;
            float magnitude2 = (touch.position - touch2.position).magnitude;
            float num = magnitude - magnitude2;
            float num2 = num * orthoZoomSpeed;
            if (Mathf.Abs(num2) > 0f) {
                if (num2 > 0f) {
                    if (Camera.main.orthographicSize + num2 <= 960f) {
                        Camera.main.orthographicSize += num2;
                        NormalizeCameraPosition(Camera.main.transform.position);
                    }
                } else if (Camera.main.orthographicSize + num2 >= 60f) {
                    Camera.main.orthographicSize += num2;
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
                int layerMask = 1 << (byte)activeItem.RealLayer + 8;
                Vector2 vector = Input.mousePosition;
                Vector3 vector2 = Camera.main.ScreenToWorldPoint(vector);
                hit = Physics2D.Raycast(vector2, Vector3.forward, float.PositiveInfinity, layerMask);
                if (hit) {
                    int num = Mathf.FloorToInt(vector2.x / 32f);
                    int num2 = Mathf.FloorToInt(vector2.y / 32f);
                    if (Input.GetKey(KeyCode.R)) {
                        world.SetRotation(true, num, num2, activeItem.RealLayer);
                        for (int i = 0; i < hit.collider.transform.childCount; i++) {
                            hit.transform.GetChild(i).GetComponent<Chunk>().GenerateMesh();
                        }
                    }
                    if (_isMarkerOn) {
                        generator.MoveActiveMarker(new Vector3(num, num2));
                    } else {
                        int num3 = Items.FormatId(activeItem);
                        if (num3 != world.GetId(num, num2, activeItem.RealLayer) ||
                            activeItem.IsRotable && World.w.IsRotated(num, num2, activeItem.RealLayer) == !_isRotated) {
                            world.SetId(num3, num, num2, activeItem.RealLayer);
                            world.SetRotation(num, num2, activeItem.RealLayer, _isRotated);
                            for (int j = 0; j < hit.collider.transform.childCount; j++) {
                                hit.transform.GetChild(j).GetComponent<Chunk>().GenerateMesh();
                            }
                            for (int k = -1; k <= 1; k++) {
                                for (int l = -1; l <= 1; l++) {
                                    if (l == 0 && k == 0) {
                                        continue;
                                    }
                                    UpdateChunk(num, num2, num / 10 + l, num2 / 10 + k, wcs, hcs, hit.transform.parent,
                                        num + l, num2 + k);
                                }
                            }
                        }
                    }
                }
            } else {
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
        Vector3 vector = Camera.main.ScreenToWorldPoint(current_position) - Camera.main.ScreenToWorldPoint(hit_position);
        vector *= -1f;
        Vector3 position = camera_position + vector;
        NormalizeCameraPosition(position);
    }
    
    private void NormalizeCameraPosition(Vector3 position) {
        float orthographicSize = Camera.main.orthographicSize;
        float num = orthographicSize * Screen.width / Screen.height;
        float num4 = num;
        float num5 = 3200f - num;
        float num6 = orthographicSize;
        float num7 = 1920f - orthographicSize;
        if (position.y > num7) {
            position = new Vector3(position.x, num7, position.z);
        }
        if (position.y < num6) {
            position = new Vector3(position.x, num6, position.z);
        }
        if (position.x > num5) {
            position = new Vector3(num5, position.y, position.z);
        }
        if (position.x < num4) {
            position = new Vector3(num4, position.y, position.z);
        }
        transform.position = position;
    }
    
    private void UpdateChunk(int xPos, int yPos, int dirChunkX, int dirChunkY, int wcs, int hcs,
        Transform parent, int xPosDir, int yPosDir) {
        if (dirChunkX < wcs && dirChunkX >= 0 && dirChunkY < hcs && dirChunkY >= 0) {
            if (xPos % 10 == 9 || xPos % 10 == 0 || yPos % 10 == 9 || yPos % 10 == 0) {
                Transform child = parent.GetChild(dirChunkX + dirChunkY * wcs);
                for (int i = 0; i < child.childCount; i++) {
                    child.GetChild(i).GetComponent<Chunk>().GenerateMesh();
                }
            }
        }
    }
    
    public void SetNthItemActive(Text text) {
        string text2 = text.text;
        int @int = System.Convert.ToInt32(text2);
        SetActiveItem(Items.instance.GetNthItem(@int));
    }
    
    public void SetItemByName(InputField field) {
        SetActiveItem(Items.instance.GetItemByName(field.text));
    }
    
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
