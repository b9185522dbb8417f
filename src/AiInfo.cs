/*
 * Holds one entity's id, planar X/Z position and Y rotation as plain fields.
 */
using UnityEngine;

public class AiInfo
{
    public int entityId;
    public float posX;
    public float posZ;

    public float rotY;
    public AiInfo(int entityId,float posx,float posz,float roty)
    {
        this.entityId = entityId;
        posX = posx;
        posZ = posz;
        rotY = roty;
    }
}
