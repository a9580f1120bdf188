using UnityEngine;
using SimpleJSON;

/// <summary>
/// Saves JSON nodes in PlayerPrefs as Base64 strings. A null node is saved as an empty JSONClass.
/// </summary>
public class MyStorage
{
  public static void Put(string key, JSONNode jsonNode)
  {
    if (jsonNode == null)
    {
      jsonNode = new JSONClass();
    }
    var jsonString = jsonNode.SaveToBase64();
    PlayerPrefs.SetString(key, jsonString);
  }

  public static JSONNode Get(string key)
  {
    var jsonString = PlayerPrefs.GetString(key, null);
    // A key that is missing or empty yields a new empty JSONClass.
    if (string.IsNullOrEmpty(jsonString))
    {
      return new JSONClass();
    }
    else
    {
      return JSONNode.LoadFromBase64(jsonString);
    }
  }
}
