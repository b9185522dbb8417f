namespace DorvoTo
{
    /// <summary>
    /// How MBSingleton keeps its instance across scene loads.
    /// </summary>
    public enum SingletonType
    {
        GlobalInstance,
        GlobalInstanceDataSpecify,
        PerSceneInstance
    }

    public enum StringValueType
    {
        None
    }

    /// <summary>
    /// How UGUIDialogManager loads a view. Views always come from Resources synchronously here;
    /// NotDestory keeps a dialog when the scene changes.
    /// </summary>
    [System.Flags]
    public enum LoadOptions
    {
        AssetBundle = 1,
        ABLoadSync = 2,
        CacheMemory = 4,
        BelongToScene = 8,
        NotDestory = 16
    }

    public enum EnumSceneType
    {
        LOGIN,
        MAIN,
        BATTLE,
        TUTORIAL,
        TEST_BATTLE_SCENE
    }
}
