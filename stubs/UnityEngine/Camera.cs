// Stand-in for the game engine (UnityEngine): not the engine; a perspective camera with the
// engine's conventions: it looks along its transform's forward (+z), screen pixels have their
// origin bottom-left, and a screen point's z is the distance along forward. Render draws nothing;
// it clears the target texture to the background colour.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		/// Vertical field of view, degrees.
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public Color backgroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
		public RenderTexture targetTexture;

		/// The target texture's size, else the screen's.
		public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
		public float aspect { get { return pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; } }

		float TanHalfFov { get { return (float)Math.Tan(fieldOfView * 0.5 * Math.PI / 180.0); } }

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Transform t = transform;
			Quaternion q = t.rotation;
			Vector3 d = position - t.position;
			float z = Vector3.Dot(d, q * Vector3.forward);
			float x = Vector3.Dot(d, q * Vector3.right) / (z * TanHalfFov * aspect);
			float y = Vector3.Dot(d, q * Vector3.up) / (z * TanHalfFov);
			return new Vector3((x + 1f) * 0.5f, (y + 1f) * 0.5f, z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Transform t = transform;
			Quaternion q = t.rotation;
			float z = position.z;
			float x = (position.x * 2f - 1f) * z * TanHalfFov * aspect;
			float y = (position.y * 2f - 1f) * z * TanHalfFov;
			return t.position + q * Vector3.right * x + q * Vector3.up * y + q * Vector3.forward * z;
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z));
		}

		/// From the near plane at the pixel, away from the camera.
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			return new Ray(near, near - transform.position);
		}

		public void Render()
		{
			if (targetTexture != null) targetTexture.Fill(backgroundColor);
		}
	}
}
