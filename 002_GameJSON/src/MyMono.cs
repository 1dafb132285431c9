/*
 * Caches this object's GameObject, Transform, Renderer, shared material, mesh and world-space
 * width in Awake. A Renderer is required or Awake throws; mesh stays null without a MeshFilter.
 */
using UnityEngine;

public class MyMono : iMonoBehaviour
{
    public GameObject myGO { get; private set; }
    public Transform myT { get; private set; }
    public Material mat { get; private set; } public Mesh mesh { get; private set; }
    public Renderer myR { get; private set; }
    public float width { get; private set; }

    void Awake()
    {
        myGO = base.gameObject;
        myR = renderer;
        myT = transform;
        mat = myR.sharedMaterial;
        MeshFilter meshFilter = myGO.GetComponent<MeshFilter>();
        // Reading MeshFilter.mesh gives this object its own mesh instance rather than the shared
        // asset.
        if (meshFilter != null) mesh = meshFilter.mesh;
        width = myR.bounds.size.x;
    }
}
