/*
 * Renders an object graph as indented multi-line text using reflection. Each Dump call makes a
 * fresh instance whose level counter, StringBuilder and record of seen objects persist through the
 * recursive DumpElement calls. Write indents each line by level times indent size. Nulls, value
 * types and strings print as one line. Enumerables print their items, and other objects print
 * their ToString in braces and then their public instance fields and properties. A repeat of an
 * already recorded object prints a back-reference line instead of recursing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace Utility.Common
{
    public class ObjectDumper
    {

        private int m_level;
        private readonly int m_indentSize;
        private readonly StringBuilder m_stringBuilder;
        /// <summary>
        /// Keyed by GetHashCode, so any two objects with equal hash codes count as the same. The
        /// value is the member name under which the object was first seen, empty for the root and
        /// for list items.
        /// </summary>
        private readonly Dictionary<int, string> m_hashListOfFoundElements;


        private ObjectDumper(int indentSize)
        {
            m_indentSize = indentSize;
            m_stringBuilder = new StringBuilder();
            m_hashListOfFoundElements = new Dictionary<int, string>();
        }

        public static string Dump(Object element, bool useForFormat)
        {
            // Default indent is two spaces per level.
            return Dump(element, 2,useForFormat);
        }

        public static string Dump(Object element, int indentSize, bool useForFormat)
        {
            ObjectDumper dump = new ObjectDumper(indentSize);
            string str = dump.DumpElement(element, string.Empty);
            if (useForFormat)
            {
                // Doubling braces lets the result serve as a string.Format format string: "{a}"
                // becomes "{{a}}", which formats back to "{a}".
                str = str.Replace("{", "{{");
                str = str.Replace("}", "}}");
            }
            return str;
        }

        private string DumpElement(Object element, string memberName)
        {
            // These are leaves and get one line through FormatValue.
            if (element == null || element is ValueType || element is string)
            {
                Write("{0}", FormatValue(element));
            }
            else
            {
                Type objType = element.GetType();

                // Only non-enumerable objects are recorded and raise the level. The nesting of
                // enumerables is handled by their callers.
                if(!typeof(System.Collections.IEnumerable).IsAssignableFrom(objType))
                {
                    Write("{{{0}}}", element.ToString());
                    // For any non-root object, AlreadyTouched has been checked before reaching
                    // here, so Add does not meet a hash already stored.
                    this.m_hashListOfFoundElements.Add(element.GetHashCode(), memberName);
                    m_level++;
                }

                System.Collections.IEnumerable enumerableElement = element as System.Collections.IEnumerable;
                if (enumerableElement != null)
                {
                    foreach (object item in enumerableElement)
                    {
                        // Nested enumerables other than strings get one extra indent level and are
                        // never checked for repeats.
                        if (item is IEnumerable && !(item is string))
                        {
                            m_level++;
                            DumpElement(item, string.Empty);
                            m_level--;
                        }
                        else
                        {
                            string testRefName = string.Empty;
                            if (item == null || !AlreadyTouched(item, out testRefName))
                            {
                                DumpElement(item, string.Empty);
                            }
                            else
                            {
                                // The back-reference names the item's type and the member name
                                // recorded when it was first seen.
                                Write("{{{0}}} <-- the reference is the same as {1}", item.GetType().FullName, testRefName);
                            }
                        }
                    }
                }
                else
                {
                    // Only public instance members are listed; anything that is neither field nor
                    // property is skipped below.
                    MemberInfo[] members = element.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance);
                    foreach (var memberInfo in members)
                    {
                        FieldInfo fieldInfo = memberInfo as FieldInfo;
                        PropertyInfo propertyInfo = memberInfo as PropertyInfo;

                        if (fieldInfo == null && propertyInfo == null)
                            continue;

                        var type = fieldInfo != null ? fieldInfo.FieldType : propertyInfo.PropertyType;

                        Object value = null;

                        // A getter that throws, such as an indexer called without arguments, is
                        // shown as null.
                        try
                        {
                            value = fieldInfo != null
                           ? fieldInfo.GetValue(element)
                           : propertyInfo.GetValue(element, null);
                        }
                        catch (Exception)
                        {
                            value = null;
                        }

                        if (value == null)
                        {
                            Write("{0}: {1}", memberInfo.Name, "null");
                        }
                        else if (type.IsValueType || type == typeof(string))
                        {
                            Write("{0}: {1}", memberInfo.Name, FormatValue(value));
                        }
                        else
                        {
                            // Whether a member is enumerable is decided by its declared type. Its
                            // items are counted by a full enumeration first, so a three-item list
                            // prints "Items: [3]" followed by a braced block.
                            bool isEnumerable = typeof(IEnumerable).IsAssignableFrom(type);
                            int elementCount = 0;
                            if (isEnumerable)
                            {
                                IEnumerable enumerableValue = value as IEnumerable;
                                if (enumerableValue != null)
                                {
                                    IEnumerator enumerator = enumerableValue.GetEnumerator();
                                    while (enumerator.MoveNext())
                                    {
                                        ++elementCount;
                                    }
                                }
                            }
                            Write("{0}: {1}", memberInfo.Name, isEnumerable ? "[" + elementCount + "]" : string.Empty);

                            if (isEnumerable)
                            {
                                Write("{0}", "{");
                            }

                            string testRefName = string.Empty;
                            // Enumerable members are never checked for repeats.
                            bool alreadyTouched = !isEnumerable && AlreadyTouched(value, out testRefName);

                            // Raised so the member's content indents under its name line.
                            m_level++;

                            if (!alreadyTouched)
                            {
                                DumpElement(value, memberInfo.Name);
                            }
                            else
                            {
                                Write("{{{0}}} <-- the reference is the same as {1}", value.GetType().FullName, testRefName);
                            }
                            m_level--;

                            if (isEnumerable)
                            {
                                Write("{0}", "}");
                            }
                        }
                    }
                }
                if (!typeof(System.Collections.IEnumerable).IsAssignableFrom(objType))
                {
                    // Undoes the level raised for a non-enumerable object.
                    m_level--;
                }
                
            }
            // Returns the whole text built so far; only the outermost call's result is used.
            return m_stringBuilder.ToString();
        }

        private bool AlreadyTouched(Object value, out string memberName)
        {
            int hash = value.GetHashCode();
            return this.m_hashListOfFoundElements.TryGetValue(hash, out memberName);
        }

        private void Write(string value, params Object[] args)
        {
            // At level 3 with indent size 2, lines start with 6 spaces.
            string space = new string(' ', this.m_level * this.m_indentSize);

            if (args != null)
            {
                value = string.Format(value, args);
            }

            this.m_stringBuilder.AppendLine(space + value);
        }

        /// <summary>
        /// Strings are quoted, value types use ToString, enumerables show "..." and other objects
        /// "{ }".
        /// </summary>
        private string FormatValue(Object o)
        {
            if (o == null)
            {
                return ("null");
            }
            if (o is string)
            {
                return string.Format("\"{0}\"", o);
            }
            if (o is System.ValueType)
            {
                return (o.ToString());
            }
            if (o is System.Collections.IEnumerable)
            {
                return ("...");
            }
            return ("{ }");
        }
    }
}
