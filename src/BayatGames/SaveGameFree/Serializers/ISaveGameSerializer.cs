using System.IO;
using System.Text;

namespace BayatGames.SaveGameFree.Serializers
{

    /// <summary>
    /// Defines an interface to create serializers that can be used to serialize and deserialize objects.
    /// </summary>
    /// <seealso cref="SaveGame"/>
    public interface ISaveGameSerializer
    {

        /// <summary>
        /// Serializes the object and writes to the stream.
        /// </summary>
        /// <typeparam name="T">The type of object to serialize.</typeparam>
        /// <param name="obj">the object to serialize.</param>
        /// <param name="stream">The stream to write.</param>
        void Serialize<T>(T obj, Stream stream, Encoding encoding);

        /// <summary>
        /// Deserializes the object from the stream.
        /// </summary>
        /// <typeparam name="T">The type of object to deserialize.</typeparam>
        /// <param name="stream">The stream to read.</param>
        /// <returns>The deserialized object.</returns>
        T Deserialize<T>(Stream stream, Encoding encoding);

    }

}
