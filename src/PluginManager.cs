/*
 * Bridges to an Android Java permission plugin class and advances the shared TimerMngr on every
 * fixed step. The static instance is whichever PluginManager woke last, and its object survives
 * scene loads. The plugin receives this GameObject's name. Its result comes back through
 * PluginCallBack, which reads "success" as true and any other text as false before calling action.
 */
using UnityEngine;
using System;

public class PluginManager : MonoBehaviour
{
    public Action<bool> action;

    private string className = "com.taldelia.ralnorix.PermissionPluginClass";

    private AndroidJavaObject pluginObject;

    public static PluginManager instance;
    void Awake()
    {
        instance = this;
    }
    void Start()
    {
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Timers created through TimerMngr advance only while this component exists and is enabled.
    /// </summary>
    void FixedUpdate()
    {
        Singleton<TimerMngr>.Instance.FixedUpdate();
    }

    public void GetPermission(int permissionNum)
    {
        // A fresh plugin object is fetched on every request, passing the object name that receives
        // the reply.
        pluginObject = new AndroidJavaClass(className).CallStatic<AndroidJavaObject>("GetInstance", new object[] { this.gameObject.name });
        pluginObject.Call("GetPermisson", new object[] { permissionNum });
    }

    public void GetPermissionAll(int permissionNum)
    {
        pluginObject = new AndroidJavaClass(className).CallStatic<AndroidJavaObject>("GetInstance", new object[] { this.gameObject.name });

        pluginObject.Call("GetPermissonAll", new object[] { permissionNum });
    }

    public void PluginCallBack(string text)
    {
        bool bSuccess = text == "success";
        if (action != null)
        {
            action(bSuccess);
        }
    }
    

}
