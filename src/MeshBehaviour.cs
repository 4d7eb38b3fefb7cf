using UnityEngine;

/// <summary>
/// Base of a component that builds its own mesh, textured with its Sprite's texture. The mesh is made
/// and built when the component comes alive, and rebuilt by OnValidate.
/// </summary>
public abstract class MeshBehaviour : MonoBehaviour
{
    [SerializeField]
    private Sprite _sprite;

    protected Mesh _mesh;

    public Sprite Sprite
    {
        get { return _sprite; }
        set { _sprite = value; }
    }

    protected virtual void Awake()
    {
        _mesh = new Mesh();
        GetComponent<MeshFilter>().mesh = _mesh;
        OnValidate();
    }

    protected virtual void OnValidate()
    {
        Renderer renderer = GetComponent<Renderer>();

        if ((renderer != null) && (_sprite != null))
            renderer.SetTexture(_sprite.texture);

        if (_mesh != null)
            OnUpdate();
    }

    protected abstract void OnUpdate();

    protected void UpdateMesh(Vector3[] vertices, int[] triangles, Vector2[] uvs)
    {
        _mesh.Clear();
        _mesh.vertices = vertices;
        _mesh.triangles = triangles;
        _mesh.uv = uvs;
    }
}
