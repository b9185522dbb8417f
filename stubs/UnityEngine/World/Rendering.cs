// Stand-in for Unity's UnityEngine.Renderer / MeshRenderer / Material / Shader / Sprite (plain state, nothing is drawn).
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material _material;

        // As in Unity, the first read gives this renderer its own material.
        public Material material
        {
            get { return _material ?? (_material = new Material(Shader.Find("Standard"))); }
        }
    }

    public class MeshRenderer : Renderer { }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;

        public Material(Shader shader) { this.shader = shader; }
    }

    public class Shader : Object
    {
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Sprite : Object { }
}
