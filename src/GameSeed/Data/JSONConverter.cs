using Newtonsoft.Json;

namespace GameSeed.Data
{
    /// <summary>Base of the game's JSON converters (one per server): server data to objects and back.</summary>
    public class JSONConverter
    {
        /// <summary>The JSON text as T; null or empty text: default(T).</summary>
        public T ConvertTo<T>(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return default(T);
            }
            return JsonConvert.DeserializeObject<T>(json);
        }

        /// <summary>The object as JSON text (the data of an outgoing command).</summary>
        public string ConvertFrom(object data)
        {
            return JsonConvert.SerializeObject(data);
        }
    }
}
