/*
 * Names the four outcomes a level can end with.
 */
namespace Railways
{
    public enum LevelResult { Win, Crashed, TimeOut, Quit }
}
