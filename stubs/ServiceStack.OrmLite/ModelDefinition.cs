// Stand-in for ServiceStack.OrmLite's model metadata (OrmLite is not served): the table of a record type from
// the ServiceStack.DataAnnotations attributes. A column is each public read-write property of a plain type
// (number, bool, enum, string, char, DateTime, Guid, byte[] or their nullable forms) without [Ignore]; the
// primary key is the [PrimaryKey] property, else one named Id, else the first.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ServiceStack.DataAnnotations;

namespace ServiceStack.OrmLite
{
    public class FieldDefinition
    {
        public string Name { get; set; }
        public string Alias { get; set; }
        public string FieldName { get { return Alias ?? Name; } }
        public Type FieldType { get; set; }
        public PropertyInfo PropertyInfo { get; set; }
        public bool IsPrimaryKey { get; set; }
        public bool AutoIncrement { get; set; }
    }

    public class ModelDefinition
    {
        public string Name { get; set; }
        public string Alias { get; set; }
        public string ModelName { get { return Alias ?? Name; } }
        public List<FieldDefinition> FieldDefinitions { get; set; }
        public FieldDefinition PrimaryKey { get; set; }
    }

    public static class OrmLiteConfigExtensions
    {
        static readonly ConcurrentDictionary<Type, ModelDefinition> models = new ConcurrentDictionary<Type, ModelDefinition>();

        public static ModelDefinition GetModelMetadata(this Type modelType)
        {
            return models.GetOrAdd(modelType, Build);
        }

        static ModelDefinition Build(Type type)
        {
            var alias = type.GetCustomAttributes(typeof(AliasAttribute), true).OfType<AliasAttribute>().FirstOrDefault();
            var fields = new List<FieldDefinition>();
            foreach (PropertyInfo p in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!p.CanRead || !p.CanWrite || p.GetIndexParameters().Length > 0 || p.GetSetMethod() == null)
                    continue;
                if (p.IsDefined(typeof(IgnoreAttribute), true) || !IsPlain(p.PropertyType))
                    continue;
                var fieldAlias = p.GetCustomAttributes(typeof(AliasAttribute), true).OfType<AliasAttribute>().FirstOrDefault();
                fields.Add(new FieldDefinition
                {
                    Name = p.Name,
                    Alias = fieldAlias == null ? null : fieldAlias.Name,
                    FieldType = p.PropertyType,
                    PropertyInfo = p,
                    IsPrimaryKey = p.IsDefined(typeof(PrimaryKeyAttribute), true),
                    AutoIncrement = p.IsDefined(typeof(AutoIncrementAttribute), true),
                });
            }

            FieldDefinition key = fields.FirstOrDefault(f => f.IsPrimaryKey)
                ?? fields.FirstOrDefault(f => string.Equals(f.Name, "Id", StringComparison.OrdinalIgnoreCase))
                ?? fields.FirstOrDefault();
            if (key != null)
                key.IsPrimaryKey = true;

            return new ModelDefinition
            {
                Name = type.Name,
                Alias = alias == null ? null : alias.Name,
                FieldDefinitions = fields,
                PrimaryKey = key,
            };
        }

        static bool IsPlain(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
                || type == typeof(DateTime) || type == typeof(Guid) || type == typeof(byte[]);
        }
    }
}
