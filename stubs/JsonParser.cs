// Stand-in for the old single-file System.Text.Json.JsonParser library, which no registry
// serves: the two calls Cactus makes, handed on to Newtonsoft.Json.
using System.IO;
using Newtonsoft.Json;

namespace System.Text.Json
{
    public class JsonParser
    {
        public T Parse<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        public T Parse<T>(Stream stream, Encoding encoding)
        {
            using (var reader = new StreamReader(stream, encoding))
                return Parse<T>(reader.ReadToEnd());
        }
    }
}
