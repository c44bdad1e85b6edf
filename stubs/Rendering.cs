// Part of the stand-in for the Unity engine: Camera, renderers, Material, TextMesh (state only, no pixels).
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float aspect => Screen.width / (float)Screen.height;

		/// <summary>Screen pixels to world through an orthographic view of this camera
		/// (perspective cameras get the same mapping); z is the distance along the view.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float h = orthographicSize, w = h * aspect;
			var local = new Vector3((p.x / Screen.width * 2f - 1f) * w, (p.y / Screen.height * 2f - 1f) * h, p.z);
			return transform.position + transform.rotation * local;
		}
	}

	public class Material : Object
	{
		public Color color { get; set; } = Color.white;
		public Material() { }
		public Material(Material source) { name = source.name; color = source.color; }
	}

	public class Renderer : Component
	{
		bool isEnabled = true;
		public bool enabled { get => isEnabled; set => isEnabled = value; }
		bool ownMaterial;
		public Material sharedMaterial { get; set; }
		/// <summary>This renderer's own material: the shared one is copied on first read, as the engine does.</summary>
		public Material material
		{
			get { if (!ownMaterial && sharedMaterial != null) { sharedMaterial = new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" }; ownMaterial = true; } return sharedMaterial; }
			set { sharedMaterial = value; ownMaterial = true; }
		}
		/// <summary>World bounds of a blank unit-cube mesh under this transform.</summary>
		public Bounds bounds => Bounds.OfBox(transform, Vector3.zero, Vector3.one);
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Color color { get; set; } = Color.white;
	}

	public class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
	}
}
