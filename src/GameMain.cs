using DorvoTo;
using KBEngine;
using UnityEngine;

/// <summary>
/// The start class, put on the first scene's object: loads the tables, sets up the server
/// connection and the SDK, then opens the login scene.
/// </summary>
public class GameMain : MonoBehaviour
{
    public string ServerIp = "127.0.0.1";
    public int ServerPort = 20013;

    void Start()
    {
        GameDBConfig.Instance.LoadAll();
        building_property_db_cs.Instance.Load();

        new KBEngineApp(new KBEngineArgs { ip = ServerIp, port = ServerPort });
        MBSingleton<KBEManager>.Instance.Init();

        // Kept, so the scene change does not take InitMagicSDK away before its Start.
        DontDestroyOnLoad(gameObject);
        gameObject.AddComponent<InitMagicSDK>();
        MBSingleton<HQSceneManager>.Instance.ChangeScene<LoginScene>();
    }
}
