/*
 * Groups a player's scene transform, model id, position and data.
 */
using UnityEngine;

public class PlayerModelInfo
{
    public Transform SelfTransform;
    public int ModelId;
    public Vector3 Position;
    public PlayerData PlayerData;
}
