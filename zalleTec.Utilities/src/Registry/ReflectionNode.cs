/*
 * Registry node that creates a fresh object for every request by reflection, from a stored type,
 * optional constructor arguments and optional property values applied afterwards.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace zalleTec.Utilities.Registry
{


    public class ReflectionNode<T> : BaseNode<T>
    {
        public Type ObjectType
        {
            get;
            set;
        }
        public Object[] ConstructorParams
        {
            get;
            set;
        }
        public IDictionary<string, Object> Properties
        {
            get;
            set;
        }

        public ReflectionNode(Type objectType, string name, string pattern, int priority = 0,
            Object[] constructorParams = null,
            IDictionary<string, Object> properties = null)
            : base(name, pattern, priority)
        {
            // The type must be T or derive from or implement it, so the cast in GetInstance holds.
            if (!typeof(T).IsAssignableFrom(objectType))
                throw new Exception("The given type does not represent a subclass of T.");

            this.ObjectType = objectType;
            this.ConstructorParams = constructorParams;
            this.Properties = properties;
        }

        public override T GetInstance()
        {
            // Null ConstructorParams selects the public parameterless constructor; otherwise a
            // constructor matching the argument types is chosen.
            T instance = (T)Activator.CreateInstance(this.ObjectType, this.ConstructorParams);

            if (this.Properties != null)
            {
                foreach (KeyValuePair<string, Object> pair in this.Properties)
                {
                    // Properties are looked up by exact public name; a missing or read-only one
                    // throws after the object exists.
                    PropertyInfo pInfo = this.ObjectType.GetProperty(pair.Key);

                    if (pInfo == null)
                        throw new Exception(String.Format("Type '{0}' does not define property '{1}'.", ObjectType.Name, pair.Key));

                    if (!pInfo.CanWrite)
                        throw new Exception(String.Format("Property '{0}' for type '{1}' can not be setted.",
                            pair.Key, this.ObjectType.Name));

                    // Each value is converted to the property's type first, e.g. the string "42"
                    // becomes int 42 for an int property.
                    Object value = Convert.ChangeType(pair.Value, pInfo.PropertyType);
                    pInfo.SetValue(instance, value, null);
                }
            }

            return instance;
        }
    }
}
