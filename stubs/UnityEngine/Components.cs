// Stand-in for Unity's built-in components the game uses: UnityEngine.Camera, Canvas, CanvasGroup, AudioSource, AudioListener, Animation, AnimationState, Animator, ParticleSystem, Renderer, MeshRenderer, Rigidbody2D. Plain components that hold their state; a Rigidbody2D moves by its velocity.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public RenderTexture targetTexture { get; set; }

		public float depth { get; set; }

		// The first enabled camera tagged "MainCamera".
		public static Camera main
		{
			get
			{
				return (Camera)FindObjectsOfType(typeof(Camera)).FirstOrDefault(c => ((Camera)c).enabled && ((Camera)c).CompareTag("MainCamera"));
			}
		}

		// Only set while a camera renders; nothing renders here.
		public static Camera current
		{
			get { return null; }
		}

		public void Render()
		{
		}

		// Screen pixels map one to one onto world units in front of the camera.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 p = transform.position;
			return new Vector3(p.x + position.x - Screen.width / 2f, p.y + position.y - Screen.height / 2f, p.z + position.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
		}
	}

	public sealed class Canvas : Behaviour
	{
	}

	public sealed class CanvasGroup : Behaviour
	{
		public CanvasGroup()
		{
			alpha = 1f;
			blocksRaycasts = true;
			interactable = true;
		}

		public float alpha { get; set; }

		public bool blocksRaycasts { get; set; }

		internal bool interactable { get; set; }
	}

	public sealed class AudioSource : Behaviour
	{
		bool playing;
		float startAt;

		public AudioSource()
		{
			volume = 1f;
		}

		public AudioClip clip { get; set; }

		public float volume { get; set; }

		public bool mute { get; set; }

		public bool loop { get; set; }

		// Playing from the call until Stop, or until the clip's length has passed after the delay.
		public bool isPlaying
		{
			get { return playing && (loop || Time.time <= startAt + (clip == null ? 0f : clip.length)); }
		}

		public void Play()
		{
			PlayDelayed(0f);
		}

		public void PlayDelayed(float delay)
		{
			playing = true;
			startAt = Time.time + delay;
		}

		public void Stop()
		{
			playing = false;
		}
	}

	public sealed class AudioListener : Behaviour
	{
	}

	public sealed class AnimationState
	{
		public AnimationState()
		{
			speed = 1f;
		}

		public string name { get; internal set; }

		public float speed { get; set; }
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		bool playing;

		// A blank animation: it plays from Play() until Stop().
		public bool isPlaying
		{
			get { return playing; }
		}

		public AnimationState this[string name]
		{
			get
			{
				AnimationState state;
				if (!states.TryGetValue(name, out state))
				{
					state = new AnimationState { name = name };
					states[name] = state;
				}
				return state;
			}
		}

		public bool Play()
		{
			playing = true;
			return true;
		}

		public void Rewind()
		{
		}

		public void Stop()
		{
			playing = false;
		}

		public IEnumerator GetEnumerator()
		{
			return states.Values.ToList().GetEnumerator();
		}
	}

	public class Animator : Behaviour
	{
	}

	public sealed class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }

		public bool isPaused { get; private set; }

		public void Play()
		{
			isPlaying = true;
			isPaused = false;
		}

		public void Pause()
		{
			isPaused = true;
		}

		public void Stop()
		{
			isPlaying = false;
			isPaused = false;
		}
	}

	public class Renderer : Component
	{
		public Renderer()
		{
			enabled = true;
		}

		public bool enabled { get; set; }

		public string sortingLayerName { get; set; }

		public int sortingOrder { get; set; }
	}

	public class MeshRenderer : Renderer
	{
	}

	public sealed class Rigidbody2D : Component
	{
		public Vector2 velocity { get; set; }

		// A force of one unit for one frame changes the velocity by the step (mass 1).
		public void AddForce(Vector2 force)
		{
			velocity = velocity + force * Time.fixedDeltaTime;
		}

		// The physics step before each frame's Update: every body on an active object moves by its velocity
		// (no gravity, nothing to collide with).
		internal static void Simulate(float step)
		{
			foreach (Rigidbody2D body in FindObjectsOfType(typeof(Rigidbody2D)))
			{
				body.transform.position += new Vector3(body.velocity.x, body.velocity.y, 0f) * step;
			}
		}
	}
}
