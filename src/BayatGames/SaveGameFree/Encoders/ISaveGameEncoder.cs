namespace BayatGames.SaveGameFree.Encoders
{

    /// <summary>
    /// Defines an interface to create encoders that can be used to encode strings.
    /// </summary>
    /// <seealso cref="SaveGame"/>
    public interface ISaveGameEncoder
    {

        /// <summary>
        /// Encode the specified value using the specified password.
        /// </summary>
        /// <param name="input">Value to encode.</param>
        /// <param name="password">Password.</param>
        string Encode(string input, string password);

        /// <summary>
        /// Decode the specified value using the specified password.
        /// </summary>
        /// <param name="input">Value to decode.</param>
        /// <param name="password">Password.</param>
        string Decode(string input, string password);

    }

}
