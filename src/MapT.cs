using System.Collections.Generic;

/// <summary>
/// The game's key/value map. put on an existing key overwrites it, getValue of a missing key gives
/// default(V), and getKeys/getValues follow insertion order. Every call locks, because
/// SocketServer uses its maps from the socket threads.
/// </summary>
public class MapT<K, V>
{
    private Dictionary<K, V> map = new Dictionary<K, V>();
    private List<K> keys = new List<K>();

    public void put(K key, V value)
    {
        lock (map)
        {
            if (!map.ContainsKey(key))
            {
                keys.Add(key);
            }
            map[key] = value;
        }
    }

    public V getValue(K key)
    {
        lock (map)
        {
            V value;
            // A null key is treated as missing, as containerKey does.
            if (key == null || !map.TryGetValue(key, out value))
            {
                return default(V);
            }
            return value;
        }
    }

    public bool containerKey(K key)
    {
        lock (map)
        {
            return key != null && map.ContainsKey(key);
        }
    }

    public bool containerValue(V value)
    {
        lock (map)
        {
            return map.ContainsValue(value);
        }
    }

    public void remove(K key)
    {
        lock (map)
        {
            if (key != null && map.Remove(key))
            {
                keys.Remove(key);
            }
        }
    }

    public int getLength()
    {
        lock (map)
        {
            return map.Count;
        }
    }

    /// <summary>
    /// A new list each call, so the caller may keep or change it.
    /// </summary>
    public List<K> getKeys()
    {
        lock (map)
        {
            return new List<K>(keys);
        }
    }

    public List<V> getValues()
    {
        lock (map)
        {
            List<V> values = new List<V>();
            foreach (K key in keys)
            {
                values.Add(map[key]);
            }
            return values;
        }
    }
}
