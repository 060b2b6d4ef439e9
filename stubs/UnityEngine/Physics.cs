// Stand-in for Unity (not the real engine): ray casts against world-aligned box colliders,
// and the mouse ray that sends OnMouseEnter/OnMouseExit.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point { get; internal set; }
		public Transform transform { get; internal set; }
		internal float distance { get; set; }
	}

	public struct LayerMask
	{
		internal int value { get; set; }

		public static implicit operator int(LayerMask mask)
		{
			return mask.value;
		}

		public static implicit operator LayerMask(int value)
		{
			return new LayerMask { value = value };
		}
	}

	// Host: a box of size around center (local units, scaled by the transform, not rotated).
	public class BoxCollider : Component
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
	}

	public static class Physics
	{
		const int DefaultLayers = ~(1 << 2);	// all but Ignore Raycast
		static GameObject mouseOver;

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, distance, DefaultLayers);
		}

		// The nearest box of an active object in the mask that the ray enters within distance.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool hit = false;
			foreach (Object o in Object.FindObjectsOfType(typeof(BoxCollider))) {
				BoxCollider box = (BoxCollider)o;
				if ((layerMask & (1 << box.gameObject.layer)) == 0)
					continue;
				float t = Enter(box, ray.origin, ray.direction);
				if (t >= 0f && t <= distance && (!hit || t < hitInfo.distance)) {
					hitInfo = new RaycastHit { point = ray.GetPoint(t), transform = box.transform, distance = t };
					hit = true;
				}
			}
			return hit;
		}

		// Distance at which the ray enters the box, or -1 (also when it starts inside, as in Unity).
		static float Enter(BoxCollider box, Vector3 origin, Vector3 dir)
		{
			Vector3 s = box.transform.lossyScale, p = box.transform.position;
			Vector3 c = box.center, z = box.size;
			float[] o = { origin.x, origin.y, origin.z }, d = { dir.x, dir.y, dir.z };
			float[] mid = { p.x + c.x * s.x, p.y + c.y * s.y, p.z + c.z * s.z };
			float[] half = { Math.Abs(z.x * s.x) / 2f, Math.Abs(z.y * s.y) / 2f, Math.Abs(z.z * s.z) / 2f };
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			for (int i = 0; i < 3; i++) {
				if (d[i] == 0f) {
					if (Math.Abs(o[i] - mid[i]) > half[i])
						return -1f;
					continue;
				}
				float t1 = (mid[i] - half[i] - o[i]) / d[i], t2 = (mid[i] + half[i] - o[i]) / d[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			return near <= far && near >= 0f ? near : -1f;
		}

		// Each frame: the main camera's mouse ray; when the object under it changes, OnMouseExit to
		// the old one and OnMouseEnter to the new one.
		internal static void UpdateMouseOver()
		{
			GameObject now = null;
			Camera cam = Camera.main;
			RaycastHit hit;
			if (cam != null && Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, cam.farClipPlane, DefaultLayers))
				now = hit.transform.gameObject;
			if (ReferenceEquals(now, mouseOver))
				return;
			if (mouseOver != null)
				Send(mouseOver, "OnMouseExit");
			mouseOver = now;
			if (now != null)
				Send(now, "OnMouseEnter");
		}

		static void Send(GameObject go, string message)
		{
			foreach (Component c in go.components.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null)
					mb.CallMessage(message, null, false);
			}
		}

		internal static void ResetState()
		{
			mouseOver = null;
		}
	}
}
