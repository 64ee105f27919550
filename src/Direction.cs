/*
 * Two travel directions along a path; Forward is value 0 and therefore the default.
 */
namespace Railways
{
    public enum Direction { Forward, Backward }
}
