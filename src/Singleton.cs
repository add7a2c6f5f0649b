/*
 * Holds one instance of T for each closed type, created when the type is first used and shared by
 * every caller.
 */
using UnityEngine;

public class Singleton<T> where T : class, new()
{
    private static readonly T s_Instance = new T();

    public static T Instance
    {
        get { return s_Instance; }
    }

}
