using Newtonsoft.Json;

namespace GameSeed.Data
{
    /// <summary>游戏 JSON 转换器的基类（每个服务器一个）：服务器数据与对象互相转换。</summary>
    public class JSONConverter
    {
        /// <summary>JSON 文本转为 T；文本为 null 或空时为 default(T)。</summary>
        public T ConvertTo<T>(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return default(T);
            }
            return JsonConvert.DeserializeObject<T>(json);
        }

        /// <summary>对象转为 JSON 文本（发出命令的数据）。</summary>
        public string ConvertFrom(object data)
        {
            return JsonConvert.SerializeObject(data);
        }
    }
}
