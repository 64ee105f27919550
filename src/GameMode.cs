/*
 * The two game modes; Timed is 0 and is the default when nothing is saved.
 */
namespace Railways
{
    public enum GameMode { Timed, Endless }
}
