using UnityEngine;

public class FittingRoomManager : MonoBehaviour
{
    [SerializeField]
    private EquipmentItem shirt;

    public string CharacterName { get; private set; }

    public EquipmentItem Shirt
    {
        get { return shirt; }
    }

    public void Initialize()
    {
    }
}
