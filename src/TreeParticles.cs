using UnityEngine;

using AnimationKlamotte;

/// <summary>
/// Puts one particle at each point of a baked curve, by default the ChildBasedBezierCurve on this
/// object.
/// </summary>
[RequireComponent(typeof(ParticleSystem))]
public class TreeParticles : UEditorBase {
    protected PolyLine _bakedCurve;
    
    protected virtual void _BakeCurve () {
        _bakedCurve = GetComponent<ChildBasedBezierCurve>().bakedCurve;
    }
    protected override void _Init () {
        _BakeCurve();
        ParticleSystem.Particle[] particles = new ParticleSystem.Particle[_bakedCurve.Length];
        for (int i = 0; i < particles.Length; i++) {
            particles[i].position = new Vector3(_bakedCurve[i][0], _bakedCurve[i][1], _bakedCurve[i][2]);
        }
        GetComponent<ParticleSystem>().SetParticles(particles, particles.Length);
    }
}
