// Stand-in for the Unity engine: UnityEngine.JsonUtility, built on Newtonsoft.Json with a
// contract resolver that applies Unity's rules (see SerializedFields): only serialized fields
// (public, or non-public with [SerializeField]) of the object and of nested [Serializable]
// classes/structs; no properties, no dictionaries; arrays and List<T>; enums as numbers.
// Writing follows Unity: a null string is written as "", a null array/list as [], a null nested
// class as a default instance, and a UnityEngine.Object reference as {"instanceID":N} (0 for
// null). Reading fills the fields present in the JSON and leaves the others alone; JSON nulls
// are skipped; Object references are never read (the field keeps its value).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private static readonly JsonSerializer writer = JsonSerializer.Create(Settings(new UnityContractResolver(true)));
        private static readonly JsonSerializer reader = JsonSerializer.Create(Settings(new UnityContractResolver(false)));

        private static JsonSerializerSettings Settings(IContractResolver resolver) => new JsonSerializerSettings
        {
            ContractResolver = resolver,
            NullValueHandling = NullValueHandling.Ignore,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            DateParseHandling = DateParseHandling.None,
            MissingMemberHandling = MissingMemberHandling.Ignore,
            TypeNameHandling = TypeNameHandling.None,
        };

        public static string ToJson(object obj) => ToJson(obj, false);

        /// <summary>JSON of obj's serialized fields; "" for null, "{}" for a bare value or collection.</summary>
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return "";
            }
            Type t = obj.GetType();
            if (t.IsPrimitive || t == typeof(string) || t.IsEnum || obj is IEnumerable)
            {
                return "{}";
            }
            var sw = new StringWriter();
            using (var jw = new JsonTextWriter(sw))
            {
                jw.Formatting = prettyPrint ? Formatting.Indented : Formatting.None;
                jw.Indentation = 4;
                writer.Serialize(jw, obj);
            }
            return sw.ToString();
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        /// <summary>A new instance of type filled from json; engine objects cannot be created this way.</summary>
        public static object FromJson(string json, Type type)
        {
            if (typeof(Object).IsAssignableFrom(type))
            {
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            }
            if (string.IsNullOrWhiteSpace(json))
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            object target = SerializedFields.NewInstance(type);
            Populate(json, target);
            return target;
        }

        /// <summary>Fills the serialized fields of objectToOverwrite that the JSON names.</summary>
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null)
            {
                throw new ArgumentNullException(nameof(objectToOverwrite));
            }
            if (string.IsNullOrWhiteSpace(json))
            {
                return;
            }
            Populate(json, objectToOverwrite);
        }

        private static void Populate(string json, object target)
        {
            try
            {
                using (var jr = new JsonTextReader(new StringReader(json)))
                {
                    jr.DateParseHandling = DateParseHandling.None;
                    reader.Populate(jr, target);
                }
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }

        private sealed class UnityContractResolver : DefaultContractResolver
        {
            private readonly bool forWriting;

            public UnityContractResolver(bool forWriting)
            {
                this.forWriting = forWriting;
            }

            protected override JsonContract CreateContract(Type objectType)
            {
                if (objectType.IsPrimitive || objectType == typeof(string) || objectType.IsEnum
                    || SerializedFields.ElementType(objectType) != null)
                {
                    return base.CreateContract(objectType);
                }
                return CreateObjectContract(objectType);
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract contract = base.CreateObjectContract(objectType);
                contract.OverrideCreator = null;
                contract.DefaultCreator = () => SerializedFields.NewInstance(objectType);
                contract.DefaultCreatorNonPublic = false;
                return contract;
            }

            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                var properties = new List<JsonProperty>();
                foreach (FieldInfo f in SerializedFields.Of(type))
                {
                    // Fields of the engine's own base classes (Object, MonoBehaviour, ...) are not data.
                    if (f.DeclaringType.Assembly == typeof(Object).Assembly && typeof(Object).IsAssignableFrom(f.DeclaringType))
                    {
                        continue;
                    }
                    properties.Add(FieldProperty(f));
                }
                return properties;
            }

            private JsonProperty FieldProperty(FieldInfo f)
            {
                JsonProperty p = CreateProperty(f, MemberSerialization.Fields);
                p.Readable = true;
                p.Writable = true;
                p.Ignored = false;
                p.ShouldSerialize = null;
                p.ShouldDeserialize = null;
                p.NullValueHandling = NullValueHandling.Ignore;
                if (SerializedFields.ElementType(f.FieldType) != null)
                {
                    p.ObjectCreationHandling = ObjectCreationHandling.Replace;
                }
                bool isObjectRef = typeof(Object).IsAssignableFrom(f.FieldType);
                if (isObjectRef)
                {
                    p.Converter = ObjectRefConverter.Instance;
                }
                Type element = SerializedFields.ElementType(f.FieldType);
                if (element != null && typeof(Object).IsAssignableFrom(element))
                {
                    p.ItemConverter = ObjectRefConverter.Instance;
                }
                if (forWriting)
                {
                    p.ValueProvider = new WritingValueProvider(f, isObjectRef);
                }
                return p;
            }
        }

        /// <summary>Reads a field for writing, putting Unity's default in place of null.</summary>
        private sealed class WritingValueProvider : IValueProvider
        {
            private readonly FieldInfo field;
            private readonly bool isObjectRef;

            public WritingValueProvider(FieldInfo field, bool isObjectRef)
            {
                this.field = field;
                this.isObjectRef = isObjectRef;
            }

            public object GetValue(object target)
            {
                object value = field.GetValue(target);
                if (isObjectRef)
                {
                    Object o = value as Object;
                    return new InstanceRef { id = o == null ? 0 : o.GetInstanceID() };
                }
                if (value != null)
                {
                    return value;
                }
                return SerializedFields.NewEmpty(field.FieldType) ?? SerializedFields.NewInstance(field.FieldType);
            }

            public void SetValue(object target, object value) => field.SetValue(target, value);
        }

        private sealed class InstanceRef
        {
            public int id;
        }

        /// <summary>
        /// Writes an Object reference (field or list element) as {"instanceID":N}; on reading skips
        /// the value and keeps what the field held (null for a new list element).
        /// </summary>
        private sealed class ObjectRefConverter : JsonConverter
        {
            public static readonly ObjectRefConverter Instance = new ObjectRefConverter();

            public override bool CanConvert(Type objectType) => true;

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("instanceID");
                int id = 0;
                if (value is InstanceRef r)
                {
                    id = r.id;
                }
                else if (value is Object o && o != null)
                {
                    id = o.GetInstanceID();
                }
                writer.WriteValue(id);
                writer.WriteEndObject();
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                reader.Skip();
                return existingValue;
            }
        }
    }
}
