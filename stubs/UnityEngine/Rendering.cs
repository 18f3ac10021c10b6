// Stand-in for UnityEngine's scene components (renderers, particles, animation, camera, light, audio, canvas, physics): state holders, nothing drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
    public enum IndexFormat { UInt16, UInt32 }
    public enum BlendMode { Zero, One, DstColor, SrcColor, OneMinusDstColor, SrcAlpha, OneMinusSrcColor, DstAlpha, OneMinusDstAlpha, SrcAlphaSaturate, OneMinusSrcAlpha }
    public enum CompareFunction { Disabled, Never, Less, Equal, LessEqual, Greater, NotEqual, GreaterEqual, Always }
    public class SortingGroup : Behaviour { public int sortingOrder { get; set; } public string sortingLayerName { get; set; } = "Default"; }
}

namespace UnityEngine
{
    public class Renderer : Component
    {
        internal Material[] m_Materials = { new Material((Shader)null) { name = "Default-Material" } };
        bool m_Instanced;
        public bool enabled { get; set; } = true;
        /// <summary>
        /// Unity sets isVisible only when some camera actually renders the object. Here it is true
        /// whenever the renderer is enabled and its object is active, since nothing is culled or
        /// drawn.
        /// </summary>
        public bool isVisible => enabled && gameObject.activeInHierarchy;
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;
        public bool receiveShadows { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        public uint renderingLayerMask { get; set; } = 1;
        /// <summary>
        /// Unity gives the world box around the drawn mesh. Here the box is centred on the
        /// transform's position with its lossy scale as size; a unit-scale object gets a 1x1x1 box
        /// whatever its mesh.
        /// </summary>
        public virtual Bounds bounds => new Bounds(transform.position, transform.lossyScale);
        public Bounds localBounds { get; set; }
        public Material sharedMaterial { get => m_Materials.Length > 0 ? m_Materials[0] : null; set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; } }
        public Material[] sharedMaterials { get => (Material[])m_Materials.Clone(); set => m_Materials = (Material[])value.Clone(); }
        // As in Unity, reading material(s) gives this renderer its own copies.
        public Material material { get { Instance(); return sharedMaterial; } set { sharedMaterial = value; m_Instanced = true; } }
        public Material[] materials { get { Instance(); return sharedMaterials; } set { sharedMaterials = value; m_Instanced = true; } }
        void Instance()
        {
            if (m_Instanced) return;
            m_Instanced = true;
            for (int i = 0; i < m_Materials.Length; i++)
                if (m_Materials[i] != null) m_Materials[i] = new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)" };
        }
        MaterialPropertyBlock m_Block;
        public void SetPropertyBlock(MaterialPropertyBlock block) { m_Block = new MaterialPropertyBlock(); if (block != null) m_Block.m_Values = new Dictionary<string, object>(block.m_Values); }
        /// <summary>
        /// The material index is ignored: a single block is kept for the whole renderer, so a block
        /// set for one material replaces the blocks of all the others. Unity keeps one block per
        /// material index.
        /// </summary>
        public void SetPropertyBlock(MaterialPropertyBlock block, int materialIndex) => SetPropertyBlock(block);
        public void GetPropertyBlock(MaterialPropertyBlock dest) { dest.m_Values = m_Block != null ? new Dictionary<string, object>(m_Block.m_Values) : new Dictionary<string, object>(); }
        public void GetPropertyBlock(MaterialPropertyBlock dest, int materialIndex) => GetPropertyBlock(dest);
        public bool HasPropertyBlock() => m_Block != null && !m_Block.isEmpty;
        public void GetSharedMaterials(List<Material> m) { m.Clear(); m.AddRange(m_Materials); }
        public void GetMaterials(List<Material> m) { m.Clear(); m.AddRange(materials); }
    }
    public class MeshRenderer : Renderer { public Mesh additionalVertexStreams { get; set; } }
    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];
        public Transform rootBone { get; set; }
        public bool updateWhenOffscreen { get; set; }
        /// <summary>
        /// Unity bakes the current skinned pose. Here the shared mesh's vertices and triangles are
        /// copied unposed, and nothing is written when there is no shared mesh.
        /// </summary>
        public void BakeMesh(Mesh mesh) { if (sharedMesh != null) { mesh.vertices = sharedMesh.vertices; mesh.triangles = sharedMesh.triangles; } }
    }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        public Vector2 size { get; set; } = Vector2.one;
    }
    public class LineRenderer : Renderer
    {
        Vector3[] m_Positions = new Vector3[0];
        public int positionCount { get => m_Positions.Length; set => Array.Resize(ref m_Positions, value); }
        public bool useWorldSpace { get; set; } = true;
        public bool loop { get; set; }
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public float widthMultiplier { get; set; } = 1f;
        public AnimationCurve widthCurve { get; set; } = new AnimationCurve();
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public Gradient colorGradient { get; set; } = new Gradient();
        public int numCornerVertices { get; set; }
        public int numCapVertices { get; set; }
        public void SetPosition(int index, Vector3 p) => m_Positions[index] = p;
        public Vector3 GetPosition(int index) => m_Positions[index];
        public void SetPositions(Vector3[] p) { for (int i = 0; i < p.Length && i < m_Positions.Length; i++) m_Positions[i] = p[i]; }
        public int GetPositions(Vector3[] p) { int n = Math.Min(p.Length, m_Positions.Length); Array.Copy(m_Positions, p, n); return n; }
    }
    public class TrailRenderer : Renderer { public float time { get; set; } = 5f; public bool emitting { get; set; } = true; public void Clear() { } }
    public class MeshFilter : Component
    {
        Mesh m_Mesh;
        public Mesh sharedMesh { get => m_Mesh; set => m_Mesh = value; }
        /// <summary>
        /// Unity's mesh getter gives this filter its own copy of the shared mesh on first read.
        /// Here the shared mesh itself is returned, and a new empty mesh is made only when none is
        /// set.
        /// </summary>
        public Mesh mesh { get => m_Mesh ??= new Mesh { name = name }; set => m_Mesh = value; }
    }

    public struct LayerMask
    {
        int m_Mask;
        public int value { get => m_Mask; set => m_Mask = value; }
        public static implicit operator int(LayerMask m) => m.m_Mask;
        public static implicit operator LayerMask(int i) => new LayerMask { m_Mask = i };
        /// <summary>
        /// Only the built-in layers 0 to 5 are known. A layer named in project settings gives ""
        /// from LayerToName and -1 from NameToLayer, and GetMask leaves it out of the mask.
        /// </summary>
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        public static string LayerToName(int layer) => layer >= 0 && layer < names.Length ? names[layer] : "";
        public static int NameToLayer(string name) => Array.IndexOf(names, name);
        public static int GetMask(params string[] layerNames) { int m = 0; foreach (var n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; } return m; }
    }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }
    public enum ParticleSystemCurveMode { Constant, Curve, TwoCurves, TwoConstants }
    public enum ParticleSystemGradientMode { Color, Gradient, TwoColors, TwoGradients, RandomColor }
    public enum ParticleSystemShapeType { Sphere = 0, Hemisphere = 2, Cone = 4, Box = 5, Mesh = 6, Circle = 10, Edge = 12, MeshRenderer = 13, SkinnedMeshRenderer = 14 }
    public enum ParticleSystemSimulationSpace { Local, World, Custom }
    public enum ParticleSystemScalingMode { Hierarchy, Local, Shape }

    public partial class ParticleSystem : Component
    {
        [Serializable]
        public struct MinMaxCurve
        {
            public ParticleSystemCurveMode mode { get; set; }
            public float constant { get => constantMax; set { constantMin = constantMax = value; } }
            public float constantMin { get; set; }
            public float constantMax { get; set; }
            public float curveMultiplier { get; set; }
            public AnimationCurve curve { get; set; }
            public MinMaxCurve(float c) : this() { constant = c; }
            public MinMaxCurve(float min, float max) : this() { mode = ParticleSystemCurveMode.TwoConstants; constantMin = min; constantMax = max; }
            public float Evaluate(float time) => mode == ParticleSystemCurveMode.Curve && curve != null ? curve.Evaluate(time) * curveMultiplier : constantMax;
            /// <summary>
            /// Mode and time are ignored here: the two constants are always blended, even in curve
            /// modes. Unity evaluates the curves in those modes.
            /// </summary>
            public float Evaluate(float time, float lerp) => Mathf.Lerp(constantMin, constantMax, lerp);
            public static implicit operator MinMaxCurve(float c) => new MinMaxCurve(c);
        }
        [Serializable]
        public struct MinMaxGradient
        {
            public ParticleSystemGradientMode mode { get; set; }
            public Color color { get => colorMax; set { colorMin = colorMax = value; } }
            public Color colorMin { get; set; }
            public Color colorMax { get; set; }
            public Gradient gradient { get; set; }
            public MinMaxGradient(Color c) : this() { color = c; }
            public MinMaxGradient(Color min, Color max) : this() { mode = ParticleSystemGradientMode.TwoColors; colorMin = min; colorMax = max; }
            public MinMaxGradient(Gradient g) : this() { mode = ParticleSystemGradientMode.Gradient; gradient = g; colorMin = colorMax = g.Evaluate(0); }
            /// <summary>
            /// For two colours, Unity's one-argument Evaluate returns colorMax. Here the colours
            /// are blended by t.
            /// </summary>
            public Color Evaluate(float t) => gradient != null && mode == ParticleSystemGradientMode.Gradient ? gradient.Evaluate(t) : Color.Lerp(colorMin, colorMax, t);
            public static implicit operator MinMaxGradient(Color c) => new MinMaxGradient(c);
            public static implicit operator MinMaxGradient(Gradient g) => new MinMaxGradient(g);
        }
        [Serializable]
        public struct Burst { public float time { get; set; } public MinMaxCurve count { get; set; } public Burst(float t, short c) : this() { time = t; count = c; } public Burst(float t, float c) : this() { time = t; count = c; } }

        [Serializable]
        internal sealed class Data
        {
            public float duration = 5f, simulationSpeed = 1f, gravityModifierMultiplier, startDelayMultiplier = 1f;
            public bool loop = true, playOnAwake = true, emissionEnabled = true, shapeEnabled = true;
            public MinMaxCurve startLifetime = 5f, startSpeed = 5f, startSize = 1f, startRotation = 0f, startDelay = 0f, gravityModifier = 0f, rateOverTime = 10f, rateOverDistance = 0f;
            public MinMaxGradient startColor = Color.white;
            public int maxParticles = 1000;
            public ParticleSystemSimulationSpace simulationSpace;
            public ParticleSystemScalingMode scalingMode;
            public ParticleSystemShapeType shapeType = ParticleSystemShapeType.Cone;
            public float radius = 1f, angle = 25f, arc = 360f;
            public Vector3 shapeScale = Vector3.one, shapePosition, shapeRotation;
            public MeshRenderer meshRenderer; public SkinnedMeshRenderer skinnedMeshRenderer; public Mesh mesh;
            public Burst[] bursts = new Burst[0];
        }
        internal Data m_Data = new Data();
        bool m_Playing, m_Paused, m_Emitting;
        float m_Time, m_RunFrom;
        // Playing time runs with scaled time at the system's simulation speed.
        float Elapsed => m_Time + (m_Playing && !m_Paused ? (Time.time - m_RunFrom) * m_Data.simulationSpeed : 0f);
        // A system that doesn't loop has run out once its duration and its particles' lifetime have passed.
        bool Running => m_Playing && (m_Data.loop || Elapsed < m_Data.duration + m_Data.startLifetime.constantMax);
        public bool isPlaying => Running && !m_Paused;
        public bool isPaused => m_Paused;
        public bool isStopped => !Running && !m_Paused;
        public bool isEmitting => m_Emitting;
        public float time { get => Elapsed; set { m_Time = value; m_RunFrom = Time.time; } }
        /// <summary>
        /// Always 0: no particles exist, and Emit and Clear below do nothing.
        /// </summary>
        public int particleCount => 0;
        public bool useAutoRandomSeed { get; set; } = true;
        public uint randomSeed { get; set; }

        ParticleSystem[] Tree(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        public void Play() => Play(true);
        public void Play(bool withChildren) { foreach (var p in Tree(withChildren)) { p.m_Time = p.isStopped ? 0f : p.Elapsed; p.m_RunFrom = Time.time; p.m_Playing = true; p.m_Paused = false; p.m_Emitting = true; } }
        public void Pause(bool withChildren = true) { foreach (var p in Tree(withChildren)) if (p.m_Playing) { p.m_Time = p.Elapsed; p.m_Paused = true; } }
        public void Stop() => Stop(true, ParticleSystemStopBehavior.StopEmitting);
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            foreach (var p in Tree(withChildren)) { p.m_Playing = false; p.m_Paused = false; p.m_Emitting = false; if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) p.m_Time = 0f; }
        }
        public void Clear(bool withChildren = true) { }
        public void Emit(int count) { }
        // No particle is simulated: a system is alive while it runs (a looping one until stopped).
        public bool IsAlive(bool withChildren = true)
        {
            foreach (var p in Tree(withChildren)) if (p.Running) return true;
            return false;
        }
        public void Simulate(float t, bool withChildren = true, bool restart = true, bool fixedTimeStep = true)
        {
            foreach (var p in Tree(withChildren)) { p.m_Time = restart ? t : p.m_Time + t; p.m_Paused = true; p.m_Playing = true; }
        }

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public ShapeModule shape => new ShapeModule(this);
        public struct MainModule
        {
            readonly Data d;
            internal MainModule(ParticleSystem p) { d = p.m_Data; }
            public float duration { get => d.duration; set => d.duration = value; }
            public bool loop { get => d.loop; set => d.loop = value; }
            public bool playOnAwake { get => d.playOnAwake; set => d.playOnAwake = value; }
            public float simulationSpeed { get => d.simulationSpeed; set => d.simulationSpeed = value; }
            public MinMaxCurve startLifetime { get => d.startLifetime; set => d.startLifetime = value; }
            /// <summary>
            /// Unity scales the existing curve by a multiplier. Here the getter reads constantMax,
            /// and the setter replaces the whole curve with that constant, which drops any curve
            /// mode. The other *Multiplier setters behave the same way.
            /// </summary>
            public float startLifetimeMultiplier { get => d.startLifetime.constantMax; set => d.startLifetime = value; }
            public MinMaxCurve startSpeed { get => d.startSpeed; set => d.startSpeed = value; }
            public float startSpeedMultiplier { get => d.startSpeed.constantMax; set => d.startSpeed = value; }
            public MinMaxCurve startSize { get => d.startSize; set => d.startSize = value; }
            public float startSizeMultiplier { get => d.startSize.constantMax; set => d.startSize = value; }
            public MinMaxCurve startRotation { get => d.startRotation; set => d.startRotation = value; }
            public MinMaxCurve startDelay { get => d.startDelay; set => d.startDelay = value; }
            public MinMaxCurve gravityModifier { get => d.gravityModifier; set => d.gravityModifier = value; }
            public MinMaxGradient startColor { get => d.startColor; set => d.startColor = value; }
            public int maxParticles { get => d.maxParticles; set => d.maxParticles = value; }
            public ParticleSystemSimulationSpace simulationSpace { get => d.simulationSpace; set => d.simulationSpace = value; }
            public ParticleSystemScalingMode scalingMode { get => d.scalingMode; set => d.scalingMode = value; }
        }
        public struct EmissionModule
        {
            readonly Data d;
            internal EmissionModule(ParticleSystem p) { d = p.m_Data; }
            public bool enabled { get => d.emissionEnabled; set => d.emissionEnabled = value; }
            public MinMaxCurve rateOverTime { get => d.rateOverTime; set => d.rateOverTime = value; }
            public float rateOverTimeMultiplier { get => d.rateOverTime.constantMax; set => d.rateOverTime = value; }
            public MinMaxCurve rateOverDistance { get => d.rateOverDistance; set => d.rateOverDistance = value; }
            public int burstCount { get => d.bursts.Length; set => Array.Resize(ref d.bursts, value); }
            public void SetBursts(Burst[] b) => d.bursts = (Burst[])b.Clone();
            public int GetBursts(Burst[] b) { int n = Math.Min(b.Length, d.bursts.Length); Array.Copy(d.bursts, b, n); return n; }
            public Burst GetBurst(int i) => d.bursts[i];
            public void SetBurst(int i, Burst b) => d.bursts[i] = b;
        }
        public struct ShapeModule
        {
            readonly Data d;
            internal ShapeModule(ParticleSystem p) { d = p.m_Data; }
            public bool enabled { get => d.shapeEnabled; set => d.shapeEnabled = value; }
            public ParticleSystemShapeType shapeType { get => d.shapeType; set => d.shapeType = value; }
            public float radius { get => d.radius; set => d.radius = value; }
            public float angle { get => d.angle; set => d.angle = value; }
            public float arc { get => d.arc; set => d.arc = value; }
            public Vector3 scale { get => d.shapeScale; set => d.shapeScale = value; }
            public Vector3 position { get => d.shapePosition; set => d.shapePosition = value; }
            public Vector3 rotation { get => d.shapeRotation; set => d.shapeRotation = value; }
            public MeshRenderer meshRenderer { get => d.meshRenderer; set => d.meshRenderer = value; }
            public SkinnedMeshRenderer skinnedMeshRenderer { get => d.skinnedMeshRenderer; set => d.skinnedMeshRenderer = value; }
            public Mesh mesh { get => d.mesh; set => d.mesh = value; }
        }
    }
    public class ParticleSystemRenderer : Renderer { public Mesh mesh { get; set; } }

    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum AnimationBlendMode { Blend, Additive }
    [Serializable]
    public sealed class AnimationState
    {
        public AnimationClip clip { get; internal set; }
        public string name { get; set; }
        public bool enabled { get; set; }
        public float weight { get; set; }
        public float time { get; set; }
        public float speed { get; set; } = 1f;
        public float length => clip != null ? clip.length : 0f;
        public float normalizedTime { get => length > 0 ? time / length : 0f; set => time = value * length; }
        public float normalizedSpeed { get => length > 0 ? speed / length : 0f; set => speed = value * length; }
        public WrapMode wrapMode { get; set; }
        public int layer { get; set; }
        public AnimationBlendMode blendMode { get; set; }
    }
    // Legacy animation: keeps the clips and their play state; no pose is computed.
    public class Animation : Behaviour, IEnumerable
    {
        internal List<AnimationState> m_States = new List<AnimationState>();
        // The default clip, as a prefab's data names it; it is among the states, as in Unity.
        [SerializeField] AnimationClip m_Animation;
        public AnimationClip clip { get => m_Animation; set => m_Animation = value; }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        public bool animatePhysics { get; set; }
        public AnimationCullingType cullingType { get; set; }
        public bool isPlaying { get { foreach (var s in m_States) if (s.enabled) return true; return false; } }
        public AnimationState this[string name] => StateFor(name);
        public int GetClipCount() => m_States.Count;
        public AnimationClip GetClip(string name) => this[name]?.clip;
        public void AddClip(AnimationClip clip, string newName)
        {
            m_States.RemoveAll(s => s.name == newName);
            m_States.Add(new AnimationState { clip = clip, name = newName, wrapMode = clip != null ? clip.wrapMode : WrapMode.Default });
        }
        public void RemoveClip(string name) => m_States.RemoveAll(s => s.name == name);
        public void RemoveClip(AnimationClip clip) => m_States.RemoveAll(s => s.clip == clip);
        AnimationState StateFor(string name)
        {
            var s = m_States.Find(st => st.name == name);
            if (s == null && clip != null && (name == null || clip.name == name)) { AddClip(clip, clip.name); s = this[clip.name]; }
            return s;
        }
        public bool Play() => Play(clip != null ? clip.name : null);
        public bool Play(PlayMode mode) => Play();
        public bool Play(string name, PlayMode mode = PlayMode.StopSameLayer)
        {
            var s = StateFor(name);
            if (s == null) return false;
            // Every other state is stopped whatever its layer and whatever PlayMode is given. With
            // StopSameLayer, Unity stops only states on the same layer.
            foreach (var o in m_States) if (o != s) o.enabled = false;
            s.enabled = true; s.weight = 1f; s.time = 0f;
            return true;
        }
        /// <summary>
        /// Fade length is ignored and the clip plays at once. Blend likewise sets its weight at
        /// once, and PlayQueued plays immediately instead of waiting for the other clips.
        /// </summary>
        public void CrossFade(string name, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer) => Play(name, mode);
        public void Blend(string name, float targetWeight = 1f, float fadeLength = 0.3f) { var s = StateFor(name); if (s != null) { s.enabled = true; s.weight = targetWeight; } }
        public AnimationState PlayQueued(string name, QueueMode queue = QueueMode.CompleteOthers, PlayMode mode = PlayMode.StopSameLayer) { Play(name, mode); return this[name]; }
        public void Stop() { foreach (var s in m_States) { s.enabled = false; s.time = 0f; } }
        public void Stop(string name) { var s = this[name]; if (s != null) { s.enabled = false; s.time = 0f; } }
        public void Rewind() { foreach (var s in m_States) s.time = 0f; }
        public void Rewind(string name) { var s = this[name]; if (s != null) s.time = 0f; }
        public void Sample() { }
        public bool IsPlaying(string name) => this[name]?.enabled ?? false;
        public IEnumerator GetEnumerator() => m_States.GetEnumerator();
    }
    public enum QueueMode { CompleteOthers, PlayNow = 2 }
    public enum AnimationCullingType { AlwaysAnimate, BasedOnRenderers }
    public enum AnimatorCullingMode { AlwaysAnimate, CullUpdateTransforms, CullCompletely }
    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

    public class RuntimeAnimatorController : Object { public AnimationClip[] animationClips { get; set; } = new AnimationClip[0]; }
    public struct AnimatorStateInfo
    {
        public int fullPathHash { get; internal set; }
        public int shortNameHash { get; internal set; }
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public float speed { get; internal set; }
        public bool loop { get; internal set; }
        public bool IsName(string name) => Animator.StringToHash(name) == shortNameHash || Animator.StringToHash(name) == fullPathHash;
    }
    // Keeps parameters and the state played by name; no controller graph runs.
    public class Animator : Behaviour
    {
        internal Dictionary<int, float> m_Floats = new Dictionary<int, float>();
        internal Dictionary<int, int> m_Ints = new Dictionary<int, int>();
        internal Dictionary<int, bool> m_Bools = new Dictionary<int, bool>();
        internal HashSet<int> m_Triggers = new HashSet<int>();
        int m_State;
        float m_StateTime;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public AnimatorCullingMode cullingMode { get; set; }
        public AnimatorUpdateMode updateMode { get; set; }
        public bool keepAnimatorStateOnDisable { get; set; }
        public bool isInitialized => true;
        public int layerCount => 1;
        public static int StringToHash(string name) { unchecked { int h = (int)2166136261; foreach (char c in name ?? "") h = (h ^ c) * 16777619; return h; } }
        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        /// <summary>
        /// Unity clears a trigger when a transition consumes it. With no state graph running here,
        /// a trigger stays set until ResetTrigger or Rebind is called.
        /// </summary>
        public void SetTrigger(int id) => m_Triggers.Add(id);
        public void ResetTrigger(string name) => ResetTrigger(StringToHash(name));
        public void ResetTrigger(int id) => m_Triggers.Remove(id);
        public bool GetTrigger(string name) => m_Triggers.Contains(StringToHash(name));
        public void SetBool(string name, bool v) => m_Bools[StringToHash(name)] = v;
        public void SetBool(int id, bool v) => m_Bools[id] = v;
        public bool GetBool(string name) => m_Bools.TryGetValue(StringToHash(name), out var v) && v;
        public bool GetBool(int id) => m_Bools.TryGetValue(id, out var v) && v;
        public void SetFloat(string name, float v) => m_Floats[StringToHash(name)] = v;
        public void SetFloat(int id, float v) => m_Floats[id] = v;
        /// <summary>
        /// Damping is ignored and the value is set at once.
        /// </summary>
        public void SetFloat(string name, float v, float dampTime, float deltaTime) => SetFloat(name, v);
        public float GetFloat(string name) => m_Floats.TryGetValue(StringToHash(name), out var v) ? v : 0f;
        public float GetFloat(int id) => m_Floats.TryGetValue(id, out var v) ? v : 0f;
        public void SetInteger(string name, int v) => m_Ints[StringToHash(name)] = v;
        public void SetInteger(int id, int v) => m_Ints[id] = v;
        public int GetInteger(string name) => m_Ints.TryGetValue(StringToHash(name), out var v) ? v : 0;
        public int GetInteger(int id) => m_Ints.TryGetValue(id, out var v) ? v : 0;
        public void Play(string stateName, int layer = -1, float normalizedTime = 0f) { m_State = StringToHash(stateName); m_StateTime = normalizedTime; }
        public void Play(int stateHash, int layer = -1, float normalizedTime = 0f) { m_State = stateHash; m_StateTime = normalizedTime; }
        public void CrossFade(string stateName, float duration, int layer = -1, float normalizedTime = 0f) => Play(stateName, layer, normalizedTime);
        public void CrossFadeInFixedTime(string stateName, float duration, int layer = -1, float fixedTime = 0f) => Play(stateName, layer, 0f);
        /// <summary>
        /// The length is fixed at 1 and loop is always false. Both hashes hold the name given to
        /// Play, where Unity's full path hash includes the layer name. Before any Play call, both
        /// hashes are 0.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo { shortNameHash = m_State, fullPathHash = m_State, normalizedTime = m_StateTime, length = 1f, speed = speed };
        public bool IsInTransition(int layer) => false;
        public void Rebind() { m_Floats.Clear(); m_Ints.Clear(); m_Bools.Clear(); m_Triggers.Clear(); }
        public void Update(float deltaTime) { m_StateTime += deltaTime * speed; }
        /// <summary>
        /// Layer weights are not kept: the weight set here is dropped, and GetLayerWeight always
        /// gives 1.
        /// </summary>
        public void SetLayerWeight(int layer, float w) { }
        public float GetLayerWeight(int layer) => 1f;
    }

    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
    // A pinhole (or orthographic) camera over the Screen's size; maps points but draws nothing.
    public class Camera : Behaviour
    {
        public enum MonoOrStereoscopicEye { Left, Right, Mono }
        public static Camera main
        {
            get
            {
                var m = Engine.s.mainCamera;
                if (m != null && m.isActiveAndEnabled && m.CompareTag("MainCamera")) return m;
                foreach (Camera c in Engine.FindObjects(typeof(Camera), false)) if (c.CompareTag("MainCamera")) return Engine.s.mainCamera = c;
                return null;
            }
        }
        public static Camera current => main;
        public static Camera[] allCameras { get { var l = new List<Camera>(); foreach (Camera c in Engine.FindObjects(typeof(Camera), false)) l.Add(c); return l.ToArray(); } }
        public static int allCamerasCount => allCameras.Length;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public RenderTexture targetTexture { get; set; }
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public Rect pixelRect { get => new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); set => rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
        public int pixelWidth => (int)pixelRect.width;
        public int pixelHeight => (int)pixelRect.height;
        /// <summary>
        /// The setter does nothing, whereas Unity keeps a set aspect until ResetAspect. The aspect
        /// here always follows the pixel rect.
        /// </summary>
        public float aspect { get => pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; set { } }
        public bool allowHDR { get; set; }
        public bool allowMSAA { get; set; }
        public bool useOcclusionCulling { get; set; } = true;
        public DepthTextureMode depthTextureMode { get; set; }
        public Matrix4x4 worldToCameraMatrix => Matrix4x4.Scale(new Vector3(1, 1, -1)) * transform.worldToLocalMatrix;
        public Matrix4x4 projectionMatrix => orthographic ? Matrix4x4.Ortho(-orthographicSize * aspect, orthographicSize * aspect, -orthographicSize, orthographicSize, nearClipPlane, farClipPlane) : Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
        public Matrix4x4 cameraToWorldMatrix => worldToCameraMatrix.inverse;
        public void Render() { }
        public void ResetAspect() { }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            var local = transform.InverseTransformPoint(p);
            if (orthographic) return new Vector3(local.x / (2f * orthographicSize * aspect) + 0.5f, local.y / (2f * orthographicSize) + 0.5f, local.z);
            float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * local.z;
            if (Mathf.Abs(h) < 1e-9f) return new Vector3(0.5f, 0.5f, local.z);
            return new Vector3(local.x / (2f * h * aspect) + 0.5f, local.y / (2f * h) + 0.5f, local.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector3 local;
            if (orthographic) local = new Vector3((v.x - 0.5f) * 2f * orthographicSize * aspect, (v.y - 0.5f) * 2f * orthographicSize, v.z);
            else { float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * v.z; local = new Vector3((v.x - 0.5f) * 2f * h * aspect, (v.y - 0.5f) * 2f * h, v.z); }
            return transform.TransformPoint(local);
        }
        public Vector3 ViewportToScreenPoint(Vector3 v) { var r = pixelRect; return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z); }
        public Vector3 ScreenToViewportPoint(Vector3 s) { var r = pixelRect; return new Vector3(r.width > 0 ? (s.x - r.x) / r.width : 0, r.height > 0 ? (s.y - r.y) / r.height : 0, s.z); }
        public Vector3 WorldToScreenPoint(Vector3 p) => ViewportToScreenPoint(WorldToViewportPoint(p));
        public Vector3 WorldToScreenPoint(Vector3 p, MonoOrStereoscopicEye eye) => WorldToScreenPoint(p);
        public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(ScreenToViewportPoint(s));
        public Ray ViewportPointToRay(Vector3 v)
        {
            if (orthographic) { var o = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane)); return new Ray(o, transform.forward); }
            var p = ViewportToWorldPoint(new Vector3(v.x, v.y, 1f));
            return new Ray(transform.position, p - transform.position);
        }
        public Ray ScreenPointToRay(Vector3 s) => ViewportPointToRay(ScreenToViewportPoint(s));
        public bool TryGetCullingParameters(out object p) { p = null; return false; }
    }
    [Flags] public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }

    public enum LightType { Spot, Directional, Point, Area = 3, Rectangle = 3, Disc = 4 }
    public enum LightShadows { None, Hard, Soft }
    public class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
        public float spotAngle { get; set; } = 30f;
        public LightShadows shadows { get; set; }
        public float shadowStrength { get; set; } = 1f;
        public int cullingMask { get; set; } = -1;
    }

    public enum AudioRolloffMode { Logarithmic, Linear, Custom }
    // No sound device: playing keeps the state a caller can read back.
    public class AudioSource : Behaviour
    {
        bool m_Playing;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public float time { get; set; }
        public int priority { get; set; } = 128;
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public AudioRolloffMode rolloffMode { get; set; }
        public bool ignoreListenerPause { get; set; }
        public bool isPlaying => m_Playing && enabled;
        /// <summary>
        /// Time never advances, so once a clip is playing, isPlaying stays true until Stop or
        /// Pause, even for a clip that doesn't loop. The delayed overloads below play at once.
        /// </summary>
        public void Play() { m_Playing = clip != null; time = 0f; }
        public void Play(ulong delay) => Play();
        public void PlayDelayed(float delay) => Play();
        public void PlayOneShot(AudioClip c, float volumeScale = 1f) { }
        public void Stop() { m_Playing = false; time = 0f; }
        public void Pause() { m_Playing = false; }
        public void UnPause() { m_Playing = clip != null; }
        public static void PlayClipAtPoint(AudioClip c, Vector3 position, float volume = 1f) { }
    }
    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public float scaleFactor { get; set; } = 1f;
        public float referencePixelsPerUnit { get; set; } = 100f;
        public bool overrideSorting { get; set; }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        public float planeDistance { get; set; } = 100f;
        public bool pixelPerfect { get; set; }
        public bool isRootCanvas => transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null;
        public Canvas rootCanvas { get { Canvas r = this; for (var t = transform.parent; t != null; t = t.parent) { var c = t.GetComponent<Canvas>(); if (c != null) r = c; } return r; } }
        /// <summary>
        /// Unity raises willRenderCanvases from here. In this stub the event is never raised.
        /// </summary>
        public static void ForceUpdateCanvases() { }
        public static event Action willRenderCanvases;
    }
    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }
    public class CanvasRenderer : Component
    {
        public Color GetColor() => m_Color;
        public void SetColor(Color c) => m_Color = c;
        public float GetAlpha() => m_Color.a;
        public void SetAlpha(float a) => m_Color.a = a;
        Color m_Color = Color.white;
        public bool cull { get; set; }
        public void Clear() { }
    }
    public static class RectTransformUtility
    {
        /// <summary>
        /// Unity casts the screen ray onto the rect's plane and returns false when it misses. Here
        /// the world point is taken at the near clip plane (or the screen point as is when there is
        /// no camera), and the result is always true.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 world = cam == null ? (Vector3)screenPoint : cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, cam.nearClipPlane));
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = cam == null ? (Vector3)screenPoint : cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, cam.nearClipPlane));
            return true;
        }
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) => RectangleContainsScreenPoint(rect, screenPoint, null);
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out var p);
            return rect.rect.Contains(p);
        }
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => cam == null ? (Vector2)worldPoint : (Vector2)cam.WorldToScreenPoint(worldPoint);
        public static Bounds CalculateRelativeRectTransformBounds(Transform root, Transform child)
        {
            var corners = new Vector3[4];
            var b = new Bounds(root.InverseTransformPoint(child.position), Vector3.zero);
            if (child is RectTransform rt) { rt.GetWorldCorners(corners); foreach (var c in corners) b.Encapsulate(root.InverseTransformPoint(c)); }
            return b;
        }
        public static Bounds CalculateRelativeRectTransformBounds(Transform t) => CalculateRelativeRectTransformBounds(t, t);
    }

    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }
    public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic, ContinuousSpeculative }
    public enum RigidbodyConstraints { None = 0, FreezeAll = 126 }
    public class PhysicMaterial : Object { }
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public PhysicMaterial sharedMaterial { get; set; }
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        public Vector3 ClosestPoint(Vector3 p) => bounds.ClosestPoint(p);
        // No physics scene: rays hit nothing.
        public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) { hit = default; return false; }
    }
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        /// <summary>
        /// Rotation is ignored, so a rotated box keeps its unrotated extent. Unity's world bounds
        /// grow to enclose the rotated box. The mesh collider below works the same way.
        /// </summary>
        public override Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale));
    }
    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        /// <summary>
        /// Only the x scale is used. Unity uses the largest absolute scale component.
        /// </summary>
        public override Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.one * radius * 2f * transform.lossyScale.x);
    }
    /// <summary>
    /// No bounds override exists here, so a capsule gets the zero-size box at its position.
    /// </summary>
    public class CapsuleCollider : Collider { public Vector3 center { get; set; } public float radius { get; set; } = 0.5f; public float height { get; set; } = 2f; public int direction { get; set; } = 1; }
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        public bool convex { get; set; }
        public override Bounds bounds { get { var b = sharedMesh != null ? sharedMesh.bounds : default; return new Bounds(transform.TransformPoint(b.center), Vector3.Scale(b.size, transform.lossyScale)); } }
    }
    public class Collider2D : Behaviour { public bool isTrigger { get; set; } }
    public class BoxCollider2D : Collider2D { public Vector2 size { get; set; } = Vector2.one; public Vector2 offset { get; set; } }
    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public RigidbodyConstraints constraints { get; set; }
        public CollisionDetectionMode collisionDetectionMode { get; set; }
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
        public void MovePosition(Vector3 p) => transform.position = p;
        public void MoveRotation(Quaternion r) => transform.rotation = r;
        /// <summary>
        /// Unity applies the force at the next physics step. Here velocity changes at once, by one
        /// fixed step's worth, and kinematic or massless bodies are left alone.
        /// </summary>
        public void AddForce(Vector3 f) { if (!isKinematic && mass > 0) velocity += f / mass * Time.fixedDeltaTime; }
        public void Sleep() { }
        public void WakeUp() { }
    }
    // No physics scene exists (nothing is simulated or collided), so queries find nothing.
    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;
        public const int IgnoreRaycastLayer = 4;
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
        public static bool queriesHitTriggers { get; set; } = true;
        public static bool autoSimulation { get; set; } = true;
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) => false;
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) { hit = default; return false; }
        public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) => false;
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) { hit = default; return false; }
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) => new RaycastHit[0];
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) => new RaycastHit[0];
        public static int RaycastNonAlloc(Ray ray, RaycastHit[] results, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) => 0;
        public static bool SphereCast(Ray ray, float radius, out RaycastHit hit, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) { hit = default; return false; }
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) => new Collider[0];
        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask = AllLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) => 0;
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation = default, int layerMask = AllLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) => new Collider[0];
        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) => false;
        public static void Simulate(float step) { }
        public static void SyncTransforms() { }
    }
    public static class Physics2D
    {
        /// <summary>
        /// No 2D physics either: rays return an empty hit, and OverlapPoint finds no collider.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = -5) => default;
        public static Collider2D OverlapPoint(Vector2 point, int layerMask = -5) => null;
    }

    public class Projector : Behaviour
    {
        public float orthographicSize { get; set; } = 10f;
        public bool orthographic { get; set; }
        public float fieldOfView { get; set; } = 60f;
        public float aspectRatio { get; set; } = 1f;
        public float nearClipPlane { get; set; } = 0.1f;
        public float farClipPlane { get; set; } = 100f;
        public Material material { get; set; }
        public int ignoreLayers { get; set; }
    }
}
