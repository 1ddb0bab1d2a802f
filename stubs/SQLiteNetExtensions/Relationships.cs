// Stands in for SQLiteNetExtensions' reflection helpers: finds the relationship properties of an entity type and the
// foreign keys that carry them (ManyToOne: the key on the same type; OneToMany: the key on the child type pointing back).
using System.Collections;
using System.Collections.ObjectModel;
using System.Reflection;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace SQLiteNetExtensions.Extensions
{
    internal sealed class Relationship
    {
        public PropertyInfo Property { get; init; }
        public RelationshipAttribute Attribute { get; init; }
        public bool IsOneToMany => Attribute is OneToManyAttribute;

        // ManyToOne: the related type; OneToMany: the element type of the collection.
        public Type EntityType { get; init; }

        // ManyToOne: the key property on the declaring type; OneToMany: the key property on the child type.
        public PropertyInfo ForeignKey { get; init; }

        public IList CreateCollection(IEnumerable<object> items)
        {
            var propertyType = Property.PropertyType;
            if (propertyType.IsArray)
            {
                var source = items.ToList();
                var array = Array.CreateInstance(EntityType, source.Count);
                for (int i = 0; i < source.Count; i++)
                {
                    array.SetValue(source[i], i);
                }
                return array;
            }

            Type concrete = propertyType.IsInterface || propertyType.IsAbstract
                ? typeof(List<>).MakeGenericType(EntityType)
                : propertyType;
            var list = (IList)Activator.CreateInstance(concrete);
            foreach (var item in items)
            {
                list.Add(item);
            }
            return list;
        }
    }

    internal static class Relationships
    {
        static readonly Dictionary<Type, List<Relationship>> known = new();

        public static List<Relationship> Of(Type type)
        {
            lock (known)
            {
                if (known.TryGetValue(type, out var found))
                {
                    return found;
                }

                var result = new List<Relationship>();
                foreach (var property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    var attribute = property.GetCustomAttribute<RelationshipAttribute>(true);
                    if (attribute == null)
                    {
                        continue;
                    }

                    // Other relationship attributes are skipped. The OneToOne, ManyToMany and
                    // TextBlob relationships that the library supports get no entry here, so they
                    // are never read or written.
                    if (attribute is OneToManyAttribute)
                    {
                        var elementType = ElementType(property.PropertyType);
                        var foreignKey = elementType == null ? null : FindForeignKey(elementType, type, type.Name + "Id");
                        // A relationship with no matching [ForeignKey] property is dropped without
                        // notice here, whereas the library reports it with an
                        // IncorrectRelationshipException.
                        if (foreignKey != null)
                        {
                            result.Add(new Relationship { Property = property, Attribute = attribute, EntityType = elementType, ForeignKey = foreignKey });
                        }
                    }
                    else if (attribute is ManyToOneAttribute)
                    {
                        var foreignKey = FindForeignKey(type, property.PropertyType, property.Name + "Id");
                        if (foreignKey != null)
                        {
                            result.Add(new Relationship { Property = property, Attribute = attribute, EntityType = property.PropertyType, ForeignKey = foreignKey });
                        }
                    }
                }

                known[type] = result;
                return result;
            }
        }

        // The property of `owner` marked [ForeignKey(typeof(target))]; with several, the one named by convention.
        static PropertyInfo FindForeignKey(Type owner, Type target, string conventionalName)
        {
            // This stub does not read a foreign key name given in the relationship attribute,
            // which the library checks first. Only properties marked [ForeignKey] count here.
            var candidates = owner.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.GetCustomAttribute<ForeignKeyAttribute>(true) is { } fk && fk.ForeignType.IsAssignableFrom(target))
                .ToList();
            if (candidates.Count <= 1)
            {
                return candidates.FirstOrDefault();
            }
            return candidates.FirstOrDefault(p => p.Name == conventionalName) ?? candidates[0];
        }

        static Type ElementType(Type collectionType)
        {
            if (collectionType.IsArray)
            {
                return collectionType.GetElementType();
            }
            var enumerable = collectionType.IsGenericType && collectionType.GetGenericTypeDefinition() == typeof(IEnumerable<>)
                ? collectionType
                : collectionType.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>));
            return enumerable?.GetGenericArguments()[0];
        }

        public static object PrimaryKeyOf(SQLiteConnection conn, object element)
        {
            return conn.GetMapping(element.GetType()).PK.GetValue(element);
        }

        public static string Column(TableMapping mapping, PropertyInfo property)
        {
            return mapping.FindColumnWithPropertyName(property.Name).Name;
        }
    }

    // Objects read during one operation, by type and primary key, so that a row is one object and loops end.
    internal sealed class ObjectCache
    {
        readonly Dictionary<(Type, object), object> objects = new();

        public bool TryGet(Type type, object primaryKey, out object element)
        {
            return objects.TryGetValue((type, primaryKey), out element);
        }

        public void Add(Type type, object primaryKey, object element)
        {
            if (primaryKey != null)
            {
                objects[(type, primaryKey)] = element;
            }
        }
    }
}
