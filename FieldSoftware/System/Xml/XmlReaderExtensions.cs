/*
 * XmlReader helpers. ProcessChildren moves to the first descendant with the given name and gives
 * the callback the outer reader plus a subtree reader for each same-named sibling. It then reads
 * the parent's end element. The generic forms do the same lazily, yielding one result or a whole
 * sequence per child. The ReadElement methods read an element's text and hand it to string
 * conversion extensions that return nullable values.
 */
using System;
using System.Collections.Generic;

namespace System.Xml
{
    public static class XmlReaderExtensions
    {
        public static void ProcessChildren(this XmlReader reader, string childNodeName, Action<XmlReader, XmlReader> action)
        {
            // With no matching child, the callback never runs and the parent's end element is not
            // consumed.
            if (!reader.ReadToDescendant(childNodeName)) return;

            do
            {
                // Disposing the subtree reader leaves the outer reader on the child's end tag, so
                // ReadToNextSibling can move on to the next child.
                using (var childReader = reader.ReadSubtree())
                    action(reader, childReader);
            } while (reader.ReadToNextSibling(childNodeName));

            // Consumes the parent's closing tag after the last matching child, so the caller
            // resumes after the parent element.
            reader.ReadEndElement();
        }

        public static IEnumerable<T> ProcessChildren<T>(this XmlReader reader, string childNodeName, Func<XmlReader, XmlReader, T> action)
        {
            // As an iterator, nothing is read until enumeration starts, and the end element is
            // read only if enumeration runs to completion.
            if (!reader.ReadToDescendant(childNodeName)) yield break;

            do
            {
                using (var childReader = reader.ReadSubtree())
                    yield return action(reader, childReader);
            } while (reader.ReadToNextSibling(childNodeName));

            reader.ReadEndElement();
        }

        public static IEnumerable<T> ProcessChildren<T>(this XmlReader reader, string childNodeName, Func<XmlReader, XmlReader, IEnumerable<T>> action)
        {
            if (!reader.ReadToDescendant(childNodeName)) yield break;

            do
            {
                // Each inner sequence is fully enumerated while its subtree reader is still open.
                using (var childReader = reader.ReadSubtree())
                    foreach (var current in action(reader, childReader))
                        yield return current;
            } while (reader.ReadToNextSibling(childNodeName));

            reader.ReadEndElement();
        }

        public static byte? ReadElementByte(this XmlReader reader) { return reader.ReadElementString().ToByte(); }
        public static DateTime? ReadElementDateTime(this XmlReader reader) { return reader.ReadElementString().ToDateTime(); }
        public static int? ReadElementInt(this XmlReader reader) { return reader.ReadElementString().ToInt32(); }
        public static ushort? ReadElementUInt16(this XmlReader reader) { return reader.ReadElementString().ToUInt16(); }
        public static uint? ReadElementUInt32(this XmlReader reader) { return reader.ReadElementString().ToUInt32(); }
        public static double? ReadElementDouble(this XmlReader reader) { return reader.ReadElementString().ToDouble(); }

        public static bool? ReadElementBoolean(this XmlReader reader)
        {
            bool? value = null;

            // bool.Parse accepts only true or false, in any case and with surrounding whitespace,
            // so text such as "1" gives null. The catch also turns read errors into null.
            try { value = bool.Parse(reader.ReadElementString()); }
            catch { }

            return value;
        }
    }
}
