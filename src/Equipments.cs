/*
 * Loads the equipment catalog on Awake from a tab-separated text asset. It picks the full database
 * when IAP.IsFullVersion is set and the free one otherwise. It then initializes the
 * FittingRoomManager on the same object, so the manager only runs once the list is filled. Lookups
 * work by index or by case-insensitive name.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class Equipments : MonoBehaviour 
{
    private const char DATA_SEPARATOR = '\t';
    [SerializeField]
    private TextAsset database = null;
    [SerializeField]
    private TextAsset freeDatabase = null;
    private List<Equipment> allEquipments;

    public Equipment this[int key]
    {
        get { return allEquipments[key]; }
    }

    private void Awake()
    {
        StoreEquipments();
        GetComponent<FittingRoomManager>().Initialize();
    }

    private void StoreEquipments()
    {
        TextAsset dataBase = freeDatabase;

        if (IAP.IsFullVersion)
        {
            dataBase = database;
        }

        DataSource<Equipment> dataSource = new DataSource<Equipment>(dataBase, DATA_SEPARATOR);
        allEquipments = dataSource.Data.ToList();
    }

    public int GetEquipmentsCount()
    {
        return allEquipments.Count;
    }

    public Equipment GetEquipmentByName(string name)
    {
        string lowerName = name.ToLower();
        // The first match wins, and an unknown name yields a new default Equipment rather than
        // null.
        return allEquipments.FirstOrDefault(equipment => equipment.Name.ToLower() == lowerName) ?? new Equipment();
    }
}
