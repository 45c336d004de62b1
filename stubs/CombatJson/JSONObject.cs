// Stand-in for the CombatJson JSON plug-in (JSONObject), not rebuilt: a tree of values read and
// written with the runtime's System.Text.Json.
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace CombatJson
{
    public class JSONObject
    {
        public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

        public Type type = Type.NULL;
        public List<JSONObject> list = new List<JSONObject>();
        public List<string> keys = new List<string>();
        public string s;
        public float n;
        public bool b;

        public JSONObject()
        {
        }

        public JSONObject(string pJson)
        {
            using (JsonDocument lDocument = JsonDocument.Parse(pJson))
            {
                _Read(lDocument.RootElement);
            }
        }

        public bool HasField(string pName)
        {
            return keys.Contains(pName);
        }

        // null when the field is absent, as the plug-in does.
        public JSONObject GetField(string pName)
        {
            int lIndex = keys.IndexOf(pName);
            return lIndex < 0 ? null : list[lIndex];
        }

        public void AddField(string pName, string pValue)
        {
            type = Type.OBJECT;
            keys.Add(pName);
            list.Add(new JSONObject { type = pValue == null ? Type.NULL : Type.STRING, s = pValue });
        }

        public override string ToString()
        {
            using (MemoryStream lStream = new MemoryStream())
            {
                using (Utf8JsonWriter lWriter = new Utf8JsonWriter(lStream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                {
                    _Write(lWriter);
                }
                return Encoding.UTF8.GetString(lStream.ToArray());
            }
        }

        private void _Read(JsonElement pElement)
        {
            switch (pElement.ValueKind)
            {
                case JsonValueKind.Object:
                    type = Type.OBJECT;
                    foreach (JsonProperty lProperty in pElement.EnumerateObject())
                    {
                        keys.Add(lProperty.Name);
                        list.Add(_Child(lProperty.Value));
                    }
                    break;
                case JsonValueKind.Array:
                    type = Type.ARRAY;
                    foreach (JsonElement lItem in pElement.EnumerateArray())
                    {
                        list.Add(_Child(lItem));
                    }
                    break;
                case JsonValueKind.String: type = Type.STRING; s = pElement.GetString(); break;
                case JsonValueKind.Number: type = Type.NUMBER; n = pElement.GetSingle(); break;
                case JsonValueKind.True:
                case JsonValueKind.False: type = Type.BOOL; b = pElement.GetBoolean(); break;
            }
        }

        private static JSONObject _Child(JsonElement pElement)
        {
            JSONObject lChild = new JSONObject();
            lChild._Read(pElement);
            return lChild;
        }

        private void _Write(Utf8JsonWriter pWriter)
        {
            switch (type)
            {
                case Type.OBJECT:
                    pWriter.WriteStartObject();
                    for (int i = 0; i < list.Count; ++i)
                    {
                        pWriter.WritePropertyName(keys[i]);
                        list[i]._Write(pWriter);
                    }
                    pWriter.WriteEndObject();
                    break;
                case Type.ARRAY:
                    pWriter.WriteStartArray();
                    foreach (JSONObject lItem in list)
                    {
                        lItem._Write(pWriter);
                    }
                    pWriter.WriteEndArray();
                    break;
                case Type.STRING: pWriter.WriteStringValue(s); break;
                case Type.NUMBER: pWriter.WriteNumberValue(n); break;
                case Type.BOOL: pWriter.WriteBooleanValue(b); break;
                default: pWriter.WriteNullValue(); break;
            }
        }
    }
}
