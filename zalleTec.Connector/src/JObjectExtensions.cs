using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace zalleTec.Connector
{
    /// <summary>
    /// Extensions de JSON.NET
    /// </summary>
    internal static class JObjectExtensions
    {
        /// <summary>
        /// Configurar valor de la propiedad, siempre y cuando el valor no esté vacío.
        /// </summary>
        public static void SetNonEmptyValue(this JObject json, string property, object value, object defaultValue = null, bool trimIfString = true, bool overrideIfExists = true)
        {
            // A null value falls back to defaultValue; a string that is empty after trimming adds
            // nothing, and the default is not used for it.
            object val = null;

            if (value == null) val = defaultValue;
            else if (!(value is string)) val = value;
            else
            {
                val = trimIfString ? ((string)value).Trim() : value.ToString();
                if ((string)val == String.Empty) val = null;
            }

            if (val != null)
            {
                // With overrideIfExists false an existing property is kept, so SetNonEmptyValue
                // only fills gaps.
                if (overrideIfExists) json.Remove(property);
                if (json[property] == null) json.Add(new JProperty(property, val));
            }
        }

        /// <summary>
        /// Configurar valor de la propiedad; vacío sólo se omite con excludeIfEmpty.
        /// </summary>
        public static void SetNonEmptyValue(this JObject json, string property, object value, bool excludeIfEmpty)
        {
            if (value is JValue) value = ((JValue)value).Value;
            if (excludeIfEmpty) json.SetNonEmptyValue(property, value);
            else json[property] = value == null ? JValue.CreateNull() : JToken.FromObject(value);
        }

        /// <summary>
        /// Devolver propiedad o crearla si no existe.
        /// </summary>
        public static T GetOrCreate<T>(this JObject json, string property) where T : JToken, new()
        {
            // A property holding a token of another type is not replaced, and the cast below then
            // throws InvalidCastException.
            if (json[property] == null) json[property] = new T();
            return (T)json[property];
        }

        /// <summary>
        /// Devolver o crear primer objeto de un json array.
        /// </summary>
        public static T GetOrCreateFirst<T>(this JArray json) where T : JToken, new()
        {
            // An empty array gets one new T; if the first element is of another type the cast
            // throws.
            if (json.First == null) json.Add(new T());
            return (T)json.First;
        }

        /// <summary>
        /// Devolver valor por defecto si la propiedad no existe.
        /// </summary>
        public static object GetOrDefault(this JObject json, string property, object defaultValue)
        {
            // A property whose value is JSON null is a JValue and not C# null, so it is returned
            // instead of defaultValue.
            return json[property] ?? defaultValue;
        }

        /// <summary>
        /// Devolver la propiedad del tipo pedido, o uno nuevo vacío si no existe ella o el objeto.
        /// </summary>
        public static T GetOrDefault<T>(this JObject json, string property) where T : JToken, new()
        {
            return (json?[property] as T) ?? new T();
        }
    }
}
