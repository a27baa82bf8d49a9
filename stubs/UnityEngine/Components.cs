// Stand-in for the Unity engine's built-in components (UnityEngine): renderers, animation,
// particles, sound and the camera. What a device or renderer would show is a console line or nothing.
using System;

namespace UnityEngine
{
    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
    }

    public class TrailRenderer : Behaviour
    {
    }

    public class Animation : Behaviour
    {
    }

    public class ParticleSystem : Component
    {
        public void Play()
        {
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        public void Play() => Console.WriteLine("Sound: " + clip?.name);
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main => PlayerLoop.objects.Find(o => o.tag == "MainCamera" && o.activeInHierarchy)?.GetComponent<Camera>();
    }
}
