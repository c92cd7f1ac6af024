// Stand-in for UnityEngine's assets and media (the Unity engine): TextAsset, Texture2D (real PNG size reading and
// encoding), AudioClip/AudioSource/AudioListener, Microphone (records silence), Mesh, Material, AnimationClip, colliders.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] data;
		public TextAsset(byte[] data) { this.data = data; }
		public string text
		{
			get
			{
				bool bom = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF;
				return bom ? Encoding.UTF8.GetString(data, 3, data.Length - 3) : Encoding.UTF8.GetString(data);
			}
		}
		public override string ToString() { return text; }
	}

	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public class Texture2D : Texture
	{
		byte[] png;     // the loaded PNG, given back by EncodeToPNG (pixels are not decoded)

		public Texture2D(int width, int height) { Resize(width, height); }
		void Resize(int w, int h) { width = w; height = h; png = null; }

		// reads the size from a PNG or JPEG header (no pixel decoding)
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24) return false;
			if (data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				Resize(BigEndian(data, 16), BigEndian(data, 20));
				png = data;
				return true;
			}
			// A JPEG gives only its size here, and png stays null, so a later EncodeToPNG returns
			// a white image. Unity would decode the JPEG and encode its real pixels.
			if (data[0] == 0xFF && data[1] == 0xD8)
				for (int i = 2; i + 9 < data.Length;)
				{
					if (data[i] != 0xFF) return false;
					int marker = data[i + 1], len = data[i + 2] << 8 | data[i + 3];
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
					{
						Resize(data[i + 7] << 8 | data[i + 8], data[i + 5] << 8 | data[i + 6]);
						return true;
					}
					i += 2 + len;
				}
			return false;
		}
		static int BigEndian(byte[] d, int o) { return d[o] << 24 | d[o + 1] << 16 | d[o + 2] << 8 | d[o + 3]; }

		public byte[] EncodeToPNG()
		{
			if (png != null) return png;
			MemoryStream raw = new MemoryStream();
			byte[] row = Enumerable.Repeat((byte)255, 1 + width * 4).ToArray();   // a blank (white) image of the texture's size
			row[0] = 0;
			for (int y = 0; y < height; y++) raw.Write(row, 0, row.Length);
			MemoryStream z = new MemoryStream();
			using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);
			MemoryStream o = new MemoryStream();
			o.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			byte[] ihdr = new byte[13];
			PutBigEndian(ihdr, 0, (uint)width); PutBigEndian(ihdr, 4, (uint)height);
			ihdr[8] = 8; ihdr[9] = 6;
			Chunk(o, "IHDR", ihdr);
			Chunk(o, "IDAT", z.ToArray());
			Chunk(o, "IEND", new byte[0]);
			return o.ToArray();
		}
		static void PutBigEndian(byte[] d, int o, uint v) { d[o] = (byte)(v >> 24); d[o + 1] = (byte)(v >> 16); d[o + 2] = (byte)(v >> 8); d[o + 3] = (byte)v; }
		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] b = new byte[12 + data.Length];
			PutBigEndian(b, 0, (uint)data.Length);
			Encoding.ASCII.GetBytes(type, 0, 4, b, 4);
			data.CopyTo(b, 8);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8 + data.Length; i++)
			{
				crc ^= b[i];
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			PutBigEndian(b, 8 + data.Length, ~crc);
			s.Write(b, 0, b.Length);
		}
	}

	public class AudioClip : Object
	{
		float[] data;
		public int samples { get; private set; }
		public int channels { get; private set; }
		int frequency;
		public float length { get { return frequency == 0 ? 0 : (float)samples / frequency; } }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
		{
			return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };
		}
		public bool GetData(float[] buffer, int offsetSamples)
		{
			Array.Copy(data, offsetSamples * channels, buffer, 0, Math.Min(buffer.Length, data.Length - offsetSamples * channels));
			return true;
		}
		public bool SetData(float[] buffer, int offsetSamples)
		{
			Array.Copy(buffer, 0, data, offsetSamples * channels, Math.Min(buffer.Length, data.Length - offsetSamples * channels));
			return true;
		}

		// 16-bit PCM WAV file
		internal static AudioClip FromWav(string name, byte[] b)
		{
			int channels = BitConverter.ToInt16(b, 22), rate = BitConverter.ToInt32(b, 24), pos = 12;
			while (pos + 8 <= b.Length && Encoding.ASCII.GetString(b, pos, 4) != "data") pos += 8 + BitConverter.ToInt32(b, pos + 4);
			int bytes = Math.Min(BitConverter.ToInt32(b, pos + 4), b.Length - pos - 8);
			AudioClip clip = Create(name, bytes / 2 / channels, channels, rate, false, false);
			for (int i = 0; i < clip.data.Length; i++) clip.data[i] = BitConverter.ToInt16(b, pos + 8 + i * 2) / 32768f;
			return clip;
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop;
		/// <summary>
		/// Play does nothing in this stub. Unity's AudioSource.Play starts playing the clip.
		/// </summary>
		public void Play() { }
	}

	public class AudioListener : Behaviour
	{
	}

	public static class Microphone
	{
		/// <summary>
		/// This stub always reports one fixed device name. Unity lists the recording devices the
		/// machine actually has.
		/// </summary>
		public static string[] devices { get { return new[] { "Microphone" }; } }
		public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
		{
			return AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false, false);
		}
		/// <summary>
		/// End is empty in this stub. In Unity it stops the recording on that device.
		/// </summary>
		public static void End(string deviceName) { }
	}

	public class Mesh : Object { }
	public class MeshFilter : Component { public Mesh mesh = new Mesh(); }
	public class Material : Object { }
	public class Renderer : Component { public Material material; }
	public class AnimationClip : Object { public float length; }

	public abstract class Collider : Component
	{
		/// <summary>
		/// In this stub enabled is a plain field that nothing reads. In Unity, Collider.enabled is
		/// a property that turns the collider on and off in physics.
		/// </summary>
		public bool enabled = true;
	}
	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
	}
}
