/*
 * A rectangular jelly block drawn as a generated mesh, with one quad per cell and a collider
 * fitted to the mesh bounds. The mesh is centred on the transform and is larger than the covered
 * cells by overSize in each direction. In edit mode Awake builds it straight away. At runtime Init
 * builds it again whenever atlas, position or size change, releasing the previous mesh first.
 * SetPosition places the transform at the centre of the covered cells.
 */
using UnityEngine;
[ExecuteInEditMode]
[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer), typeof(BoxCollider2D))]
public class LevelItemJelly : LevelItem {
    public const int segments = 1;

    [SerializeField]
    float overSize = DashAtlas.gridSize * 0.5f;
    [SerializeField]
    int sortingOrder;

    MeshFilter meshFilter;
    MeshRenderer renderer;
    BoxCollider2D collider;

    void Awake()
    {
        collider = GetComponent<BoxCollider2D>();
        renderer = GetComponent<MeshRenderer>();
        renderer.sortingOrder = sortingOrder;
        meshFilter = GetComponent<MeshFilter>();
        // At runtime the mesh comes from Init, once width and height are known.
        if (!Application.isPlaying)
        {
            meshFilter.mesh = Generate();
        }
    }

    Mesh Generate()
    {
        int segmentsW = width;
        int segmentsH = height;
        // The mesh spans width cells plus overSize, so each of the width quads gets an equal share
        // of the extra.
        float meshWidth = width * DashAtlas.gridSize + overSize;
        float meshHeight = height * DashAtlas.gridSize + overSize;
        float quadWidth = meshWidth / segmentsW;
        float quadheight = meshHeight / segmentsH;
        float scaleX = 1f;
        float scaleY = 1f;
        float startX = -(meshWidth) * 0.5f;
        float startY = -(meshHeight) * 0.5f;
        // verticies
        Vector3[] vertices = new Vector3[(segmentsW + 1) * (segmentsH + 1)];
        Vector2[] uv = new Vector2[vertices.Length];
        Vector2[] uv2 = new Vector2[vertices.Length];
        int verId = 0;
        for (int y = 0; y <= segmentsH; y++)
        {
            for (int x = 0; x <= segmentsW; x++)
            {
                vertices[verId] = new Vector3(startX + (x * quadWidth),
                                              startY + (y * quadheight));
                // uv counts cells, running from 0 to width across and 0 to height up.
                uv[verId] = new Vector2(x * scaleX,y * scaleY);
                // Every vertex carries the full block size in cells in uv2.
                uv2[verId] = new Vector2(width, height);
                verId++;
            }
        }

        // quad indices
        int[] triangles = new int[(segmentsW * segmentsH) * 6];
        int trisId = 0;
        int verTrisId = 0;
        for (int row = 0; row < segmentsH; row++)
        {

            for (int col = 0; col < segmentsW; col++)
            {

                // Each quad makes triangles (v, v+W+1, v+1) and (v+1, v+W+1, v+W+2); for width 2,
                // the first quad uses 0,3,1 and 1,3,4.
                triangles[trisId + 0] = verTrisId;
                triangles[trisId + 3] = triangles[trisId + 2] = verTrisId + 1;
                triangles[trisId + 4] = triangles[trisId + 1] = verTrisId + (segmentsW + 1);
                triangles[trisId + 5] = verTrisId + (segmentsW + 1) + 1;

                trisId += 6;
                verTrisId += 1;
            }
            // Each row has segmentsW + 1 vertices, so the last vertex in the row is skipped before
            // the next row starts.
            verTrisId += 1;
        }
        // mesh
        Mesh mesh = new Mesh();
        mesh.vertices = vertices;
        mesh.uv = uv;
        mesh.uv2 = uv2;
        mesh.SetIndices(triangles, MeshTopology.Triangles, 0);
        mesh.RecalculateBounds();

        // Generate writes the collider, so Awake must fetch the collider before calling it.
        collider.size = mesh.bounds.size;
        collider.offset = mesh.bounds.center;

        return mesh;
    }

    public override void Init(DashAtlas atlas, int x, int y, int w, int h)
    {
        if (IsNeedInitialise(atlas, x, y, w, h))
        {
            base.Init(atlas, x, y, w, h);
            // The mesh of the former size is released before its replacement is built.
            Destroy(meshFilter.mesh);
            meshFilter.mesh = Generate();
        }
    }

    public override void SetPosition(int x, int y)
    {
        base.SetPosition(x, y);
        float offsetX = width * DashAtlas.gridSize * 0.5f;
        float offsetY = height * DashAtlas.gridSize * 0.5f;
        // The mesh is centred on the transform, so the centre of the covered area is the corner
        // plus half the extent: for width 2 it is map_x * gridSize + gridSize.
        transform.localPosition = new Vector3(offsetX + map_x * DashAtlas.gridSize, offsetY + map_y * DashAtlas.gridSize, 0);
    }


    public override ItemType Type { get { return ItemType.Jelly; } }

}
