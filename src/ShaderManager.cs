/*
 * Loads two shaders once in Awake and hands them out by enum value, using each ShaderType's
 * integer value as its list index, so enum order must match load order.
 */
using System.Collections.Generic;
using DorvoTo;
using UnityEngine;

public class ShaderManager : MBSingleton<ShaderManager>
{
    public enum ShaderType
    {
        Standard,
        PlayerTransparent
    }
    private List<Shader> _shaderList = new List<Shader>();
    public ShaderManager()
    {
        //脚本常驻
        this.singletonType = SingletonType.GlobalInstance;
    }

    private void Awake()
    {
        _shaderList.Add(Shader.Find("Standard"));
        _shaderList.Add(Shader.Find("Custom/PlayerTransparent"));

    }
    public Shader ChangeShader(ShaderType shaderType)
    {
        // Before Awake fills the list, every request returns null.
        if (_shaderList.Count > (int)shaderType)
        {
            return _shaderList[(int)shaderType];
        }
        return null;
    }
    private void Update()
    {
        
    }
}
