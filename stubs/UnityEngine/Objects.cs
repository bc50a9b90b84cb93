// A stand-in for the Unity engine, not Unity: game objects, their components and the messages sent to them.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        /// <summary>As in Unity, a destroyed object equals null.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;

        public override int GetHashCode() => base.GetHashCode();

        /// <summary>Clones a GameObject with its children and its components' fields into the scene, and runs Awake on the clone.</summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var clone = ((GameObject)original).Clone(null);
            clone.name = original.name + "(Clone)";
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            foreach (var script in clone.GetComponentsInChildren<MonoBehaviour>().ToList())
                SceneManager.Call(script, "Awake");
            return clone;
        }

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj) => SceneManager.doomed.Add(obj);

        public static T[] FindObjectsOfType<T>() where T : Object => SceneManager.Live().SelectMany(g => g.components.OfType<T>()).ToArray();

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf = true;
        public Transform transform;
        internal List<Component> components = new List<Component>();

        /// <summary>A new object in the active scene; a prefab (inScene false) stays out of it.</summary>
        public GameObject(string name, bool inScene = true)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            if (inScene) SceneManager.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => activeSelf = value;

        /// <summary>Adds a component and runs its Awake, as Unity does.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            SceneManager.Call(component, "Awake");
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        internal IEnumerable<T> GetComponentsInChildren<T>() =>
            components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>()));

        /// <summary>
        /// Only a whole-name match on a live object works here; Unity's GameObject.Find also takes
        /// a path with slashes, which this stub treats as a plain name.
        /// </summary>
        public static GameObject Find(string name) => SceneManager.Live().FirstOrDefault(g => g.name == name);

        public static GameObject[] FindGameObjectsWithTag(string tag) => SceneManager.Live().Where(g => g.tag == tag).ToArray();

        /// <summary>Calls the method on every script of this object, private ones too.</summary>
        public void SendMessage(string methodName, object value)
        {
            // A component without the method is skipped silently, unlike Unity, whose default
            // options log an error when no script receives the message; this stub also tries
            // components that are not scripts.
            foreach (var component in components.ToList())
                SceneManager.Call(component, methodName, value);
        }

        internal GameObject Clone(Transform parent)
        {
            var clone = new GameObject(name) { tag = tag, layer = layer, activeSelf = activeSelf };
            clone.components = components.Select(c => c.CopyTo(clone)).ToList();
            clone.transform = clone.GetComponent<Transform>();
            clone.transform.children = new List<Transform>();
            clone.transform.parent = parent;
            foreach (var child in transform.children)
                child.gameObject.Clone(clone.transform);
            return clone;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();

        internal Component CopyTo(GameObject owner)
        {
            var copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion rotation = Quaternion.identity;
        internal List<Transform> children = new List<Transform>();
        private Transform _parent;

        public Transform parent
        {
            get { return _parent; }
            set
            {
                // Only the child lists change and localPosition is kept, so the world position
                // moves with the new parent; assigning parent in Unity keeps the world position
                // instead.
                if (_parent != null) _parent.children.Remove(this);
                _parent = value;
                if (value != null) value.children.Add(this);
            }
        }

        public Vector3 position
        {
            // Only the parent's position is added, with no parent rotation or scale, unlike Unity.
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public Vector3 forward => rotation * Vector3.forward;

        public Transform Find(string name) => children.FirstOrDefault(c => c.gameObject.name == name);

        public Transform GetChild(int index) => children[index];
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float maxAngularVelocity = 7f;
        public float sleepThreshold = 0.005f;

        /// <summary>No physics runs here: a force changes the velocity at once (mass 1).</summary>
        public void AddForce(Vector3 force) => velocity = velocity + force;

        public void AddTorque(Vector3 torque) => angularVelocity = angularVelocity + torque;

        /// <summary>
        /// Does nothing: no body sleeps in this stub, where Unity would wake a sleeping rigidbody.
        /// </summary>
        public void WakeUp() { }
    }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class Collision
    {
        public Collider collider;
    }

    public struct JointSpring
    {
        public float targetPosition;
    }

    public class HingeJoint : Component
    {
        public JointSpring spring;
    }

    public class AudioClip : Object
    {
        public float length;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    /// <summary>No sound device: a clip "plays" for its length.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        private float playingUntil = -1f;

        public bool isPlaying => Time.time < playingUntil;

        public void Play() => playingUntil = clip == null ? -1f : Time.time + clip.length;
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public class Texture : Object { }

    public class Material : Object
    {
        public Texture mainTexture;
        private Dictionary<string, object> properties = new Dictionary<string, object>();

        public Material() { }

        public Material(Material source)
        {
            mainTexture = source.mainTexture;
            properties = new Dictionary<string, object>(source.properties);
        }

        public void SetTexture(string name, Texture value) => properties[name] = value;

        public void SetColor(string name, Color value) => properties[name] = value;

        public Color GetColor(string name) => properties.TryGetValue(name, out var value) ? (Color)value : default;
    }

    /// <summary>No renderer: it only holds the material.</summary>
    public class MeshRenderer : Component
    {
        /// <summary>
        /// A plain field: Unity's renderer.material hands out an instanced copy of the shared
        /// material on first access, while here every reader gets the same object, or null if
        /// nothing set it.
        /// </summary>
        public Material material;
    }

    public class Camera : Behaviour
    {
        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault();

        /// <summary>The screen point is taken as table point (x, z): the ray goes straight down from the camera's height.</summary>
        public Ray ScreenPointToRay(Vector3 point) => new Ray(new Vector3(point.x, transform.position.y, point.y), new Vector3(0, -1, 0));
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
    }

    public static class Physics
    {
        /// <summary>The only thing to hit is the table, the plane y = 0 on layer 0.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            float distance = ray.direction.y < 0 ? ray.origin.y / -ray.direction.y : -1f;
            hitInfo = new RaycastHit { point = ray.origin + ray.direction * distance };
            return distance >= 0 && distance <= maxDistance && (layerMask & 1) != 0;
        }
    }
}
