namespace SecPlayerPrefs
{
    using System;
    using System.IO;
    using System.Text;
    using System.Xml;
    using System.Xml.Serialization;

    /// <summary>
    /// Secure data manager
    /// </summary>
    /// <typeparam name="T">Type of entity to serialize</typeparam>
    public class SecureDataManager<T> where T : new ()
    {
        /// <summary>
        /// The type to store
        /// </summary>
        private T stats;
        /// <summary>
        /// Used as the SecurePlayerPrefs key, not as a file path.
        /// </summary>
        private string key;
        /// <summary>
        /// Initializes a new instance of the <see cref="SecPlayerPrefs.SecureDataManager`1"/> class.
        /// </summary>
        /// <param name="filename">Filename where the data should be written to</param>
        public SecureDataManager(string filename)
        {
            this.key = filename;
            // Loaded once here; Get returns this instance, and Save does not replace it, so Get on
            // the same manager still returns what was loaded at construction.
            stats = Load();
        }

        /// <summary>
        /// Return the object you created
        /// </summary>
        /// <returns> An object of type T</returns>
        public T Get()
        {
            return this.stats;
        }

        /// <summary>
        /// Loads the specified data.
        /// </summary>
        /// <returns>Loads the specified data</returns>
        private T Load()
        {
            if (!SecurePlayerPrefs.HasKey(key))
            {
                // A missing key yields a default instance rather than null.
                return new T();
            }
            string xmlData = SecurePlayerPrefs.GetString(key);
            T stats = this.DeserializeObject(xmlData);
            return stats;
        }

        /// <summary>
        /// Saves the stats.
        /// </summary>
        /// <param name="stats">The stats.</param>
        public void Save (T stats) 
        {
            string xmlData = this.SerializeObject(stats);

            SecurePlayerPrefs.SetString(key, xmlData);
            SecurePlayerPrefs.Save();
        }
        
        /// <summary>
        /// Serialize an instance of class T to a string
        /// </summary>
        /// <param name="pObject">Instante to serialize</param>
        /// <returns>Serialized string</returns>
        private string SerializeObject(T pObject)
        {
            string serializedXML = null;
            MemoryStream memoryStream = new MemoryStream();
            XmlSerializer xs = new XmlSerializer(typeof(T));
            // Encoding.UTF8 makes the writer emit a byte order mark, so the stored string begins
            // with that character; StringToUTF8ByteArray turns it back into the same bytes, which
            // the reader accepts.
            XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
            xs.Serialize(xmlTextWriter, pObject);
            // BaseStream is the same memory stream; ToArray copies all written bytes regardless of
            // the stream position.
            memoryStream = (MemoryStream)xmlTextWriter.BaseStream;
            serializedXML = UTF8ByteArrayToString(memoryStream.ToArray());
            return serializedXML;
        }
 
        /// <summary>
        /// Deserialize an string to an instance of type T
        /// </summary>
        /// <param name="pXmlizedString">Serialized string to turn into an instance of type T</param>
        /// <returns>An instance representing the serialized string</returns>
        private T DeserializeObject(string pXmlizedString)
        {
            XmlSerializer xs = new XmlSerializer(typeof(T));
            MemoryStream memoryStream = new MemoryStream(StringToUTF8ByteArray(pXmlizedString));
            XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
            XmlReaderSettings readerSettings = new XmlReaderSettings();
            // With no resolver the reader fetches no external DTDs or entities while parsing the
            // stored string.
            readerSettings.XmlResolver = null;
            using (XmlReader xmlReader = XmlReader.Create(memoryStream, readerSettings))
            {
                // A stored string that is not valid XML for T makes Deserialize throw, and the
                // exception propagates out of the constructor.
                return (T)xs.Deserialize(xmlReader);
            }
        }
        
        /// <summary>
        /// UTF8s the byte array to string.
        /// </summary>
        /// <param name="characters">Array of bytes</param>
        /// <returns>Decoded string from array of bytes</returns>
        private static String UTF8ByteArrayToString(Byte[] characters)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            String constructedString = encoding.GetString(characters);
            return (constructedString);
        }
        
        /// <summary>
        /// Strings to UT f8 byte array.
        /// </summary>
        /// <param name="pXmlString">Xml string.</param>
        /// <returns>List of bytes that contains a string</returns>
        private static Byte[] StringToUTF8ByteArray(string pXmlString)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            Byte[] byteArray = encoding.GetBytes(pXmlString);
            return byteArray;
        }
    }
}
