// Plain stand-in for the engine's rendering and audio: they hold the state that the scripts set
// and read; nothing is drawn or played.
using System.Linq;

namespace UnityEngine
{
    public class Shader : Object { }

    public class Material : Object
    {
        public Color color = new Color(1, 1, 1);
        public Shader shader = new Shader();

        public Material(string name) { this.name = name; }

        // "_Color" is the only colour property the scripts use: it is the main colour.
        public void SetColor(string propertyName, Color value) { color = value; }
        public Color GetColor(string propertyName) { return color; }
    }

    public class Renderer : Behaviour
    {
        public Material material;
    }

    public class MeshRenderer : Renderer { }

    public class TextMesh : Component
    {
        public string text;
    }

    public class Camera : Behaviour
    {
        /// <summary>The enabled camera of an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get { return GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); }
        }

        /// <summary>A ray along +z through the screen point, taken as x and y in the world.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(new Vector3(position.x, position.y, transform.position.z), Vector3.forward);
        }
    }

    public class AudioListener : Behaviour { }

    public class AudioSource : Behaviour
    {
        public float pitch = 1;
        public float volume = 1;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
}
