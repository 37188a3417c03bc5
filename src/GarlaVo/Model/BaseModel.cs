/*
 * Gives every model JSON conversion through Newtonsoft.Json: indented serialization of the
 * instance and generic deserialization into any type.
 */
using Newtonsoft.Json;

namespace GarlaVo.Model
{
    public class BaseModel
    {
        public string ToJson()
        {
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        public static T ToSerializableClass<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

    }
}
