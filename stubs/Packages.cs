// Part of the stand-in for the packages the scripts import: TextMesh Pro (TMPro), the post-processing
// stack (UnityEngine.Rendering.PostProcessing), Curved World (VacuumShaders.CurvedWorld), and the
// UnityEngine.UI namespace (imported by a script, nothing of it used).
using System.Collections.Generic;
using UnityEngine;

namespace TMPro
{
	public class TextMeshPro : Behaviour
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
	}
}

namespace UnityEngine.UI
{
	internal static class Namespace { }
}

namespace UnityEngine.Rendering.PostProcessing
{
	public class ParameterOverride<T> { public T value; public ParameterOverride(T value) { this.value = value; } }
	public sealed class FloatParameter : ParameterOverride<float> { public FloatParameter(float value) : base(value) { } }

	public class PostProcessEffectSettings : Object { }

	public sealed class DepthOfField : PostProcessEffectSettings
	{
		public FloatParameter focusDistance = new FloatParameter(10f);
		public FloatParameter focalLength = new FloatParameter(50f);
	}

	public sealed class PostProcessProfile : Object
	{
		readonly List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();

		/// <summary>
		/// Adding a type that is already present appends a second entry in this stub, whereas the
		/// post-processing stack's AddSettings throws InvalidOperationException; TryGetSettings
		/// then finds only the first.
		/// </summary>
		public T AddSettings<T>() where T : PostProcessEffectSettings, new() { var s = new T(); settings.Add(s); return s; }

		public bool TryGetSettings<T>(out T outSetting) where T : PostProcessEffectSettings
		{
			foreach (var s in settings) if (s is T t) { outSetting = t; return true; }
			outSetting = null;
			return false;
		}
	}

	public sealed class PostProcessVolume : MonoBehaviour
	{
		public float weight = 1f;
		public PostProcessProfile profile;
	}
}

namespace VacuumShaders.CurvedWorld
{
	public class CurvedWorld_Controller : MonoBehaviour
	{
		public float _V_CW_Bend_Size;
		public float _V_CW_Bias_Size;
	}
}
