/*
 * Seeks the main camera's AudioSource to a stored offset, taken from editor time when played from
 * the editor.
 */
using UnityEngine;
using AnimationKlamotte;

public class AudioOffset : UEditorBase {
	

    public float offset;
	
    public void OnPlayFromEditor() {
        offset = EditorTime.editorTime;
        Camera.main.GetComponent<AudioSource>().time = offset;
    }
    
    void Start() {
        if (!Application.isPlaying) {
            offset = 0;
        }
        Camera.main.GetComponent<AudioSource>().time = offset;
    }
}
