/*
 * A TreeParticles variant that takes its baked curve from a ChildBasedBezierCurve component.
 */
using UnityEngine;

using AnimationKlamotte;

public class GrassParticles : TreeParticles {
    public ChildBasedBezierCurve childBasedCurveContainer;
    
    protected override void _BakeCurve () {
        _bakedCurve = childBasedCurveContainer.bakedCurve;
    }
}
