/*
 * Exposes a string-to-string dictionary to a PropertyGrid through ICustomTypeDescriptor. When the
 * grid asks GetProperties for descriptors, one DictionaryPropertyDescriptor is built for each key
 * on every call. Each descriptor reads its value from the shared dictionary only when the grid
 * asks for it, so a refresh shows the current contents. Writes are dropped because every
 * descriptor is read-only. The other descriptor members fall back to TypeDescriptor's defaults for
 * the adapter itself.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace AlbeTro
{
    /// <summary>
    /// Shows a Dictionary&lt;string, string&gt; in a PropertyGrid: each key is a read-only string
    /// property with its value.
    /// </summary>
    public class DictionaryPropertyGridAdapter : ICustomTypeDescriptor
    {
        /// <summary>
        /// Held by reference and shared with every descriptor; a null dictionary makes
        /// GetProperties throw.
        /// </summary>
        private readonly Dictionary<string, string> _dictionary;

        public DictionaryPropertyGridAdapter(Dictionary<string, string> dictionary)
        {
            _dictionary = dictionary;
        }

        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            List<PropertyDescriptor> properties = new List<PropertyDescriptor>();
            // Properties appear in the dictionary's key enumeration order, and an empty dictionary
            // gives an empty collection.
            foreach (string key in _dictionary.Keys)
            {
                properties.Add(new DictionaryPropertyDescriptor(_dictionary, key));
            }
            return new PropertyDescriptorCollection(properties.ToArray());
        }

        public PropertyDescriptorCollection GetProperties()
        {
            // The attributes argument is never used for filtering in either overload.
            return GetProperties(null);
        }

        // The adapter itself: Mono's grid keeps the owner as its selected object.
        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }

        /// <summary>
        /// Passing true makes TypeDescriptor skip this custom descriptor, which would otherwise
        /// call back into these same methods.
        /// </summary>
        public AttributeCollection GetAttributes() { return TypeDescriptor.GetAttributes(this, true); }
        public string GetClassName() { return TypeDescriptor.GetClassName(this, true); }
        public string GetComponentName() { return TypeDescriptor.GetComponentName(this, true); }
        public TypeConverter GetConverter() { return TypeDescriptor.GetConverter(this, true); }
        public EventDescriptor GetDefaultEvent() { return TypeDescriptor.GetDefaultEvent(this, true); }
        /// <summary>
        /// No default property, so the grid starts with no row selected.
        /// </summary>
        public PropertyDescriptor GetDefaultProperty() { return null; }
        public object GetEditor(Type editorBaseType) { return TypeDescriptor.GetEditor(this, editorBaseType, true); }
        public EventDescriptorCollection GetEvents(Attribute[] attributes) { return TypeDescriptor.GetEvents(this, attributes, true); }
        public EventDescriptorCollection GetEvents() { return TypeDescriptor.GetEvents(this, true); }

        private class DictionaryPropertyDescriptor : PropertyDescriptor
        {
            private readonly Dictionary<string, string> _dictionary;
            private readonly string _key;

            /// <summary>
            /// The key becomes both the property name and its display name, with no attributes.
            /// </summary>
            public DictionaryPropertyDescriptor(Dictionary<string, string> dictionary, string key)
                : base(key, null)
            {
                _dictionary = dictionary;
                _key = key;
            }

            public override Type PropertyType { get { return typeof(string); } }
            public override Type ComponentType { get { return null; } }
            public override bool IsReadOnly { get { return true; } }
            /// <summary>
            /// The value is looked up at read time, so a key removed after GetProperties raises
            /// KeyNotFoundException here.
            /// </summary>
            public override object GetValue(object component) { return _dictionary[_key]; }
            /// <summary>
            /// Left empty: values can only be changed in the dictionary itself.
            /// </summary>
            public override void SetValue(object component, object value) { }
            public override bool CanResetValue(object component) { return false; }
            public override void ResetValue(object component) { }
            public override bool ShouldSerializeValue(object component) { return false; }
        }
    }
}
