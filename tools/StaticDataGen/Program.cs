// Makes Res/StaticData/<name>.bytes from the readable source Res/StaticData/src/<name>.json.
// A source file is { "TableType": [ { "Field": value, ... }, ... ], ... }: one array of rows per table,
// named after the record type the game loads it into (GameMain.InitMainGame). A row sets the record's
// fields by name; its id is "@id" when given, else its Id field, else its field with ProtoMember 1.
// Run from the repository root: dotnet run --project tools/StaticDataGen [srcDir outDir]
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using ProtoBuf;
using ProtoBuf.Meta;
using StaticData;

static class StaticDataGen
{
    /// <summary>
    /// Covers private instance fields, so records can be filled whatever their access; FindMember
    /// adds DeclaredOnly and walks the base types itself.
    /// </summary>
    const BindingFlags Members = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

    static int Main(string[] args)
    {
        // The defaults are relative to the working directory, which is why the run starts at the
        // repository root.
        string srcDir = args.Length > 0 ? args[0] : "Res/StaticData/src";
        string outDir = args.Length > 1 ? args[1] : "Res/StaticData";
        // Records are written with their type name and assembly but no version, so the files keep
        // loading whatever version the game assembly carries.
        RuntimeTypeModel.Default.DynamicTypeFormatting += (sender, e) =>
        {
            // A null Type keeps the default name.
            if (e.Type != null)
            {
                e.FormattedName = e.Type.FullName + ", " + e.Type.Assembly.GetName().Name;
            }
        };
        // Files are handled in name order so runs go the same way; File.Create overwrites an
        // existing .bytes and throws when outDir is missing.
        foreach (string json in Directory.GetFiles(srcDir, "*.json").OrderBy(f => f))
        {
            string bytes = Path.Combine(outDir, Path.GetFileNameWithoutExtension(json) + ".bytes");
            using (FileStream fs = File.Create(bytes))
            {
                Serializer.Serialize(fs, Build(File.ReadAllText(json)));
            }
            Console.WriteLine(bytes);
        }
        return 0;
    }

