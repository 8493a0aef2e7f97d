/*
 * Two ad orientations with explicit values: Vertical is 0 and Horizontal is 1.
 */
namespace ByteDance.Union
{
    public enum AdOrientation
    {
        Vertical = 0,
        Horizontal = 1,
    }
}
