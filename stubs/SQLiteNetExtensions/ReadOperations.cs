// Stands in for SQLiteNetExtensions' read operations: fills the [ManyToOne] and [OneToMany] properties of entities read
// with sqlite-net. A ManyToOne is read by its foreign key; a OneToMany is every child row whose foreign key points to the
// element. Recursive reading goes on through the relationships marked CascadeRead; each row is read once per operation,
// so a cycle (Subject -> ExamSessions -> Subject ...) ends.
using System.Linq.Expressions;
using SQLite;
using SQLiteNetExtensions.Extensions;

namespace SQLiteNetExtensions.Extensions
{
    /// <summary>
    /// Unlike the library, where FindWithChildren, GetAllWithChildren and GetChildren are public
    /// extension methods of SQLiteConnection with recursive defaulting to false, these are internal
    /// static methods and every argument is required.
    /// </summary>
    internal static class ReadOperations
    {
        public static T FindWithChildren<T>(SQLiteConnection conn, object pk, bool recursive) where T : new()
        {
            var element = conn.Find<T>(pk);
            if (element != null)
            {
                GetChildren(conn, element, recursive, new ObjectCache());
            }
            return element;
        }

        public static List<T> GetAllWithChildren<T>(SQLiteConnection conn, Expression<Func<T, bool>> filter, bool recursive) where T : new()
        {
            var query = conn.Table<T>();
            if (filter != null)
            {
                query = query.Where(filter);
            }
            var elements = query.ToList();
            var cache = new ObjectCache();
            foreach (var element in elements)
            {
                cache.Add(typeof(T), Relationships.PrimaryKeyOf(conn, element), element);
            }
            foreach (var element in elements)
            {
                GetChildren(conn, element, recursive, cache);
            }
            return elements;
        }

        public static void GetChildren(SQLiteConnection conn, object element, bool recursive, ObjectCache cache)
        {
            cache.Add(element.GetType(), Relationships.PrimaryKeyOf(conn, element), element);
            GetChildrenRecursive(conn, element, false, recursive, cache);
        }

        static void GetChildrenRecursive(SQLiteConnection conn, object element, bool onlyCascadeChildren, bool recursive, ObjectCache cache)
        {
            foreach (var relationship in Relationships.Of(element.GetType()))
            {
                if (onlyCascadeChildren && !relationship.Attribute.IsCascadeRead)
                {
                    continue;
                }

                // Only OneToMany and ManyToOne relationships reach this point. OneToOne,
                // ManyToMany and TextBlob properties are left unread here, whereas the library
                // fills them.
                if (relationship.IsOneToMany)
                {
                    GetOneToManyChildren(conn, element, relationship, recursive, cache);
                }
                else
                {
                    GetManyToOneChild(conn, element, relationship, recursive, cache);
                }
            }
        }

        static void GetManyToOneChild(SQLiteConnection conn, object element, Relationship relationship, bool recursive, ObjectCache cache)
        {
            var foreignKey = relationship.ForeignKey.GetValue(element);
            object related = null;
            if (foreignKey != null)
            {
                if (!cache.TryGet(relationship.EntityType, foreignKey, out related))
                {
                    related = conn.Find(foreignKey, conn.GetMapping(relationship.EntityType));
                    if (related != null)
                    {
                        cache.Add(relationship.EntityType, foreignKey, related);
                        if (recursive)
                        {
                            GetChildrenRecursive(conn, related, true, recursive, cache);
                        }
                    }
                }
            }
            relationship.Property.SetValue(element, related);
        }

        static void GetOneToManyChildren(SQLiteConnection conn, object element, Relationship relationship, bool recursive, ObjectCache cache)
        {
            var primaryKey = Relationships.PrimaryKeyOf(conn, element);
            var childMapping = conn.GetMapping(relationship.EntityType);
            var rows = primaryKey == null
                ? new List<object>()
                : conn.Query(childMapping,
                    $"select * from \"{childMapping.TableName}\" where \"{Relationships.Column(childMapping, relationship.ForeignKey)}\" = ?",
                    primaryKey);

            var children = new List<object>();
            var newlyRead = new List<object>();
            foreach (var row in rows)
            {
                var childKey = childMapping.PK.GetValue(row);
                if (cache.TryGet(relationship.EntityType, childKey, out var known))
                {
                    children.Add(known);
                }
                else
                {
                    cache.Add(relationship.EntityType, childKey, row);
                    children.Add(row);
                    newlyRead.Add(row);
                }
            }

            relationship.Property.SetValue(element, relationship.CreateCollection(children));

            if (recursive)
            {
                foreach (var child in newlyRead)
                {
                    GetChildrenRecursive(conn, child, true, recursive, cache);
                }
            }
        }
    }
}

namespace SQLiteNetExtensionsAsync.Extensions
{
    // Stands in for SQLiteNetExtensionsAsync's ReadOperations: the same work on the async connection's locked connection.
    public static class ReadOperations
    {
        public static Task<T> FindWithChildrenAsync<T>(this SQLiteAsyncConnection conn, object pk, bool recursive = false) where T : new()
        {
            return Locked.Run(conn, c => SQLiteNetExtensions.Extensions.ReadOperations.FindWithChildren<T>(c, pk, recursive));
        }

        public static Task<List<T>> GetAllWithChildrenAsync<T>(this SQLiteAsyncConnection conn, Expression<Func<T, bool>> filter = null, bool recursive = false) where T : new()
        {
            return Locked.Run(conn, c => SQLiteNetExtensions.Extensions.ReadOperations.GetAllWithChildren(c, filter, recursive));
        }

        public static Task GetChildrenAsync<T>(this SQLiteAsyncConnection conn, T element, bool recursive = false)
        {
            return Locked.Run(conn, c =>
            {
                SQLiteNetExtensions.Extensions.ReadOperations.GetChildren(c, element, recursive, new ObjectCache());
                return true;
            });
        }
    }

    internal static class Locked
    {
        public static Task<TResult> Run<TResult>(SQLiteAsyncConnection conn, Func<SQLiteConnection, TResult> work)
        {
            return Task.Run(() =>
            {
                var connection = conn.GetConnection();
                using (connection.Lock())
                {
                    return work(connection);
                }
            });
        }
    }
}
