/*
 * Two vertical sides, top and bottom, used by the passenger system.
 */
namespace Railways.PassengerSystem
{
    public enum VerticalDirection { Top, Bottom }
}
