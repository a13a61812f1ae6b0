// Stand-in for DotSpatial (DotSpatial.Serialization): XmlSerializer / XmlDeserializer, an object graph to XML text and back by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace DotSpatial.Serialization
{
    /// <summary>Marks a property to be saved. A type with no marked property saves its public read/write properties whose
    /// values are text-convertible (numbers, strings, enums, Color, Font...) or objects/lists from DotSpatial.Symbology.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class SerializeAttribute : Attribute
    {
        public SerializeAttribute() { }
        public SerializeAttribute(string name) { Name = name; }
        public string Name { get; }
    }

    internal static class SerializedMembers
    {
        internal static bool IsSimple(Type t)
        {
            if (t == typeof(string) || t.IsPrimitive || t.IsEnum || t == typeof(decimal) || t == typeof(DateTime)) return true;
            var c = TypeDescriptor.GetConverter(t);
            return c.CanConvertTo(typeof(string)) && c.CanConvertFrom(typeof(string)) && c.GetType() != typeof(TypeConverter);
        }

        internal static IEnumerable<PropertyInfo> Of(Type t)
        {
            var all = t.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.GetIndexParameters().Length == 0 && p.CanRead).ToList();
            var marked = all.Where(p => p.IsDefined(typeof(SerializeAttribute), true)).ToList();
            if (marked.Count > 0) return marked;
            return all.Where(p => p.GetSetMethod() != null && (IsSimple(p.PropertyType) || IsSymbology(p.PropertyType)));
        }

        static bool IsSymbology(Type t)
        {
            if (t.IsArray) return IsSymbology(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericArguments().All(IsSymbology);
            return t.Namespace != null && t.Namespace.StartsWith("DotSpatial.Symbology");
        }

        internal static string TypeName(Type t) => t.Assembly == typeof(SerializedMembers).Assembly ? t.FullName : t.AssemblyQualifiedName;

        internal static Type Resolve(string name) =>
            Type.GetType(name) ?? typeof(SerializedMembers).Assembly.GetType(name) ?? throw new XmlException("Unknown type " + name);
    }

    public class XmlSerializer
    {
        /// <summary>The object as XML text, starting with an utf-16 declaration.</summary>
        public string Serialize(object data)
        {
            var root = Element("Root", data, typeof(object), new HashSet<object>());
            var sb = new StringBuilder();
            using (var w = XmlWriter.Create(new StringWriter(sb), new XmlWriterSettings { Indent = true }))
                new XDocument(root).Save(w);
            return sb.ToString();
        }

        internal static Type ItemType(Type listType) =>
            listType.IsArray ? listType.GetElementType() : listType.IsGenericType ? listType.GetGenericArguments()[0] : typeof(object);

        static XElement Element(string name, object value, Type declared, HashSet<object> seen)
        {
            var e = new XElement(name);
            if (value == null) return e;
            Type t = value.GetType();
            if (t != declared) e.SetAttributeValue("type", SerializedMembers.TypeName(t));
            if (SerializedMembers.IsSimple(t))
            {
                // A char is kept as its code: a symbol character may be one that XML text cannot hold.
                e.Value = value is char ch ? ((int)ch).ToString(CultureInfo.InvariantCulture)
                    : t.IsEnum || t.IsPrimitive || t == typeof(string)
                    ? Convert.ToString(value, CultureInfo.InvariantCulture)
                    : TypeDescriptor.GetConverter(t).ConvertToInvariantString(value);
                return e;
            }
            // An object met a second time, whether shared or in a cycle, is left out of the XML,
            // so on reading only its first place gets it and the later properties keep what the
            // new object already holds; DotSpatial's serializer writes such an object once and
            // refers to it by an id.
            if (!seen.Add(value)) return null;
            if (value is IList list)
            {
                foreach (var item in list) { var x = Element("Item", item, ItemType(t), seen); if (x != null) e.Add(x); }
                return e;
            }
            foreach (var p in SerializedMembers.Of(t))
            {
                object v;
                try { v = p.GetValue(value); } catch (Exception) { continue; }
                if (v == null) continue;
                var x = Element(p.Name, v, p.PropertyType, seen);
                if (x != null) e.Add(x);
            }
            return e;
        }
    }

    public class XmlDeserializer
    {
        public T Deserialize<T>(string xml)
        {
            var root = XElement.Parse(xml);
            return (T)Read(root, typeof(T), null);
        }

        static object Read(XElement e, Type declared, object existing)
        {
            var typeAttr = (string)e.Attribute("type");
            Type t = typeAttr != null ? SerializedMembers.Resolve(typeAttr) : declared;
            if (SerializedMembers.IsSimple(t))
            {
                if (t.IsEnum) return Enum.Parse(t, e.Value);
                if (t == typeof(char)) return (char)int.Parse(e.Value, CultureInfo.InvariantCulture);
                if (t.IsPrimitive || t == typeof(string)) return Convert.ChangeType(e.Value, t, CultureInfo.InvariantCulture);
                return TypeDescriptor.GetConverter(t).ConvertFromInvariantString(e.Value);
            }
            object obj = existing != null && t.IsInstanceOfType(existing) ? existing : Create(t, e);
            if (obj is IList list)
            {
                if (obj is Array arr)
                {
                    var items = e.Elements("Item").ToList();
                    for (int i = 0; i < items.Count && i < arr.Length; i++) arr.SetValue(Read(items[i], t.GetElementType(), null), i);
                    return obj;
                }
                list.Clear();
                foreach (var item in e.Elements("Item")) list.Add(Read(item, XmlSerializer.ItemType(t), null));
                return obj;
            }
            foreach (var child in e.Elements())
            {
                var p = t.GetProperty(child.Name.LocalName, BindingFlags.Public | BindingFlags.Instance);
                if (p == null || p.GetIndexParameters().Length > 0) continue;
                object current = p.CanRead ? p.GetValue(obj) : null;
                object v = Read(child, p.PropertyType, current);
                if (p.GetSetMethod() != null) p.SetValue(obj, v);
            }
            return obj;
        }

        static object Create(Type t, XElement e)
        {
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), e.Elements("Item").Count());
            return Activator.CreateInstance(t, true);
        }
    }
}
