/*
 * Loads and saves one object of type T to a single file with BinaryFormatter. GetProfile returns a
 * fresh T when the file does not exist, and SaveProfile replaces the whole file with the
 * serialized object.
 */
#region Using

using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

#endregion

namespace Core
{
    public class ObjectFileStorage<T> where T : class, new()
    {
        private string storagePath;

        public ObjectFileStorage(string path)
        {
            storagePath = path;
        }

        public T GetProfile()
        {
            T data;
            if (File.Exists(storagePath))
            {
                BinaryFormatter bf = new BinaryFormatter();
                // The as cast yields null when the file holds an object of another type; errors
                // from reading or deserializing propagate to the caller.
                using (FileStream file = File.Open(storagePath, FileMode.Open))
                    data = bf.Deserialize(file) as T;
            }
            else
            {
                data = new T();
            }
            return data;
        }

        public void SaveProfile(T profile)
        {
            BinaryFormatter formatter = new BinaryFormatter();
            // File.Create truncates an existing file before writing.
            using (FileStream fileStream = File.Create(storagePath))
				formatter.Serialize(fileStream, profile);
        }

    }
}
