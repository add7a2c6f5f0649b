/*
 * Gives camera image effects a material built lazily from shader. The material is null when the
 * shader is missing or unsupported, and creation is retried on each access until it succeeds.
 */
using UnityEngine;
[ExecuteInEditMode] [RequireComponent(typeof(Camera))]
public class PostEffectBase : MonoBehaviour {
	public Shader shader;

	private Material _material;
	public Material _Material {
		get {
			if (_material == null) {
				_material = GenerateMaterial (shader);						
			}
			

			return _material;
		}
	}

	protected Material GenerateMaterial(Shader shader){
		if (shader == null) {
			return null;
		}

		if (!shader.isSupported) {
			return null;
		}

		Material m = new Material (shader);
		// DontSave keeps the runtime material out of saved scenes.
		m.hideFlags = HideFlags.DontSave;
		if (m) {
			return m;
		} else {
			return null;
		}


	}


}
