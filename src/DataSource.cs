using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reads one T per non-empty line of a text asset: each line is split on the separator and
/// handed to a new T's LoadDTO.
/// </summary>
public class DataSource<T> where T : IDTOLoader, new()
{
    private List<T> data = new List<T>();

    public DataSource(TextAsset asset, char separator)
    {
        foreach (string line in asset.text.Split('\n'))
        {
            string row = line.TrimEnd('\r');
            if (row == string.Empty)
            {
                continue;
            }
            T item = new T();
            item.LoadDTO(row.Split(separator));
            data.Add(item);
        }
    }

    public IEnumerable<T> Data
    {
        get { return data; }
    }
}
