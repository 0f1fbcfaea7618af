// Stand-in for the Unity 4.6 engine: transforms, camera projection, box colliders with raycasts and trigger
// contacts, a straight-line NavMeshAgent, and animation, sound and mesh components that only keep their values.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Transforms carry no world matrix of their own; position and rotation are rebuilt from the
	/// parent chain each time they are read.
	/// </summary>
	public class Transform : Component
	{
		internal List<Transform> children = new List<Transform>();
		public Transform parent { get; internal set; }
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform root { get { return parent is null ? this : parent.root; } }

		public Vector3 position
		{
			get { return parent is null ? localPosition : parent.position + parent.rotation * localPosition; }
			set { localPosition = parent is null ? value : parent.rotation.inverse * (value - parent.position); }
		}

		public Quaternion rotation
		{
			get { return parent is null ? localRotation : parent.rotation * localRotation; }
			set { localRotation = parent is null ? value : parent.rotation.inverse * value; }
		}

		public void SetParent(Transform newParent)
		{
			Vector3 p = position;
			Quaternion r = rotation;
			if (!(parent is null)) parent.children.Remove(this);
			parent = newParent;
			if (!(parent is null)) parent.children.Add(this);
			position = p;
			rotation = r;
		}

		public void Translate(Vector3 translation)
		{
			position += rotation * translation;
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition;
		public Vector2 sizeDelta;
	}

	public enum DepthTextureMode { None, Depth, DepthNormals }

	// A perspective camera looking along its transform's z axis.
	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public DepthTextureMode depthTextureMode;

		float Tan { get { return (float)Math.Tan(fieldOfView * Math.PI / 360); } }
		float Aspect { get { return (float)Screen.width / Screen.height; } }

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = transform.rotation.inverse * (position - transform.position);
			return new Vector3((v.x / (v.z * Tan * Aspect) + 1) * Screen.width / 2, (v.y / (v.z * Tan) + 1) * Screen.height / 2, v.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			var direction = new Vector3((position.x * 2 / Screen.width - 1) * Tan * Aspect, (position.y * 2 / Screen.height - 1) * Tan, 1);
			return new Ray(transform.position, transform.rotation * direction);
		}
	}

	// Colliders are axis-aligned boxes around transform.position + center.
	public abstract class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public Vector3 center;
		internal abstract Vector3 Extents { get; }
		/// <summary>
		/// Boxes here ignore the transform's rotation and scale, unlike Unity, where a collider
		/// turns and scales with its transform.
		/// </summary>
		internal Vector3 Min { get { return transform.position + center - Extents; } }
		internal Vector3 Max { get { return transform.position + center + Extents; } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		internal override Vector3 Extents { get { return size * .5f; } }
	}

	public class CapsuleCollider : Collider
	{
		public float radius = .5f;
		public float height = 2;
		/// <summary>
		/// A capsule is treated as the box that encloses it, unlike Unity, whose capsule has
		/// rounded ends, so hits near its corners count here and not in Unity.
		/// </summary>
		internal override Vector3 Extents { get { return new Vector3(radius, Math.Max(height / 2, radius), radius); } }
	}

	public static class Physics
	{
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		static Collider[] Live()
		{
			return Engine.objects.Where(go => go.activeInHierarchy)
				.SelectMany(go => go.components.OfType<Collider>()).Where(c => c.enabled).ToArray();
		}

		static float At(Vector3 v, int axis) { return axis == 0 ? v.x : axis == 1 ? v.y : v.z; }

		// The nearest enabled, non-trigger collider that the ray crosses within distance.
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance)
		{
			hit = new RaycastHit();
			float best = distance;
			foreach (Collider c in Live().Where(c => !c.isTrigger))
			{
				float near = 0, far = best;
				for (int axis = 0; axis < 3 && near <= far; axis++)
				{
					float o = At(ray.origin, axis), d = At(ray.direction, axis), lo = At(c.Min, axis), hi = At(c.Max, axis);
					if (Math.Abs(d) < 1e-7f)
					{
						if (o < lo || o > hi) far = -1;
						continue;
					}
					float t1 = (lo - o) / d, t2 = (hi - o) / d;
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
				}
				if (near <= far)
				{
					best = near;
					hit = new RaycastHit { collider = c, point = ray.origin + ray.direction * near };
				}
			}
			return !(hit.collider is null);
		}

		static bool Overlap(Collider a, Collider b)
		{
			for (int axis = 0; axis < 3; axis++)
				if (At(a.Max, axis) < At(b.Min, axis) || At(b.Max, axis) < At(a.Min, axis)) return false;
			return true;
		}

		// Moves the agents, then sends OnTriggerEnter to both sides of each new overlap with a trigger.
		internal static void Step()
		{
			foreach (GameObject go in Engine.objects.Where(go => go.activeInHierarchy).ToArray())
				foreach (NavMeshAgent agent in go.components.OfType<NavMeshAgent>()) agent.Move();
			Collider[] live = Live();
			var now = new HashSet<(Collider, Collider)>();
			// Trigger pairs need no Rigidbody in this stub, unlike Unity, which sends
			// OnTriggerEnter only when at least one side has a Rigidbody.
			for (int i = 0; i < live.Length; i++)
				for (int j = i + 1; j < live.Length; j++)
					if ((live[i].isTrigger || live[j].isTrigger) && Overlap(live[i], live[j])) now.Add((live[i], live[j]));
			foreach (var pair in now.Where(p => !touching.Contains(p)))
			{
				pair.Item1.gameObject.Message("OnTriggerEnter", pair.Item2);
				pair.Item2.gameObject.Message("OnTriggerEnter", pair.Item1);
			}
			touching = now;
		}
	}

	// Moves straight to its destination on x/z at speed.
	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		Vector3? destination;

		public void SetDestination(Vector3 target) { destination = target; }
		public void ResetPath() { destination = null; }
		/// <summary>
		/// Stop drops the path here, unlike Unity, where Stop only halts the agent on its path.
		/// </summary>
		public void Stop(bool stopUpdates) { destination = null; }

		Vector3 Remaining
		{
			get { Vector3 d = destination.Value - transform.position; return new Vector3(d.x, 0, d.z); }
		}

		public float remainingDistance { get { return destination.HasValue ? Remaining.magnitude : 0; } }

		internal void Move()
		{
			if (!enabled || !destination.HasValue) return;
			float distance = Remaining.magnitude, step = speed * Time.deltaTime;
			transform.position += distance <= step ? Remaining : Remaining * (step / distance);
		}
	}

	public class Animator : Behaviour
	{
		Dictionary<string, object> values = new Dictionary<string, object>();

		internal override Component Copy()
		{
			var copy = (Animator)base.Copy();
			copy.values = new Dictionary<string, object>(values);
			return copy;
		}

		public void SetBool(string name, bool value) { values[name] = value; }
		public bool GetBool(string name) { return values.TryGetValue(name, out object v) && v is bool b && b; }
		/// <summary>
		/// A trigger stays true here until it is overwritten, unlike Unity, which resets a trigger
		/// once a transition uses it.
		/// </summary>
		public void SetTrigger(string name) { values[name] = true; }
		public void SetFloat(string name, float value) { values[name] = value; }
	}

	// There is no sound device: Play plays nothing.
	public class AudioSource : Behaviour
	{
		public void Play() { }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Color[] colors;
	}

	public class SkinnedMeshRenderer : Component
	{
		public Mesh sharedMesh;
	}
}
