/*
 * Digs into ground meshes. While the component is enabled and canDeform is set, every trigger stay
 * in a collider tagged Ground lowers the vertices of that collider's mesh that lie within
 * radius (measured on the horizontal plane, in world space) down to this object's height; vertices
 * already lower are kept. ScoopDeform does the same once, on the ground last touched. A
 * MeshCollider on the ground gets the changed mesh as well.
 */
using UnityEngine;

public class Deformer : MonoBehaviour
{
    public bool canDeform = true;
    public float radius = 1.5f;

    private Collider ground;

    private void OnTriggerStay(Collider other)
    {
        if (!other.CompareTag("Ground"))
            return;

        ground = other;

        // Trigger messages also reach disabled components, so the switch is checked here.
        if (enabled && canDeform)
        {
            Deform(other);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other == ground)
        {
            ground = null;
        }
    }

    public void ScoopDeform()
    {
        if (ground != null)
        {
            Deform(ground);
        }
    }

    private void Deform(Collider groundCollider)
    {
        MeshFilter filter = groundCollider.GetComponent<MeshFilter>();
        if (filter == null)
            return;

        Mesh mesh = filter.mesh;
        Transform groundTransform = groundCollider.transform;
        Vector3 center = transform.position;
        float height = center.y;
        float sqrRadius = radius * radius;

        Vector3[] vertices = mesh.vertices;
        bool changed = false;
        for (int i = 0; i < vertices.Length; i++)
        {
            Vector3 world = groundTransform.TransformPoint(vertices[i]);
            float dx = world.x - center.x;
            float dz = world.z - center.z;
            if (dx * dx + dz * dz <= sqrRadius && world.y > height)
            {
                world.y = height;
                vertices[i] = groundTransform.InverseTransformPoint(world);
                changed = true;
            }
        }

        if (!changed)
            return;

        mesh.vertices = vertices;
        mesh.RecalculateBounds();

        MeshCollider meshCollider = groundCollider.GetComponent<MeshCollider>();
        if (meshCollider != null)
        {
            meshCollider.sharedMesh = null;
            meshCollider.sharedMesh = mesh;
        }
    }
}
