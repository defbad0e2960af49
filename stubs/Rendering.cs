// Stand-in for Unity's rendering and animation components: they keep the state scripts set (sprites,
// colours, enabled flags, line points, texture offsets, animator parameters, the state last played)
// and draw or animate nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Canvas : Behaviour { }

    public sealed class CanvasGroup : Component
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public sealed class Animator : Behaviour
    {
        [NonSerialized] readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        /// <summary>The state last played.</summary>
        [NonSerialized] public string currentState;

        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
        public void Play(string stateName) => currentState = stateName;
    }

    public sealed class Animation : Behaviour
    {
        [NonSerialized] public string lastPlayed;
        [NonSerialized] bool playing;

        public bool isPlaying => playing;

        public bool Play() => Play("default");

        /// <summary>
        /// Any name is accepted and gives true, and isPlaying then stays true; Unity gives false
        /// when no clip has that name and clears isPlaying when the clip ends.
        /// </summary>
        public bool Play(string name)
        {
            lastPlayed = name;
            playing = true;
            return true;
        }
    }

    public sealed class AnimationEvent
    {
        public Object objectReferenceParameter { get; set; }
    }

    public class Texture2D : Object { }

    public sealed class Sprite : Object { }

    public sealed class Material : Object
    {
        [NonSerialized] readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        public Material() { }

        public Material(Material source)
        {
            name = source.name;
            foreach (var pair in source.offsets) offsets[pair.Key] = pair.Value;
        }

        public void SetTextureOffset(string name, Vector2 value) => offsets[name] = value;
        public Vector2 GetTextureOffset(string name) => offsets.TryGetValue(name, out var v) ? v : Vector2.zero;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial = new Material();
        public string sortingLayerName = "Default";
        /// <summary>
        /// After this copy is made, sharedMaterial here still returns the original; in Unity the
        /// copy becomes the renderer's shared material too.
        /// </summary>
        Material instance;

        /// <summary>A copy of the shared material for this renderer alone, made on first use.</summary>
        public Material material => instance ??= new Material(sharedMaterial);
    }

    public sealed class MeshRenderer : Renderer { }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public sealed class LineRenderer : Renderer
    {
        public Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];
    }
}
