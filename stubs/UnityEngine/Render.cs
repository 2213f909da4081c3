// Stand-in for Unity 4's rendering, physics, animation and audio components: they keep their state; nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Texture : Object { }
	public class Texture2D : Texture {
		public byte[] data = new byte[0];
		public Texture2D(int width, int height, TextureFormat format = TextureFormat.RGBA32, bool mipmap = false) { }
		/// <summary>
		/// Keeps the bytes as given without decoding them and always returns true, unlike Unity,
		/// which decodes PNG or JPG data and returns false on bad input.
		/// </summary>
		public bool LoadImage(byte[] bytes) { data = bytes; return true; }
		/// <summary>
		/// Returns the stored bytes unchanged instead of encoding the texture's pixels to PNG as
		/// Unity does.
		/// </summary>
		public byte[] EncodeToPNG() { return data; }
	}
	public class TextAsset : Object { public string text; }

	public class Material : Object {
		public readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public void SetTexture(string prop, Texture t) { values[prop] = t; }
		public Texture GetTexture(string prop) { return values.TryGetValue(prop, out object t) ? t as Texture : null; }
		public void SetTextureOffset(string prop, Vector2 v) { values[prop + ".offset"] = v; }
		public Vector2 GetTextureOffset(string prop) { return values.TryGetValue(prop + ".offset", out object v) ? (Vector2)v : new Vector2(0, 0); }
		public void SetTextureScale(string prop, Vector2 v) { values[prop + ".scale"] = v; }
		public void SetColor(string prop, Color c) { values[prop] = c; }
		public Color GetColor(string prop) { return values.TryGetValue(prop, out object c) ? (Color)c : Color.white; }
	}

	public class Renderer : Component {
		public bool enabled = true;
		public Material[] materials = { new Material() };
		public Material material { get { return materials[0]; } set { materials[0] = value; } }
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }
	public class TrailRenderer : Renderer { }

	public class ParticleSystem : Component {
		public bool isPlaying, enableEmission = true;
		public float time, startLifetime;
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class Light : Behaviour { }
	public class AudioClip : Object { }
	public class AudioSource : Behaviour {
		public AudioClip clip, lastOneShot;
		public float volume = 1;
		public bool loop, isPlaying;
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip c, float volumeScale = 1) { lastOneShot = c; }
	}

	public class Animation : Behaviour {
		string playing;
		public bool Play(string clip) { playing = clip; return true; }
		public bool IsPlaying(string clip) { return playing == clip; }
	}

	public class Camera : Behaviour {
		public float fieldOfView = 60, depth, orthographicSize = 5;
		public bool orthographic;
		public Rect rect = new Rect(0, 0, 1, 1);
		public float aspect { get { return Screen.width * rect.width / (Screen.height * rect.height); } }
		public static Camera[] allCameras {
			get { return Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).Where(c => c != null && c.enabled).ToArray(); }
		}
		Vector3 Half() { return new Vector3(orthographicSize * aspect, orthographicSize, 0); }
		/// <summary>
		/// Treats the camera as orthographic and unrotated, ignoring perspective and the
		/// transform's rotation, unlike Unity, which uses the camera's full projection.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 p) {
			Vector3 h = Half();
			return transform.position + new Vector3((p.x / Screen.width * 2 - 1) * h.x, (p.y / Screen.height * 2 - 1) * h.y, p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p) {
			Vector3 d = p - transform.position, h = Half();
			return new Vector3((d.x / h.x + 1) / 2 * Screen.width, (d.y / h.y + 1) / 2 * Screen.height, d.z);
		}
	}

	public class Collider : Component { public bool enabled = true; }
	public class BoxCollider : Collider { public Vector3 center, size = Vector3.one; }
	public struct RaycastHit { public Collider collider; public float distance; }

	public static class Physics {
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit) {
			hit = new RaycastHit { distance = float.MaxValue };
			// Tests only enabled BoxColliders, as boxes aligned to the world axes that ignore
			// transform rotation and scale, unlike Unity, which honours both and other collider
			// types.
			foreach (BoxCollider box in Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<BoxCollider>()).Where(b => b.enabled)) {
				Vector3 c = box.transform.position + box.center;
				float near = 0, far = float.MaxValue;
				float[] o = { origin.x, origin.y, origin.z }, d = { direction.x, direction.y, direction.z }, mid = { c.x, c.y, c.z }, half = { box.size.x / 2, box.size.y / 2, box.size.z / 2 };
				for (int i = 0; i < 3 && near <= far; i++) {
					if (Math.Abs(d[i]) < 1e-6) { if (Math.Abs(o[i] - mid[i]) > half[i]) near = float.MaxValue; continue; }
					float t1 = (mid[i] - half[i] - o[i]) / d[i], t2 = (mid[i] + half[i] - o[i]) / d[i];
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
				}
				if (near <= far && near < hit.distance) hit = new RaycastHit { collider = box, distance = near };
			}
			return hit.collider != null;
		}
	}
}
