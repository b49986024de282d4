/*
 * Holds a PolyLine and a coordinate array as serialized fields.
 */
using UnityEngine;

namespace AnimationKlamotte {
    public class UPolyLine : UEditorBase {
        public PolyLine line;
        public Vector3[] coords;
    }
}
