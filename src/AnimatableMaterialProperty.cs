/*
 * Writes one stored value onto a named property of a material each time Update runs. propertyType
 * picks both which value field is read and which Material setter is called, so the other value
 * fields are ignored.
 */
using UnityEngine;

using AnimationKlamotte;

public class AnimatableMaterialProperty : UEditorBase {

	public Material sourceMaterial;
	public string propertyName;
	public MaterialPropertyType propertyType = MaterialPropertyType.Color;

	public Color colorValue;
	public float floatValue = 0.0f;
	public Vector2 offsetValue = Vector2.zero;
	public Vector2 scaleValue;
	public Vector4 vec4Value = Vector4.zero;
	public RenderTexture tex2dValue = null;

	/// <summary>
	/// Color is 0 and the rest follow in declared order, so Texture2D is 5.
	/// </summary>
	public enum MaterialPropertyType { 
		Color = 0,
		Float,
		Offset,
		Scale,
		Vector4,
		Texture2D
		}
		
	/// <summary>
	/// Writes on every call, whether or not the value changed. Offset and Scale use the texture
	/// offset and scale setters, not a vector property.
	/// </summary>
	override protected void Update() {
		switch (propertyType) {
			case MaterialPropertyType.Color:
				sourceMaterial.SetColor(propertyName, colorValue);
				break;
			case MaterialPropertyType.Float:
				sourceMaterial.SetFloat(propertyName, floatValue);
				break;
			case MaterialPropertyType.Offset:
				sourceMaterial.SetTextureOffset(propertyName, offsetValue);
				break;
			case MaterialPropertyType.Scale:
				sourceMaterial.SetTextureScale(propertyName, scaleValue);
				break;
			case MaterialPropertyType.Vector4:
				sourceMaterial.SetVector(propertyName, vec4Value);
				break;
			case MaterialPropertyType.Texture2D:
				sourceMaterial.SetTexture(propertyName, tex2dValue);
				break;
		}
	}
	
}
