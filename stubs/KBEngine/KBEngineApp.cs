// Stand-in for the KBEngine client plugin's KBEngineApp / KBEngineArgs (plain, only what the game calls).
// No networking: it talks to the GameServer stand-in registered at args.ip:args.port in this process.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace KBEngine
{
    public class KBEngineArgs
    {
        public string ip;
        public int port;
    }

    public class KBEngineApp
    {
        public static KBEngineApp app;

        private readonly Dictionary<int, Entity> entities = new Dictionary<int, Entity>();
        internal int entity_id;

        private readonly KBEngineArgs _args;
        // Messages from the server, handled on the plugin's frame (as the network thread's would be).
        private readonly Queue<Action> _inbox = new Queue<Action>();
        internal GameServer.Session session;

        private static readonly Dictionary<string, Type> entityTypes = new Dictionary<string, Type>();
        private static readonly Dictionary<ushort, string> errors = new Dictionary<ushort, string>
        {
            { 4, "wrong account name or password" },
            { 10, "kicked by the server" },
        };

        public KBEngineApp(KBEngineArgs args)
        {
            _args = args;
            app = this;
            var go = new GameObject("KBEngine");
            go.AddComponent<KBEngineUpdater>().owner = this;
            UnityEngine.Object.DontDestroyOnLoad(go);
        }

        public KBEngineArgs getInitArgs()
        {
            return _args;
        }

        /// <summary>
        /// Only codes 4 and 10 have text here, and any other id gives "error " and the number; the
        /// real plugin looks codes up in descriptions sent by the server.
        /// </summary>
        public string serverErr(UInt16 id)
        {
            string text;
            return errors.TryGetValue(id, out text) ? text : "error " + id;
        }

        internal Entity player()
        {
            Entity e;
            return entities.TryGetValue(entity_id, out e) ? e : null;
        }

        public Entity findEntity(int entityID)
        {
            Entity e;
            return entities.TryGetValue(entityID, out e) ? e : null;
        }

        // fireIn("login"): connect to the server at ip:port and log in there.
        internal void login(string username, string password)
        {
            GameServer server = GameServer.Find(_args.ip, _args.port);
            // An ip:port with no registered server fails at once, in the calling frame; the real
            // plugin reports a failed connection later, after its socket attempt.
            if (server == null)
            {
                Event.fireOut("onConnectionState", false);
                return;
            }
            // Sent over the connection: the server answers on a later frame, not within the request's frame.
            post(() => server.Login(this, username, password));
        }

        internal void callServer(Entity entity, string method, object[] args)
        {
            if (session == null || session.closed)
            {
                Debug.LogWarning("KBEngine: not connected, " + entity.className + "." + method + " dropped");
                return;
            }
            // Unlike the real plugin, which sends the call over the network, the server method
            // runs here at once, within the caller's frame, and any exception it throws is logged
            // rather than passed back to the caller.
            try
            {
                session.server.OnCall(session, entity.id, method, args);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        internal void post(Action message)
        {
            _inbox.Enqueue(message);
        }

        internal void update()
        {
            int count = _inbox.Count;
            while (count-- > 0)
            {
                try
                {
                    _inbox.Dequeue()();
                }
                catch (Exception e)
                {
                    Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
                }
            }
            Event.processOutEvents();
        }

        #region client side of the server messages

        internal void onLoggedIn(int playerId, string className, Dictionary<string, object> props)
        {
            entities.Clear();
            entity_id = playerId;
            createEntity(playerId, className, props);
        }

        private Entity createEntity(int id, string className, Dictionary<string, object> props)
        {
            Type type = entityType(className);
            var e = (Entity)Activator.CreateInstance(type);
            e.id = id;
            e.className = className;
            entities[id] = e;
            foreach (var p in props)
            {
                setMember(e, p.Key, p.Value);
            }
            e.__init__();
            return e;
        }

        internal void enterWorld(int id, string className, Dictionary<string, object> props)
        {
            Entity e = findEntity(id);
            if (e == null)
            {
                e = createEntity(id, className, props);
            }
            else
            {
                applyProps(id, props);
            }
            e.inWorld = true;
            Event.fireOut("onEnterWorld", e);
        }

        // New property values without set_ calls (as with the first values).
        internal void applyProps(int id, Dictionary<string, object> props)
        {
            Entity e = findEntity(id);
            if (e != null)
            {
                foreach (var p in props)
                {
                    setMember(e, p.Key, p.Value);
                }
            }
        }

        internal void leaveWorld(int id)
        {
            Entity e = findEntity(id);
            if (e == null)
            {
                return;
            }
            e.inWorld = false;
            Event.fireOut("onLeaveWorld", e);
            if (id != entity_id)
            {
                entities.Remove(id);
            }
        }

        // First placement fires set_position; later moves fire updatePosition / set_direction.
        internal void setPose(int id, Vector3 pos, Vector3 dir, bool first)
        {
            Entity e = findEntity(id);
            if (e == null)
            {
                return;
            }
            bool turned = e.direction != dir;
            e.position = pos;
            e.direction = dir;
            if (first)
            {
                Event.fireOut("set_position", e);
                return;
            }
            Event.fireOut("updatePosition", e);
            if (turned)
            {
                Event.fireOut("set_direction", e);
            }
        }

        internal void setProperty(int id, string name, object value)
        {
            Entity e = findEntity(id);
            if (e == null)
            {
                return;
            }
            if (name == "position" || name == "direction")
            {
                setPose(id, name == "position" ? (Vector3)value : e.position, name == "direction" ? (Vector3)value : e.direction, false);
                return;
            }
            setMember(e, name, value);
            MethodInfo m = e.GetType().GetMethod("set_" + name, Type.EmptyTypes);
            if (m != null)
            {
                m.Invoke(e, null);
            }
        }

        internal void callMethod(int id, string name, object[] args)
        {
            Entity e = findEntity(id);
            if (e == null)
            {
                Debug.LogWarning("KBEngine: entity " + id + " unknown, " + name + " dropped");
                return;
            }
            MethodInfo m = e.GetType().GetMethods().FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length);
            if (m == null)
            {
                Debug.LogError("KBEngine: " + e.className + " has no method " + name);
                return;
            }
            m.Invoke(e, args);
        }

        #endregion

        internal static Type MemberType(Type type, string name)
        {
            FieldInfo f = type.GetField(name);
            if (f != null)
            {
                return f.FieldType;
            }
            PropertyInfo p = type.GetProperty(name);
            return p != null && p.CanWrite ? p.PropertyType : null;
        }

        private static void setMember(Entity e, string name, object value)
        {
            Type type = MemberType(e.GetType(), name);
            if (type == null)
            {
                Debug.LogWarning("KBEngine: " + e.className + " has no property " + name);
                return;
            }
            if (value != null && !type.IsInstanceOfType(value))
            {
                value = System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
            }
            FieldInfo f = e.GetType().GetField(name);
            if (f != null)
            {
                f.SetValue(e, value);
            }
            else
            {
                e.GetType().GetProperty(name).SetValue(e, value);
            }
        }

        // An entity class is a loaded type named as className deriving Entity (e.g. the game's Avatar).
        private static Type entityType(string className)
        {
            Type t;
            if (!entityTypes.TryGetValue(className, out t))
            {
                t = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a =>
                {
                    try { return a.GetTypes(); } catch (ReflectionTypeLoadException ex) { return ex.Types.Where(x => x != null).ToArray(); }
                }).FirstOrDefault(x => x.Name == className && typeof(Entity).IsAssignableFrom(x) && !x.IsAbstract) ?? typeof(Entity);
                entityTypes[className] = t;
            }
            return t;
        }
    }

    // The plugin's hidden updater: hands out server messages and out-events each frame, and runs the
    // in-process servers on unscaled time (the server is not paused by the client's timeScale).
    internal class KBEngineUpdater : MonoBehaviour
    {
        internal KBEngineApp owner;

        void Update()
        {
            if (owner != KBEngineApp.app)
            {
                return;
            }
            GameServer.TickAll(Time.unscaledDeltaTime);
            owner.update();
        }
    }
}
