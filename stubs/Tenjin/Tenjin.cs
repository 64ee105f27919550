// Stand-in for the Tenjin Unity SDK (not the real plug-in): a persistent "Tenjin" object whose calls are recorded and logged.
using UnityEngine;

public static class Tenjin
{
    static BaseTenjin instance;

    public static BaseTenjin getInstance(string apiKey)
    {
        if (instance == null)
        {
            var go = new GameObject("Tenjin");
            Object.DontDestroyOnLoad(go);
            instance = go.AddComponent<BaseTenjin>();
            Debug.Log("[Tenjin] Instance for key " + apiKey);
        }
        return instance;
    }
}

public class BaseTenjin : MonoBehaviour
{
    public static int Connections { get; private set; }
    public static bool OptedIn { get; private set; }
    public static bool OptedOut { get; private set; }

    public void Connect()
    {
        Connections++;
        Debug.Log("[Tenjin] Connected");
    }

    public void OptIn()
    {
        OptedIn = true;
        OptedOut = false;
        Debug.Log("[Tenjin] Opted in");
    }

    public void OptOut()
    {
        OptedIn = false;
        OptedOut = true;
        Debug.Log("[Tenjin] Opted out");
    }

    public static void ResetState()
    {
        Connections = 0;
        OptedIn = OptedOut = false;
    }
}
