// Stand-in for Unity (not the real engine): the camera (view rect and screen rays) and GUITexture.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		// Host setters: the camera's settings as a scene gives them.
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		internal float fieldOfView { get; set; } = 60f;

		// Normalized view rect; pixelRect follows the screen size.
		Rect view = new Rect(0f, 0f, 1f, 1f);

		// The first enabled camera on an active object tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (Object o in FindObjectsOfType(typeof(Camera))) {
					Camera c = (Camera)o;
					if (c.enabled && c.gameObject.tag == "MainCamera")
						return c;
				}
				return null;
			}
		}

		// In screen pixels, origin bottom left.
		public Rect pixelRect
		{
			get
			{
				float w = Screen.width, h = Screen.height;
				return new Rect(view.x * w, view.y * h, view.width * w, view.height * h);
			}
			set
			{
				float w = Screen.width, h = Screen.height;
				view = new Rect(value.x / w, value.y / h, value.width / w, value.height / h);
			}
		}

		public float pixelWidth
		{
			get { return pixelRect.width; }
		}

		public float pixelHeight
		{
			get { return pixelRect.height; }
		}

		// A ray from the near plane through a screen point (pixels, y up).
		public Ray ScreenPointToRay(Vector3 position)
		{
			Rect r = pixelRect;
			float x = (position.x - r.x) / r.width * 2f - 1f, y = (position.y - r.y) / r.height * 2f - 1f;
			float aspect = r.width / r.height;
			Transform t = transform;
			if (orthographic) {
				Vector3 offset = new Vector3(x * orthographicSize * aspect, y * orthographicSize, nearClipPlane);
				return new Ray(t.position + t.rotation * offset, t.forward);
			}
			float tan = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			Vector3 d = new Vector3(x * tan * aspect, y * tan, 1f);
			return new Ray(t.position + t.rotation * (d * nearClipPlane), t.rotation * d);
		}
	}

	public class GUITexture : Behaviour
	{
		// Screen pixels, origin bottom left.
		public Rect pixelInset { get; set; }

		public bool HitTest(Vector3 screenPosition)
		{
			return pixelInset.Contains(new Vector2(screenPosition.x, screenPosition.y));
		}
	}
}
