using UnityEngine;

public class Util
{
    /// <summary>
    /// Instantiates the prefab at that Resources path and gives the new object.
    /// </summary>
    public static GameObject LoadResPrefab(string path)
    {
        return (GameObject)Object.Instantiate(Resources.Load(path));
    }
}
