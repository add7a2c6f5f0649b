/*
 * Half a second after start, asks PluginManager for all permissions and loads scene index 1 on
 * success. The timer only fires while PluginManager's FixedUpdate drives TimerMngr.
 */
using UnityEngine;
public class LoadPermisson : MonoBehaviour
{
    void Start()
    {
        Singleton<TimerMngr>.Instance.Create(() =>
        {
            PluginManager pm = PluginManager.instance;
            if (pm != null)
            {
                pm.action = (bool bSuccess) =>
                {
                    if (bSuccess)
                    {
                        Application.LoadLevel(1);
                    }
                };
                pm.GetPermissionAll(1);
            }
        }).Start(0.5f);

    }
}
