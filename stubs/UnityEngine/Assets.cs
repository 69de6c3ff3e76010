// Stand-in for the Unity engine (not the engine): sprites, textures, renderers, sound sources,
// bodies and terrain, as plain values; nothing is drawn or heard.
namespace UnityEngine
{
	public class Sprite : Object
	{
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { name = texture.name };
		}
	}

	public enum TextureFormat
	{
		RGB24
	}

	public class Texture2D : Object
	{
		public int width { get; private set; }
		public int height { get; private set; }

		public Texture2D(int width, int height, TextureFormat format, bool mipChain)
		{
			this.width = width;
			this.height = height;
		}

		/// <summary>There is no screen to read: the texture stays blank.</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
		}

		public void Apply()
		{
		}
	}

	/// <summary>Draws a sprite of one unit, sized by the object's scale.</summary>
	public class SpriteRenderer : Component
	{
		public Color color = new Color(1, 1, 1);

		public Bounds bounds
		{
			get { return new Bounds { size = transform.localScale }; }
		}
	}

	public class AudioSource : Behaviour
	{
		public bool mute;
		public float volume = 1;

		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}

	public enum RigidbodyConstraints
	{
		None = 0,
		FreezeAll = 126
	}

	/// <summary>EngineHost moves its transform by velocity each frame unless it is frozen.</summary>
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public RigidbodyConstraints constraints;
	}

	public class TerrainData : Object
	{
		public Vector3 size;
	}

	public class Terrain : Behaviour
	{
		public TerrainData terrainData = new TerrainData();
	}
}
