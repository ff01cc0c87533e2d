/*
 * Holds a JSON object as a name-to-value dictionary and converts it both ways. Parse walks a
 * System.Text.Json document into nested ExpandoObject, ArrayList and primitive values.
 * ToJSONString turns nested objects and lists back into plain dictionaries and lists before
 * serializing. The indexer, HasMember and the enumerator all use the one dictionary, so members
 * that are read, written or listed come from the same store.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;

namespace CyroNor
{
    /// <summary>
    /// A JSON object with members added by name. A missing member reads as null; whole numbers
    /// parse as int, arrays as ArrayList and objects as ExpandoObject.
    /// </summary>
    public class ExpandoObject : IEnumerable<KeyValuePair<string, object>>
    {
        /// <summary>
        /// Keys are member names in their exact case. A JSON null is stored as a present key with a
        /// null value, so HasMember is true while the indexer returns null.
        /// </summary>
        private Dictionary<string, object> mMembers = new Dictionary<string, object>();

        public object this[string name]
        {
            get
            {
                object value;
                return mMembers.TryGetValue(name, out value) ? value : null;
            }
            set { mMembers[name] = value; }
        }

        public bool HasMember(string name)
        {
            return mMembers.ContainsKey(name);
        }

        public ExpandoObject Clone()
        {
            ExpandoObject copy = new ExpandoObject();
            // Only the dictionary's entries are copied. Nested ExpandoObject and list values are
            // shared with the original, so a change to them shows in both.
            copy.mMembers = new Dictionary<string, object>(mMembers);
            return copy;
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            return mMembers.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return mMembers.GetEnumerator();
        }

        public string ToJSONString()
        {
            return JsonSerializer.Serialize(ToPlain(this));
        }

        private static object ToPlain(object value)
        {
            // Converts recursively so the serializer sees ordinary dictionaries and lists, which
            // it writes as JSON objects and arrays. Any IList, including a parsed ArrayList,
            // becomes a List.
            if (value is ExpandoObject)
            {
                Dictionary<string, object> members = new Dictionary<string, object>();
                foreach (KeyValuePair<string, object> pair in (ExpandoObject)value)
                    members[pair.Key] = ToPlain(pair.Value);
                return members;
            }
            if (value is IList)
            {
                List<object> items = new List<object>();
                foreach (object item in (IList)value)
                    items.Add(ToPlain(item));
                return items;
            }
            return value;
        }

        public static ExpandoObject Parse(string json)
        {
            // The whole tree is built inside the using block, so nothing returned refers to the
            // disposed document. A root that is not a JSON object, such as "[1]", gives null.
            using (JsonDocument document = JsonDocument.Parse(json))
                return FromElement(document.RootElement) as ExpandoObject;
        }

        private static object FromElement(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    ExpandoObject obj = new ExpandoObject();
                    foreach (JsonProperty property in element.EnumerateObject())
                        obj[property.Name] = FromElement(property.Value);
                    return obj;
                case JsonValueKind.Array:
                    ArrayList list = new ArrayList();
                    foreach (JsonElement item in element.EnumerateArray())
                        list.Add(FromElement(item));
                    return list;
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    int i;
                    long l;
                    // Tries the narrowest type first: 5 becomes int 5, 3000000000 becomes long,
                    // and 1.5 becomes double.
                    if (element.TryGetInt32(out i))
                        return i;
                    if (element.TryGetInt64(out l))
                        return l;
                    return element.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }
    }
}
