// Stand-in for Meshinator (mesh deformation and fracture on impact): holds the impact settings the
// game gives it; the mesh is left as it is.
using UnityEngine;

public class Meshinator : MonoBehaviour
{
    public enum CacheOptions { CacheOnLoad }
    public enum ImpactShapes { FlatImpact }
    public enum ImpactTypes { Fracture }

    public CacheOptions m_CacheOption;
    public ImpactShapes m_ImpactShape;
    public ImpactTypes m_ImpactType;
    public float m_ForceResistance;
}
