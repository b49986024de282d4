/*
 * Declares an empty UEditorBase subclass that adds no members.
 */
using UnityEngine;

namespace AnimationKlamotte
{
	public class UAnimSequence : UEditorBase {
	}
}
