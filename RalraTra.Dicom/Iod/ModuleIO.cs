/*
 * Maps module objects to and from DicomItem elements by reflection over their public instance
 * properties. WriteComposite hands each module-typed property of a composite to Write. Write turns
 * each tagged property into an element and recurses into tagless module-typed properties, so their
 * elements land in the same item; sequence entries each go into a fresh item. Read creates a
 * module through its parameterless constructor and lets ReadInto fill it, which builds sequence
 * entries by calling Read again. A property whose element is absent keeps its current value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using RalraTra.Dicom.Dcmtk;

namespace RalraTra.Dicom.Iod
{
    /// <summary>
    /// Ties a module property to its data element.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    internal sealed class TagAttribute : Attribute
    {
        public TagAttribute(ushort group, ushort element)
        {
            // Group goes into the high 16 bits and element into the low 16: (0x0028, 0x0010)
            // becomes 0x00280010, the key used with DicomItem.
            Tag = ((uint)group << 16) | element;
        }

        public uint Tag { get; private set; }

        /// <summary>
        /// Type 1 or 2 in its module: written empty when the property is not set and the data set
        /// has no such element yet. Other (type 3) properties are written only when set.
        /// </summary>
        public bool Required { get; set; }
    }

    /// <summary>
    /// Moves module properties to and from data set elements. String properties hold the
    /// element's text (numbers of binary VRs as decimal text), <see cref="Sequence{T}"/>
    /// properties hold sequences, object properties hold pixel bytes; a property of another
    /// module type without a tag (such as <see cref="SopCommon.SopInstanceReference"/>) is part
    /// of the same module.
    /// </summary>
    internal static class ModuleIO
    {
        private const BindingFlags Flags = BindingFlags.Public | BindingFlags.Instance;

        public static void WriteComposite(object composite, DicomItem item)
        {
            foreach (var property in composite.GetType().GetProperties(Flags))
            {
                var module = property.GetValue(composite, null);
                // String and framework types fail IsModule, so only properties typed as this
                // assembly's classes are written; a null module adds nothing.
                if (module != null && IsModule(property.PropertyType))
                    Write(module, item);
            }
        }

        public static void Write(object module, DicomItem item)
        {
            foreach (var property in module.GetType().GetProperties(Flags))
            {
                var tag = property.GetCustomAttribute<TagAttribute>();
                var value = property.GetValue(module, null);
                if (tag == null)
                {
                    // A tagless part such as SopCommon.SopInstanceReference adds its elements to
                    // this same item, not to a nested one.
                    if (value != null && IsModule(property.PropertyType))
                        Write(value, item);
                    continue;
                }
                // A null required property is written empty only when the item lacks that tag, so
                // an existing element is kept; a null optional property leaves the item alone.
                if (value == null && (!tag.Required || item.Find(tag.Tag) != null))
                    continue;
                DicomElement element;
                if (IsSequence(property.PropertyType))
                {
                    // A null sequence value gives an SQ element with no items.
                    element = new DicomElement(tag.Tag, "SQ") { Items = new List<DicomItem>() };
                    foreach (var entry in (IEnumerable)value ?? new object[0])
                    {
                        var entryItem = new DicomItem();
                        Write(entry, entryItem);
                        element.Items.Add(entryItem);
                    }
                }
                else if (property.PropertyType == typeof(string))
                {
                    // The VR comes from the dictionary by tag, so the text is encoded as that
                    // element's type.
                    element = new DicomElement(tag.Tag, DicomDictionary.GetVR(tag.Tag));
                    element.SetString((string)value);
                }
                else
                {
                    var pixels = module as ImagePixel;
                    // Any other property type is taken as pixel data: OW for an ImagePixel whose
                    // BitsAllocated is above 8, else OB; an unparsable BitsAllocated counts as 8.
                    element = new DicomElement(tag.Tag, pixels != null && pixels.BitsAllocatedValue > 8 ? "OW" : "OB") { Bytes = ToBytes(value) };
                }
                // The indexer replaces any element the item already had for this tag.
                item[tag.Tag] = element;
            }
        }

        public static object Read(Type type, DicomItem item, Encoding encoding)
        {
            var module = Activator.CreateInstance(type);
            ReadInto(module, item, encoding);
            return module;
        }

        private static void ReadInto(object module, DicomItem item, Encoding encoding)
        {
            foreach (var property in module.GetType().GetProperties(Flags))
            {
                var tag = property.GetCustomAttribute<TagAttribute>();
                if (tag == null)
                {
                    var part = property.GetValue(module, null);
                    // Parts are filled in place through their current value, which lets get-only
                    // parts be read; a null part is skipped.
                    if (part != null && IsModule(property.PropertyType))
                        ReadInto(part, item, encoding);
                    continue;
                }
                var element = item.Find(tag.Tag);
                if (element == null)
                    continue;
                if (IsSequence(property.PropertyType))
                {
                    var sequence = (IList)Activator.CreateInstance(property.PropertyType);
                    var entryType = property.PropertyType.GetGenericArguments()[0];
                    foreach (var entryItem in element.Items ?? new List<DicomItem>())
                        sequence.Add(Read(entryType, entryItem, encoding));
                    property.SetValue(module, sequence, null);
                }
                else if (property.PropertyType == typeof(string))
                {
                    // An element that has items is not read as text, so the string property keeps
                    // its value.
                    if (element.Items == null)
                        property.SetValue(module, element.GetString(encoding), null);
                }
                else
                    property.SetValue(module, element.Bytes, null);
            }
        }

        private static bool IsModule(Type type)
        {
            return type.IsClass && type.Assembly == typeof(ModuleIO).Assembly && !IsSequence(type);
        }

        private static bool IsSequence(Type type)
        {
            // Only Sequence<T> itself matches; a class derived from it does not.
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Sequence<>);
        }

        private static byte[] ToBytes(object value)
        {
            var bytes = value as byte[];
            if (bytes != null)
                return bytes;
            var array = value as Array;
            if (array == null || !array.GetType().GetElementType().IsPrimitive)
                throw new DicomException("Pixel data must be an array of numbers, not " + value.GetType());
            // Other primitive arrays are copied as raw memory in host byte order: a ushort[] of 3
            // values gives 6 bytes.
            bytes = new byte[Buffer.ByteLength(array)];
            Buffer.BlockCopy(array, 0, bytes, 0, bytes.Length);
            return bytes;
        }
    }
}
