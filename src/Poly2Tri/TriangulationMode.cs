/*
 * Triangulation input modes, with DTSweep the only algorithm value declared.
 */
namespace Poly2Tri
{
    public enum TriangulationMode
    {
        Unconstrained, Constrained, Polygon
    }

    public enum TriangulationAlgorithm
    {
        DTSweep
    }
}
