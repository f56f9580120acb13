using UnityEngine;

namespace Caravan.Utilities
{
    /// <summary>
    /// Where the game keeps its files (saves and logs).
    /// </summary>
    public static class FileUtilities
    {
        /// <summary>
        /// The folder for the data the game writes, see <see cref="Application.persistentDataPath"/>.
        /// </summary>
        public static string PersistentDataPath
        {
            get { return Application.persistentDataPath; }
        }
    }
}
