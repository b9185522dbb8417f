// Stand-in for Unity's UnityEngine.Animator (keeps the parameters it is given; nothing is animated).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> _params = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) { _params[name] = value; }
        public bool GetBool(string name) { bool v; return _params.TryGetValue(name, out v) && v; }
        public void SetTrigger(string name) { _params[name] = true; }
    }
}
