using System;
using System.Collections.Generic;

namespace Scaffolding
{
/// <summary>
/// A keyed bag of data handed to a view's next OnShowStart. A key that was never added throws on
/// lookup, so callers check HasKey first.
/// </summary>
public class SObject
{
    private readonly Dictionary<string, object> _data = new Dictionary<string, object>();

    public void AddObject(string key, object value)
    {
        _data[key] = value;
    }

    public object GetObject(string key)
    {
        return _data[key];
    }

    public void AddAction(string key, Action action)
    {
        _data[key] = action;
    }

    public Action GetAction(string key)
    {
        return (Action)_data[key];
    }

    public int GetInt(string key)
    {
        return Convert.ToInt32(_data[key]);
    }

    public bool HasKey(string key)
    {
        return _data.ContainsKey(key);
    }
}
}
