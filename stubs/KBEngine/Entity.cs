// Stand-in for the KBEngine client plugin's KBEngine.Entity (plain, only what the game calls).
using UnityEngine;

namespace KBEngine
{
    public class Entity
    {
        public int id;
        public string className;
        public Vector3 position;
        public Vector3 direction;
        public bool isRobot;
        public bool isAlive = true;
        public int modelId;
        internal bool inWorld;

        // Called after creation, once the first property values are set.
        public virtual void __init__()
        {
        }

        public bool isPlayer()
        {
            return KBEngineApp.app.player() == this;
        }

        public void baseCall(string methodname, params object[] arguments)
        {
            KBEngineApp.app.callServer(this, methodname, arguments);
        }

        public void cellCall(string methodname, params object[] arguments)
        {
            KBEngineApp.app.callServer(this, methodname, arguments);
        }
    }
}
