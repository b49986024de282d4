/*
 * Builds a growing ribbon mesh along the player's path. Update adds a sample each time the player
 * moves away from the last one, and every sample widens sideways as it ages. Each sample owns
 * three vertices (left edge, center, right edge); the edges are rebuilt every frame from the
 * current width, and the center's vertex colour stores width times yScale. UVs map world x and z
 * onto an area the size of resolution, centered on the world origin.
 */
using UnityEngine;
using System.Collections.Generic;

public class GrowthMapCircle {
    public float spawnTime;
    public Vector3 origin;
    public Vector3 sidewards;

    public GrowthMapCircle (Vector3 inOrigin, Vector3 inSidewards) {
        spawnTime = Time.time;
        origin = inOrigin;
        sidewards = inSidewards;
    }
}

public class GrowthMapData : MonoBehaviour {
    public float spreadPower = 4;
    public float spreadSpeed = 0.5f;
    public float widthBias = 0;
    public float yScale = 0.1f;
    public float maxWidth = 128;
    
    public Transform player;
    public Vector2 resolution = new Vector2(1000, 1000);
    
    protected MeshFilter _filter;
    
    protected Mesh _outMesh;
    
    protected List<Vector3> _vertices = new List<Vector3>();
    protected List<int> _triangles = new List<int>();
    protected List<Vector2> _uv = new List<Vector2>();
    protected List<Color> _colors = new List<Color>();
    
    List<GrowthMapCircle> _samples = new List<GrowthMapCircle>();
    
    /// <summary>
    /// The mesh is made on the first call and kept, like the lists, so the next Update refills it
    /// with every sample.
    /// </summary>
    void _Init () {
        if (_outMesh == null)
            _outMesh = new Mesh();
        _filter = GetComponent<MeshFilter>();
        _filter.mesh = _outMesh;
    }
    void Awake () {
        _Init();
    }
    void Start () {
        _Init();
    }
    void OnEnable () {
        _Init();
    }
    void Update () {
        // The squared-distance threshold is 0.125, so a new sample needs about 0.35 units of
        // movement from the last one.
        if (_samples.Count == 0 || (_samples[_samples.Count - 1].origin - player.position).sqrMagnitude > 0.25f * 0.5f) {
            _samples.Add(new GrowthMapCircle(player.position, player.right));
            
            // Edge vertices start at zero and get their positions in the loop below, before the
            // mesh is assigned.
            _vertices.Add(Vector3.zero);
            _vertices.Add(_samples[_samples.Count - 1].origin);
            _vertices.Add(Vector3.zero);
            
            _uv.Add(Vector2.zero);
            // With resolution 1000, world x 0 maps to u 0.5 and world x 500 maps to u 1.
            _uv.Add(new Vector2(_samples[_samples.Count - 1].origin.x / resolution.x + 0.5f, _samples[_samples.Count - 1].origin.z / resolution.y + 0.5f));
            _uv.Add(Vector2.zero);
            
            _colors.Add(Color.black);
            _colors.Add(Color.black);
            _colors.Add(Color.black);
            
            
            // With n samples, the previous sample owns vertices 3n-6 to 3n-4 and the new one owns
            // 3n-3 to 3n-1; four triangles join them as two quads. For n = 2 these are (1,0,4),
            // (3,4,0), (2,1,4) and (4,5,2).
            if (_samples.Count > 1) {
                _triangles.Add(_samples.Count * 3 - 2 - 3);
                _triangles.Add(_samples.Count * 3 - 3 - 3);
                _triangles.Add(_samples.Count * 3 + 1 - 3);
                _triangles.Add(_samples.Count * 3 - 3);
                _triangles.Add(_samples.Count * 3 + 1 - 3);
                _triangles.Add(_samples.Count * 3 - 3 - 3);
                _triangles.Add(_samples.Count * 3 - 1 - 3);
                _triangles.Add(_samples.Count * 3 - 2 - 3);
                _triangles.Add(_samples.Count * 3 + 1 - 3);
                _triangles.Add(_samples.Count * 3 + 1 - 3);
                _triangles.Add(_samples.Count * 3 + 2 - 3);
                _triangles.Add(_samples.Count * 3 - 1 - 3);
            }
        }
        
        for (int i = 0; i < _samples.Count; i++) {
            // Width is age times spreadSpeed plus widthBias, raised to spreadPower and clamped to
            // widthBias..maxWidth; with the defaults, an age of 2 s gives 1^4 = 1.
            float tmpWidth = Mathf.Clamp(Mathf.Pow((Time.time - _samples[i].spawnTime) * spreadSpeed + widthBias, spreadPower), widthBias, maxWidth);
            _vertices[i * 3 + 0] = _samples[i].origin - _samples[i].sidewards * tmpWidth;
            _vertices[i * 3 + 2] = _samples[i].origin + _samples[i].sidewards * tmpWidth;
            
            _uv[i * 3 + 0] = new Vector2(_vertices[i * 3 + 0].x / resolution.x + 0.5f, _vertices[i * 3 + 0].z / resolution.y + 0.5f);
            _uv[i * 3 + 2] = new Vector2(_vertices[i * 3 + 2].x / resolution.x + 0.5f, _vertices[i * 3 + 2].z / resolution.y + 0.5f);
            
            // With width 1 and yScale 0.1, the center vertex becomes grey 0.1.
            _colors[i * 3 + 1] = new Color(tmpWidth * yScale, tmpWidth * yScale, tmpWidth * yScale);
        }
        
        // Triangles are cleared first, so vertices, UVs and colours are replaced before the
        // indices that use them are set again.
        _outMesh.triangles = new int[0];
        _outMesh.vertices = _vertices.ToArray();
        _outMesh.uv = _uv.ToArray();
        _outMesh.colors = _colors.ToArray();
        _outMesh.triangles = _triangles.ToArray();
    }
}
