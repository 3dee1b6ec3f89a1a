/*
 * Point-order orientation in Poly2Tri: clockwise, counterclockwise, or collinear.
 */
namespace Poly2Tri
{
    public enum Orientation
    {
        CW, CCW, Collinear
    }
}
