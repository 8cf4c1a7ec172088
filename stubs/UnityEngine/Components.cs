// Stands in for the Unity engine: cameras, animators, audio, particles, meshes and renderers,
// headless (no rendering, physics, sound output or animation curves).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum DepthTextureMode { Depth = 1 }

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public float aspect = 9f / 16f;
		public DepthTextureMode depthTextureMode;

		// The active, enabled camera tagged MainCamera, else null.
		public static Camera main {
			get {
				foreach (Camera cam in FindObjectsOfType<Camera>()) {
					if (cam != null && cam.enabled && cam.gameObject.activeInHierarchy && cam.CompareTag("MainCamera"))
						return cam;
				}
				return null;
			}
		}

		// Orthographic projection: (0,0) bottom left, (1,1) top right; z is the depth in front of the camera.
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float height = 2f * orthographicSize;
			float width = height * aspect;
			return new Vector3(local.x / width + 0.5f, local.y / height + 0.5f, local.z);
		}
	}

	public enum AnimatorUpdateMode { Normal, UnscaledTime }

	public struct AnimatorStateInfo
	{
		string stateName;

		public AnimatorStateInfo(string name)
		{
			stateName = name;
		}

		public bool IsName(string name)
		{
			return stateName == name;
		}
	}

	// Scripts on an animator state. An asset, not a component.
	public abstract class StateMachineBehaviour : Object
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	// A plain animator: parameters only, and one state that can end after stateLength seconds.
	public class Animator : Behaviour
	{
		public string stateName = "Idle";
		public float stateLength = 0f;     // 0: the state never ends
		public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
		public AnimatorUpdateMode updateMode = AnimatorUpdateMode.Normal;

		Dictionary<string, bool> bools = new Dictionary<string, bool>();
		HashSet<string> triggers = new HashSet<string>();
		float stateTime;
		bool stateExited;

		public void SetBool(string name, bool value)
		{
			bools[name] = value;
		}

		public bool GetBool(string name)
		{
			bool value;
			return bools.TryGetValue(name, out value) && value;
		}

		// No transitions here: a trigger is only kept until reset.
		public void SetTrigger(string name)
		{
			triggers.Add(name);
		}

		public bool IsTriggered(string name)
		{
			return triggers.Contains(name);
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo(stateName);
		}

		// Enabling enters the state.
		void OnEnable()
		{
			stateTime = 0f;
			stateExited = false;
			foreach (StateMachineBehaviour b in Behaviours())
				b.OnStateEnter(this, GetCurrentAnimatorStateInfo(0), 0);
		}

		void Update()
		{
			if (stateLength <= 0f || stateExited)
				return;
			stateTime += updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
			if (stateTime >= stateLength) {
				stateExited = true;
				foreach (StateMachineBehaviour b in Behaviours())
					b.OnStateExit(this, GetCurrentAnimatorStateInfo(0), 0);
			}
		}

		// A copy, so a behaviour may change the list while it runs.
		List<StateMachineBehaviour> Behaviours()
		{
			List<StateMachineBehaviour> list = new List<StateMachineBehaviour>();
			if (behaviours != null) {
				foreach (StateMachineBehaviour b in behaviours)
					if (b != null) list.Add(b);
			}
			return list;
		}
	}

	public class AudioClip : Object
	{
		public AudioClip(string name)
		{
			this.name = name;
		}
	}

	// Plays nothing out loud; keeps what it played.
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		[SerializeField] float m_Volume = 1f;

		List<AudioClip> playedClips = new List<AudioClip>();

		public float volume {
			get { return m_Volume; }
			set { m_Volume = Mathf.Clamp01(value); }
		}

		// Every clip played, in order (runtime only).
		public List<AudioClip> played {
			get { return playedClips; }
		}

		public void Play()
		{
			if (clip != null)
				playedClips.Add(clip);
		}

		public void Stop()
		{
		}

		public void PlayOneShot(AudioClip clip)
		{
			if (clip == null) {
				Debug.LogWarning("PlayOneShot was called with a null AudioClip.");
				return;
			}
			playedClips.Add(clip);
		}
	}

	// Emits nothing; keeps its shape and start colour.
	public class ParticleSystem : Component
	{
		public Color startColor = Color.white;
		[SerializeField] Vector3 m_ShapeBox = Vector3.one;
		[SerializeField] float m_ShapeRadius = 1f;

		public struct ShapeModule
		{
			ParticleSystem system;

			internal ShapeModule(ParticleSystem ps)
			{
				system = ps;
			}

			public Vector3 box {
				get { return system.m_ShapeBox; }
				set { system.m_ShapeBox = value; }
			}

			public float radius {
				get { return system.m_ShapeRadius; }
				set { system.m_ShapeRadius = value; }
			}
		}

		public ShapeModule shape {
			get { return new ShapeModule(this); }
		}
	}

	// Vertex data only. The getters and setters copy the arrays, as in Unity.
	public class Mesh : Object
	{
		[SerializeField] Vector3[] m_Vertices = new Vector3[0];
		[SerializeField] Color[] m_Colors = new Color[0];

		public Mesh() { }

		public Mesh(string name)
		{
			this.name = name;
		}

		public Vector3[] vertices {
			get { return (Vector3[])m_Vertices.Clone(); }
			set { m_Vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
		}

		public Color[] colors {
			get { return (Color[])m_Colors.Clone(); }
			set {
				if (value != null && value.Length != 0 && value.Length != m_Vertices.Length) {
					Debug.LogError("Mesh.colors is out of bounds. The supplied array needs to be the same size as the Mesh.vertices array.");
					return;
				}
				m_Colors = value == null ? new Color[0] : (Color[])value.Clone();
			}
		}

		internal Mesh Copy()
		{
			Mesh copy = new Mesh(name + " Instance");
			copy.m_Vertices = (Vector3[])m_Vertices.Clone();
			copy.m_Colors = (Color[])m_Colors.Clone();
			return copy;
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;

		Mesh ownMesh;

		// The first access copies sharedMesh into this filter's own mesh, which then becomes sharedMesh.
		public Mesh mesh {
			get {
				if (ownMesh == null || !ReferenceEquals(sharedMesh, ownMesh)) {
					ownMesh = sharedMesh != null ? sharedMesh.Copy() : new Mesh();
					sharedMesh = ownMesh;
				}
				return ownMesh;
			}
		}
	}

	public class Material : Object
	{
		public Material(string name)
		{
			this.name = name;
		}
	}

	// Draws nothing.
	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;

		// Only ever set: it sets sharedMaterial.
		public Material material {
			set { sharedMaterial = value; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class Sprite : Object
	{
		public Sprite(string name)
		{
			this.name = name;
		}
	}

	// No physics: the host reports contacts itself.
	public class Collider : Component
	{
	}

	// A contact passed to OnCollisionEnter.
	public class Collision
	{
		public GameObject gameObject;
	}
}
