// Stand-in for Unity's UnityEngine.Animator (takes the parameters it is given; nothing is animated).
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public void SetBool(string name, bool value) { }
        public void SetTrigger(string name) { }
    }
}
