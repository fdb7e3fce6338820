// Stand-in for what Unity draws and plays: renderers with bounds and visibility from the main camera,
// sprites on blank textures, text meshes, particle systems, animators, audio sources and clips.
// Nothing is drawn and no sound is made. Written for this project; not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture2D : Object
	{
		public Texture2D(int width, int height)
		{
		}
	}

	public class Sprite : Object
	{
		internal Vector3 size;

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			Sprite sprite = new Sprite();
			sprite.size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0);
			return sprite;
		}
	}

	public class Renderer : Component
	{
		bool isEnabled = true;

		public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
		public string sortingLayerName { get; set; }
		public int sortingOrder { get; set; }

		internal virtual Vector3 size { get { return Vector3.zero; } }

		public Bounds bounds { get { return new Bounds(transform.position, size); } }

		public bool isVisible {
			get {
				GameObject cameraObj = GameObject.FindGameObjectWithTag("MainCamera");
				if (!enabled || !gameObject.activeInHierarchy || cameraObj == null) {
					return false;
				}
				float halfHeight = cameraObj.camera.orthographicSize;
				float halfWidth = halfHeight * Screen.width / Screen.height;
				return bounds.overlaps(new Bounds(cameraObj.transform.position, new Vector3(halfWidth * 2, halfHeight * 2, 0)));
			}
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color = Color.white;

		internal override Vector3 size { get { return sprite == null ? Vector3.zero : sprite.size; } }
	}

	public class Camera : Behaviour
	{
		public float orthographicSize { get; set; }
	}

	public class TextMesh : Component
	{
		public string text { get; set; }
		public Color color { get; set; }
	}

	public class Animator : Behaviour
	{
	}

	public class ParticleSystem : Component
	{
		// how long one play of the stand-in's particles lasts
		const float DURATION = 0.5f;

		float playedAt;
		bool paused;

		public bool loop { get; set; }

		internal override void engineAwake()
		{
			Play();
		}

		public void Play()
		{
			if (!paused) {
				playedAt = Time.time;
			}
			paused = false;
		}

		public void Pause()
		{
			paused = true;
		}

		public bool IsAlive()
		{
			return paused || loop || Time.time - playedAt < DURATION;
		}
	}

	public class AudioClip : Object
	{
		public float length { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip.length = (float)lengthSamples / frequency;
			return clip;
		}
	}

	public class AudioListener : Behaviour
	{
	}

	public class AudioSource : Behaviour
	{
		// stand-in only: every clip PlayOneShot was asked to play
		public List<AudioClip> oneShots = new List<AudioClip>();

		public AudioClip clip { get; set; }
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
		}

		public void Pause()
		{
			isPlaying = false;
		}

		public void Stop()
		{
			isPlaying = false;
		}

		public void PlayOneShot(AudioClip clip)
		{
			oneShots.Add(clip);
		}
	}
}
