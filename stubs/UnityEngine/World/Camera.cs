// Stand-in for Unity's UnityEngine.Camera (plain perspective / orthographic projection from the camera
// transform onto a 1334x750 screen; nothing is rendered).
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        const float Width = 1334, Height = 750;

        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;

        // The first active, enabled camera tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (Camera cam in FindObjectsOfType<Camera>())
                {
                    if (cam.isActiveAndEnabled && cam.gameObject.tag == "MainCamera")
                    {
                        return cam;
                    }
                }
                return null;
            }
        }

        // Half the view's height and width at distance z along the camera's forward axis.
        void HalfSize(float z, out float halfW, out float halfH)
        {
            halfH = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * Math.PI / 360.0) * z;
            halfW = halfH * Width / Height;
        }

        // Screen pixels (origin bottom left) and z = distance in front of the camera.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfW, halfH;
            HalfSize(p.z, out halfW, out halfH);
            return new Vector3(Width * 0.5f * (1f + p.x / halfW), Height * 0.5f * (1f + p.y / halfH), p.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float halfW, halfH;
            HalfSize(position.z, out halfW, out halfH);
            Vector3 p = new Vector3((position.x / (Width * 0.5f) - 1f) * halfW, (position.y / (Height * 0.5f) - 1f) * halfH, position.z);
            return transform.rotation * p + transform.position;
        }
    }
}
