using System.Collections.Generic;

/// <summary>
/// Object to object map, used for the parsed level file (XMLUtil.ReadConfigXMl) and CDTime. getValue
/// of a missing key gives null; put overwrites.
/// </summary>
public class Map
{
    private Dictionary<object, object> map = new Dictionary<object, object>();

    public void put(object key, object value)
    {
        map[key] = value;
    }

    public object getValue(object key)
    {
        object value;
        if (key == null || !map.TryGetValue(key, out value))
        {
            return null;
        }
        return value;
    }
}
