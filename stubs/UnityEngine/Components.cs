// Stand-in for the Unity engine: the components that the scripts use, as plain data that the host sets.
using MathNet.Numerics.IntegralTransforms;

namespace UnityEngine {
	public class Transform : Component {
		Transform parentTransform;
		public Vector3 localPosition;
		internal Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);

		public Transform parent {
			get => parentTransform;
			set {
				Vector3 p = position;
				Quaternion r = rotation;
				parentTransform = value;
				position = p;
				rotation = r;
			}
		}

		public Vector3 position {
			get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
			set {
				if (Rejects(value.x + value.y + value.z)) return;
				localPosition = parent == null ? value : parent.rotation.Inverse() * (value - parent.position);
			}
		}

		public Quaternion rotation {
			get => parent == null ? localRotation : parent.rotation * localRotation;
			set {
				if (Rejects(value.x + value.y + value.z + value.w)) return;
				localRotation = parent == null ? value : parent.rotation.Inverse() * value;
			}
		}

		bool Rejects(float sum) {
			if (!float.IsNaN(sum)) return false;
			Debug.Log("Transform assign attempt for '" + gameObject.name + "' is not valid: NaN");
			return true;
		}

		public Vector3 localEulerAngles {
			get => localRotation.eulerAngles;
			set => localRotation = Quaternion.Euler(value.x, value.y, value.z);
		}

		public void Translate(float x, float y, float z, Space relativeTo = Space.Self) {
			position += relativeTo == Space.World ? new Vector3(x, y, z) : rotation * new Vector3(x, y, z);
		}
	}

	public enum Space { World, Self }

	/// <summary>
	/// Velocity, drag and centre of mass are only stored here: no physics step moves the body or
	/// slows it, unlike Unity's Rigidbody.
	/// </summary>
	public class Rigidbody : Component {
		public Vector3 velocity, centerOfMass;
		public float drag;
	}

	public class WheelCollider : Component {
		public float rpm, motorTorque, brakeTorque, steerAngle, mass = 1;
	}

	public struct WheelHit { }

	public class Camera : Behaviour {
		public float fieldOfView = 60;
		public Color backgroundColor;
	}

	public class Texture2D : Object { }

	public class Material {
		public Texture2D mainTexture;
	}

	public class Renderer : Component {
		public bool enabled = true;
		public Material material = new Material();
	}

	public class TextMesh : Component {
		public string text;
	}

	public class GUIText : Behaviour { }

	/// <summary>
	/// A clip counts as playing here from Play until another clip is played, whether or not it
	/// exists; Unity's Animation plays only clips it holds and stops them when they end.
	/// </summary>
	public class Animation : Behaviour {
		string playing;
		public void Play(string animation) => playing = animation;
		public bool IsPlaying(string animation) => playing == animation;
	}

	public enum FFTWindow { BlackmanHarris }

	public class AudioClip : Object {
		internal readonly float[] samples;
		internal readonly int frequency;
		public float length => (float)samples.Length / frequency;

		public AudioClip(float[] samples, int frequency) {
			this.samples = samples;
			this.frequency = frequency;
		}
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float pitch = 1;
		float playStart = float.NaN;

		public void Play() => playStart = Time.time;
		public void Stop() => playStart = float.NaN;

		public float[] GetSpectrumData(int numSamples, int channel, FFTWindow window) {
			System.Numerics.Complex[] x = new System.Numerics.Complex[2 * numSamples];
			if (clip != null && !float.IsNaN(playStart)) {
				double[] w = MathNet.Numerics.Window.BlackmanHarris(x.Length);
				int start = (int)((Time.time - playStart) * clip.frequency);
				for (int i = 0; i < x.Length && start + i < clip.samples.Length; i++)
					x[i] = clip.samples[start + i] * w[i];
			}
			Fourier.Forward(x, FourierOptions.Matlab);
			float[] spectrum = new float[numSamples];
			for (int i = 0; i < numSamples; i++) spectrum[i] = (float)(x[i].Magnitude / numSamples);
			return spectrum;
		}
	}
}
