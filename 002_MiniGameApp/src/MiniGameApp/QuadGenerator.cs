/*
 * Builds a mesh at start from the listed vertices, triangles and UVs, first generating a 10-by-6
 * quad when asked to. It can also scroll the material's texture vertically while the mini-game is
 * not paused.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MiniGameApp{
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class QuadGenerator : MonoBehaviour {

    public bool GenerateGenericQuadOnStart;
    public List<Vector3> Vertices;
    public List<int> Triangles;
    public List<Vector2> UV;

    public bool isScroll;
    Mesh mesh;

    public float scrollTime = 5;


    void Start () {

        mesh = GetComponent<MeshFilter>().mesh;

        // Generates only when the vertex list is empty, so vertices entered in the inspector are
        // kept.
        if (GenerateGenericQuadOnStart && Vertices.Count == 0)
        {
            float x = transform.position.x;
            float y = 0;
            float z = transform.position.z;
            
            Vertices.Add(new Vector3(x - 5f, y + 6f, z));
            Vertices.Add(new Vector3(x + 5f, y + 6f, z));
            Vertices.Add(new Vector3(x + 5f, y ,z));
            Vertices.Add(new Vector3(x - 5f, y, z));

            UV.Add(new Vector2(0f, 1f));
            UV.Add(new Vector2(1f, 1f));
            UV.Add(new Vector2(1f, 0f));
            UV.Add(new Vector2(0f, 0f));

            // Two triangles split the quad along the diagonal between top-right and bottom-left.
            Triangles.Add(0);
            Triangles.Add(1);
            Triangles.Add(3);

            Triangles.Add(1);
            Triangles.Add(2);
            Triangles.Add(3);
        }

        mesh.Clear();
        mesh.vertices = Vertices.ToArray();
        mesh.triangles = Triangles.ToArray();
        mesh.RecalculateNormals();
        mesh.Optimize();


        // Forces the v coordinate of the first four UVs to top, top, bottom, bottom while keeping
        // u, so UV needs at least four entries.
        UV[0] = new Vector2(UV[0].x, 1);
        UV[1] = new Vector2(UV[1].x,1);
        UV[2] = new Vector2(UV[2].x,0);
        UV[3] = new Vector2(UV[3].x,0);
        mesh.uv = UV.ToArray();

    }


    void UpdateUVs(float val)
    {
        GetComponent<MeshRenderer>().material.mainTextureOffset = new Vector2(GetComponent<MeshRenderer>().material.mainTextureOffset.x, -val);
    }
    void Update()
    {
        if (isScroll && !MiniGameScene.instance.IsPause)
        {
            // With scrollTime 5, at 7 seconds the value is 0.4 and the offset -0.4; it wraps back
            // to 0 every 5 seconds.
            UpdateUVs(Mathf.Clamp01((Time.time % (scrollTime)) / scrollTime));
        }
    }
}
}
