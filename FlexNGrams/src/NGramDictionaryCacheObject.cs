/*
 * Wraps a string-to-int n-gram dictionary and its total n-gram count for caching. Static helpers
 * turn any object into DataContractSerializer XML bytes and back. All state is fixed in the
 * constructor and held in readonly fields, so an instance never changes after creation.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;

namespace FlexNGrams
{
    public class NGramDictionaryCacheObject
    {
        private readonly bool isCompressed; 
        private readonly Dictionary<string, int> ngramDictionary = null;
        private readonly byte[] lz4EncodedDictionary = null;
        /// <summary>
        /// Set from ngramCount whatever useCompression is, and readable only inside the assembly.
        /// </summary>
        internal readonly long TotalNgramCount;

        public NGramDictionaryCacheObject(Dictionary<string, int> dictionary, long ngramCount, bool useCompression = false)
        {
            if (useCompression) { this.isCompressed = true; }
            else
            {
                this.ngramDictionary = dictionary;
            }
            this.TotalNgramCount = ngramCount;
        }

        /// <summary>
        /// When built without compression, returns the same dictionary instance passed to the
        /// constructor, so callers share it.
        /// </summary>
        internal Dictionary<string, int> NGramDictionary
        {
            get
            {
                return ngramDictionary;
            }
        }

        private static byte[] ZeroFormatterSerialize(Dictionary<string, int> dictionary)
        {
            using (var outputStream = new MemoryStream())
            {
                return new byte[0];
            }
        }

        private static Dictionary<string, int> ZeroFormatterDeserialize(byte[] data)
        {
            return new Dictionary<string, int>();
        }

        private static byte[] MsgPackSerialize(Dictionary<string, int> dictionary)
        {
            return new byte[0];
        }

        private static Dictionary<string, int> MsgPackDeserialize(byte[] data)
        {
            return new Dictionary<string, int>();
        }

        private static byte[] MessagePackSerialize(Dictionary<string, int> dictionary)
        {
            using (var outputStream = new MemoryStream())
            {
                return outputStream.ToArray();
            }
        }

        private static Dictionary<string, int> MessagePackDeserialize(byte[] data)
        {
            return new Dictionary<string, int>();
        }



        public static byte[] Serialize(object obj)
        {
            using (var ms = new MemoryStream())
            {
                // Uses the runtime type so members of derived types are written; a null obj falls
                // back to a serializer for object.
                DataContractSerializer serializer = new DataContractSerializer(obj == null ? typeof(object) : obj.GetType());
                serializer.WriteObject(ms, obj);
                // ToArray copies only the written bytes, so the result can go straight to
                // Deserialize.
                return ms.ToArray();
            }
        }
        public static T Deserialize<T>(byte[] data)
        {
            using (var ms = new MemoryStream(data))
            {
                // T must match the type used in Serialize, because the serializer checks the root
                // element name and namespace and throws on a mismatch.
                DataContractSerializer serializer = new DataContractSerializer(typeof(T));
                return (T)serializer.ReadObject(ms);
            }
        }
    }
}
