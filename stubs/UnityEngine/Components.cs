// Plain stand-in of Unity's built-in components (Transform, Camera, SpriteRenderer, CircleCollider2D,
// AudioSource) and assets (Sprite, Material, AudioClip), as data only: nothing is drawn or played.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space
    {
        World,
        Self
    }

    /// <summary>
    /// Positions are world positions: moving a parent does not move its children.
    /// </summary>
    public class Transform : Component
    {
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        [NonSerialized] private Transform _parent;

        public Vector3 position { get; set; }
        /// <summary>
        /// In this stub localPosition reads and writes position itself. In Unity it is measured
        /// from the parent.
        /// </summary>
        public Vector3 localPosition { get => position; set => position = value; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 eulerAngles { get; set; }
        public Transform parent => _parent;

        public void SetParent(Transform parent)
        {
            _parent?.children.Remove(this);
            _parent = parent;
            _parent?.children.Add(this);
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Transform Find(string name)
        {
            // Only direct children are searched, by exact name. Unity's Transform.Find also
            // follows a slash-separated path down through grandchildren, which gives null here.
            return children.Find(child => child.gameObject.name == name);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            eulerAngles += new Vector3(xAngle, yAngle, zAngle);
        }

        /// <summary>
        /// The Space argument is ignored and the angles are added to eulerAngles as in the overload
        /// above. Unity turns the object about its own axes for Space.Self.
        /// </summary>
        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo)
        {
            Rotate(xAngle, yAngle, zAngle);
        }

        /// <summary>The game moves balls in world space only.</summary>
        public void Translate(Vector3 translation, Space relativeTo)
        {
            position += translation;
        }
    }

    /// <summary>
    /// Orthographic, on a Screen.width by Screen.height screen.
    /// </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public Color backgroundColor = Color.white;

        public static Camera main
        {
            get
            {
                GameObject tagged = GameObject.FindWithTag("MainCamera");
                return tagged == null ? null : tagged.GetComponent<Camera>();
            }
        }

        private float UnitsPerPixel => 2f * orthographicSize / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 camera = transform.position;
            return new Vector3(camera.x + (position.x - Screen.width / 2f) * UnitsPerPixel,
                camera.y + (position.y - Screen.height / 2f) * UnitsPerPixel, camera.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 camera = transform.position;
            return new Vector3((position.x - camera.x) / UnitsPerPixel + Screen.width / 2f,
                (position.y - camera.y) / UnitsPerPixel + Screen.height / 2f, position.z - camera.z);
        }
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    /// <summary>Nothing is drawn, so a shader value is not kept.</summary>
    public class Material : Object
    {
        public void SetFloat(string name, float value)
        {
        }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class SpriteRenderer : Renderer
    {
        [NonSerialized] private Material _material;

        public Color color { get; set; } = Color.white;
        public Sprite sprite { get; set; }

        /// <summary>Each renderer's own material, made on first use.</summary>
        public Material material => _material ??= new Material();
    }

    public class Collider2D : Behaviour
    {
    }

    /// <summary>Its radius is 0.5 times the object's x scale.</summary>
    public class CircleCollider2D : Collider2D
    {
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public Transform transform => collider == null ? null : collider.transform;
    }

    public static class Physics2D
    {
        /// <summary>
        /// With a zero direction, a point test: the nearest (lowest z) live circle collider holding
        /// the point.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            var hit = new RaycastHit2D { point = origin };
            foreach (CircleCollider2D collider in Object.FindObjectsOfType<CircleCollider2D>())
            {
                Transform transform = collider.transform;
                float radius = 0.5f * transform.localScale.x;
                if (collider.enabled && ((Vector2)transform.position - origin).sqrMagnitude <= radius * radius
                    && (hit.collider == null || transform.position.z < hit.transform.position.z))
                {
                    hit.collider = collider;
                }
            }
            return hit;
        }
    }

    /// <summary>Plays nothing: each play writes a line (clip name and pitch) to Engine.Sounds.</summary>
    public class AudioSource : Behaviour
    {
        [NonSerialized] private bool _paused;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            _paused = false;
            Write(clip);
        }

        public void Stop()
        {
            isPlaying = false;
            _paused = false;
        }

        public void Pause()
        {
            _paused = isPlaying;
            isPlaying = false;
        }

        public void UnPause()
        {
            isPlaying = isPlaying || _paused;
            _paused = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
            Write(clip);
        }

        private void Write(AudioClip played)
        {
            Engine.Sounds.Add((played == null ? "(no clip)" : played.name) + " pitch " + pitch.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));
        }
    }
}
