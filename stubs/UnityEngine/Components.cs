// Stand-in for the Unity engine, which these machines lack: the values and components the game
// reads and sets. Nothing is drawn or heard; each keeps its state for the host to print.
using System;
using System.Collections.Generic;

namespace UnityEngine {

    public struct Vector2 {
        public float x, y;

        public Vector2(float x, float y) {
            this.x = x;
            this.y = y;
        }

        public static implicit operator Vector3(Vector2 v) {
            return new Vector3(v.x, v.y, 0);
        }
    }

    public struct Vector3 {
        public float x, y, z;

        public Vector3(float x, float y, float z) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public Vector3 normalized {
            get {
                // A zero vector gives NaN here; Unity returns zero when the length is too small.
                float length = (float)Math.Sqrt(x * x + y * y + z * z);
                return new Vector3(x / length, y / length, z / length);
            }
        }

        public static Vector3 operator -(Vector3 a, Vector3 b) {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }
    }

    public struct Color {
        public float r, g, b, a;

        public Color(float r, float g, float b) {
            this.r = r;
            this.g = g;
            this.b = b;
            a = 1;
        }

        public static Color red { get { return new Color(1, 0, 0); } }
        public static Color green { get { return new Color(0, 1, 0); } }
        public static Color blue { get { return new Color(0, 0, 1); } }
        public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f); } }
        public static Color white { get { return new Color(1, 1, 1); } }

        public override string ToString() {
            // Prints plain float text such as RGBA(1, 0, 0, 1), unlike Unity's three-decimal
            // format.
            return "RGBA(" + r + ", " + g + ", " + b + ", " + a + ")";
        }
    }

    public class Material {
        public Color color = Color.white;
    }

    public class Renderer : Component {
        public Material material = new Material();
    }

    public class Canvas : Component {
    }

    public class AudioSource : Component {
        /// <summary>
        /// True until Stop, unlike Unity, where it turns false when a clip ends.
        /// </summary>
        public bool isPlaying;

        public void Play() {
            isPlaying = true;
        }

        public void Stop() {
            isPlaying = false;
        }
    }

    /// <summary>No controller asset: int parameters are kept, and Play sets the state by name.</summary>
    public class Animator : Component {
        public string state = "";
        public readonly Dictionary<string, int> parameters = new Dictionary<string, int>();

        public void SetInteger(string name, int value) {
            parameters[name] = value;
        }

        public int GetInteger(string name) {
            int value;
            return parameters.TryGetValue(name, out value) ? value : 0;
        }

        public void Play(string stateName) {
            state = stateName;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) {
            return new AnimatorStateInfo(state);
        }
    }

    public struct AnimatorStateInfo {
        readonly string state;

        public AnimatorStateInfo(string state) {
            this.state = state;
        }

        /// <summary>
        /// Only the bare state name matches; Unity also accepts the layer-qualified path.
        /// </summary>
        public bool IsName(string name) {
            return name == state;
        }
    }
}

namespace UnityEngine.UI {

    public class Text : Component {
        public string text = "";
    }

    public class Image : Component {
        public Color color = Color.white;
    }
}
