/*
 * Turns a Vector2D into a JSON object with X and Y members and back; CanConvert claims both the
 * plain and the nullable type.
 */
using System;
using BellaFen.Algebra;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UniversalPlantViewerShared.Json.Converter
{
    /// <summary>
    /// The Vector2D converter that Bounds2DConverter needs on its serializer: writes upper-case X
    /// and Y, as Vector3DConverter does; reading accepts any case.
    /// </summary>
    public class Vector2DConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            Vector2D vector2D = (Vector2D) value;
            new JObject { ["X"] = vector2D.X, ["Y"] = vector2D.Y }.WriteTo(writer);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A JSON null token returns null before any object is loaded.
            if (reader.TokenType == JsonToken.Null) return null;

            JObject item = JObject.Load(reader);
            // GetValue gives null when a member is absent, so a missing X or Y throws here rather
            // than reading as 0.
            return new Vector2D(
                item.GetValue("X", StringComparison.OrdinalIgnoreCase).ToObject<double>(),
                item.GetValue("Y", StringComparison.OrdinalIgnoreCase).ToObject<double>());
        }

        public override bool CanConvert(Type objectType)
        {
            // Vector2D? is listed as well, so nullable members are also routed through this
            // converter.
            return objectType == typeof(Vector2D) || objectType == typeof(Vector2D?);
        }
    }
}