    static StaticDataMultiTableProto Build(string json)
    {
        // Tables are keyed by the JSON property name, which is also the record type's name.
        StaticDataMultiTableProto multi = new StaticDataMultiTableProto { tables = new Dictionary<string, StaticDataTableProto>() };
        // Comments and trailing commas are allowed in the sources.
        using (JsonDocument doc = JsonDocument.Parse(json, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
        {
            foreach (JsonProperty table in doc.RootElement.EnumerateObject())
            {
                Type type = FindType(table.Name);
                StaticDataTableProto proto = new StaticDataTableProto { datas = new Dictionary<int, StaticDataPack>() };
                foreach (JsonElement row in table.Value.EnumerateArray())
                {
                    // The true argument allows records whose constructor is not public.
                    object record = Activator.CreateInstance(type, true);
                    int id = 0;
                    bool hasId = false;
                    foreach (JsonProperty cell in row.EnumerateObject())
                    {
                        // "@id" only gives the row's key and is never set on the record.
                        if (cell.Name == "@id")
                        {
                            id = cell.Value.GetInt32();
                            hasId = true;
                            continue;
                        }
                        SetMember(record, cell.Name, cell.Value);
                    }
                    // Dictionary.Add throws on a repeated id, so two rows with one id stop the
                    // run.
                    proto.datas.Add(hasId ? id : RecordId(record), new StaticDataPack { obj = record });
                }
                // A second table of the same name in one file also throws here.
                multi.tables.Add(table.Name, proto);
            }
        }
        return multi;
    }

    static Type FindType(string name)
    {
        // The record type is found by its simple name in the assembly holding StaticDataVisitor,
        // preferring the StaticData namespace when several classes share it.
        Type[] types = typeof(StaticDataVisitor).Assembly.GetTypes().Where(t => t.Name == name && t.IsClass).ToArray();
        Type type = types.FirstOrDefault(t => t.Namespace == "StaticData") ?? types.FirstOrDefault();
        if (type == null)
        {
            throw new InvalidDataException("no record type " + name);
        }
        return type;
    }

    static MemberInfo FindMember(Type type, string name)
    {
        // Walks from the type to its bases with DeclaredOnly so private members of a base are
        // found; at each level a field wins over a property of the same name.
        for (Type t = type; t != null; t = t.BaseType)
        {
            MemberInfo member = (MemberInfo)t.GetField(name, Members | BindingFlags.DeclaredOnly) ?? t.GetProperty(name, Members | BindingFlags.DeclaredOnly);
            if (member != null)
            {
                return member;
            }
        }
        return null;
    }

    static void SetMember(object record, string name, JsonElement value)
    {
        MemberInfo member = FindMember(record.GetType(), name);
        // A read-only property ends in the same exception as an unknown name.
        if (member is FieldInfo field)
        {
            field.SetValue(record, Convert(value, field.FieldType));
        }
        else if (member is PropertyInfo property && property.CanWrite)
        {
            property.SetValue(record, Convert(value, property.PropertyType));
        }
        else
        {
            throw new InvalidDataException(record.GetType().Name + " has no field " + name);
        }
    }

    static int RecordId(object record)
    {
        // "Id" is tried first, on the type or any base; only without it is the member carrying
        // ProtoMember tag 1 used.
        MemberInfo member = FindMember(record.GetType(), "Id");
        if (member == null)
        {
            member = record.GetType().GetFields(Members).Cast<MemberInfo>().Concat(record.GetType().GetProperties(Members))
                .FirstOrDefault(m => m.GetCustomAttribute<ProtoMemberAttribute>() != null && m.GetCustomAttribute<ProtoMemberAttribute>().Tag == 1);
        }
        object id = member is FieldInfo f ? f.GetValue(record) : ((PropertyInfo)member).GetValue(record);
        // The value is turned into an int by Convert.ToInt32, so a long 7 becomes 7 and a value
        // beyond the int range throws.
        return System.Convert.ToInt32(id);
    }

    static object Convert(JsonElement value, Type type)
    {
        // JSON null gives a value type's default (0, false) and null for anything else.
        if (value.ValueKind == JsonValueKind.Null)
        {
            return type.IsValueType ? Activator.CreateInstance(type) : null;
        }
        if (type == typeof(string))
        {
            // Non-string JSON kept as its raw text, e.g. 12 becomes "12".
            return value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText();
        }
        if (type.IsEnum)
        {
            // Enums accept a member name or a number, such as "A" or 2.
            return value.ValueKind == JsonValueKind.String ? Enum.Parse(type, value.GetString()) : Enum.ToObject(type, value.GetInt64());
        }
        if (type == typeof(bool))
        {
            // Bools accept 0 and non-zero numbers as well as true and false.
            return value.ValueKind == JsonValueKind.Number ? value.GetInt32() != 0 : value.GetBoolean();
        }
        if (type == typeof(DateTime))
        {
            return DateTime.Parse(value.GetString(), CultureInfo.InvariantCulture);
        }
        // Arrays and List<T> are both filled through a List and converted element by element, so
        // nested lists and objects work; an array is then copied out of the list.
        if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
        {
            Type elementType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
            IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elementType));
            foreach (JsonElement each in value.EnumerateArray())
            {
                list.Add(Convert(each, elementType));
            }
            if (type.IsArray)
            {
                Array array = Array.CreateInstance(elementType, list.Count);
                list.CopyTo(array, 0);
                return array;
            }
            return list;
        }
        // A JSON object builds a nested record by the same SetMember rules, with the same
        // unknown-field exception.
        if (value.ValueKind == JsonValueKind.Object)
        {
            object obj = Activator.CreateInstance(type, true);
            foreach (JsonProperty cell in value.EnumerateObject())
            {
                SetMember(obj, cell.Name, cell.Value);
            }
            return obj;
        }
        // Everything else goes through ChangeType on the text in the invariant culture, e.g. 1.5
        // read as "1.5" for a float; a type ChangeType cannot reach throws.
        return System.Convert.ChangeType(value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText(), type, CultureInfo.InvariantCulture);
    }
}
