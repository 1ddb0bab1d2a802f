// Stands in for SQLiteNetExtensions' write operations.
// Insert-or-replace: the element's ManyToOne foreign keys are taken from the related objects, the row is written (new rows
// get their key), the children of its OneToMany lists get the element's key as their foreign key (with `recursive`, the
// children of CascadeInsert relationships are written too, and theirs in turn), and stored children that are no longer in
// a list lose their foreign key, as the real library does. A relationship left null is taken as not read: its keys stay.
// Delete with `recursive`: the stored children of CascadeDelete OneToMany relationships are deleted first, and theirs.
using System.Collections;
using SQLite;

namespace SQLiteNetExtensions.Extensions
{
    internal static class WriteOperations
    {
        public static void InsertOrReplaceWithChildren(SQLiteConnection conn, object element, bool recursive, HashSet<object> written)
        {
            if (!written.Add(element))
            {
                return;
            }

            var relationships = Relationships.Of(element.GetType());

            // Only ManyToOne keys are refreshed from related objects, and only OneToMany children
            // are written below. The library also handles OneToOne keys and ManyToMany link rows.
            foreach (var relationship in relationships.Where(r => !r.IsOneToMany))
            {
                var related = relationship.Property.GetValue(element);
                if (related == null)
                {
                    continue;
                }
                if (recursive && relationship.Attribute.IsCascadeInsert)
                {
                    InsertOrReplaceWithChildren(conn, related, recursive, written);
                }
                var relatedKey = Relationships.PrimaryKeyOf(conn, related);
                if (relatedKey != null)
                {
                    relationship.ForeignKey.SetValue(element, relatedKey);
                }
            }

            conn.InsertOrReplace(element);
            var primaryKey = Relationships.PrimaryKeyOf(conn, element);

            foreach (var relationship in relationships.Where(r => r.IsOneToMany))
            {
                if (relationship.Property.GetValue(element) is not IEnumerable list)
                {
                    continue;
                }
                var children = list.Cast<object>().ToList();
                foreach (var child in children)
                {
                    relationship.ForeignKey.SetValue(child, primaryKey);
                    if (recursive && relationship.Attribute.IsCascadeInsert)
                    {
                        InsertOrReplaceWithChildren(conn, child, recursive, written);
                    }
                }
                UpdateInverseForeignKeys(conn, relationship, primaryKey, children);
            }
        }

        static void UpdateInverseForeignKeys(SQLiteConnection conn, Relationship relationship, object primaryKey, List<object> children)
        {
            var childMapping = conn.GetMapping(relationship.EntityType);
            var table = childMapping.TableName;
            var foreignKey = Relationships.Column(childMapping, relationship.ForeignKey);
            var childPrimaryKey = childMapping.PK.Name;
            var childKeys = children.Select(c => childMapping.PK.GetValue(c)).Where(k => k != null).ToList();
            var placeholders = string.Join(",", childKeys.Select(_ => "?"));

            var detach = $"update \"{table}\" set \"{foreignKey}\" = NULL where \"{foreignKey}\" = ?";
            if (childKeys.Count > 0)
            {
                detach += $" and \"{childPrimaryKey}\" not in ({placeholders})";
            }
            conn.Execute(detach, new[] { primaryKey }.Concat(childKeys).ToArray());

            if (childKeys.Count > 0)
            {
                conn.Execute($"update \"{table}\" set \"{foreignKey}\" = ? where \"{childPrimaryKey}\" in ({placeholders})",
                    new[] { primaryKey }.Concat(childKeys).ToArray());
            }
        }

        public static void Delete(SQLiteConnection conn, object element, bool recursive)
        {
            if (recursive)
            {
                var primaryKey = Relationships.PrimaryKeyOf(conn, element);
                // Cascade deletion here follows OneToMany relationships only, whereas the library
                // also follows CascadeDelete on its other relationship kinds.
                foreach (var relationship in Relationships.Of(element.GetType()).Where(r => r.IsOneToMany && r.Attribute.IsCascadeDelete))
                {
                    var childMapping = conn.GetMapping(relationship.EntityType);
                    var children = conn.Query(childMapping,
                        $"select * from \"{childMapping.TableName}\" where \"{Relationships.Column(childMapping, relationship.ForeignKey)}\" = ?",
                        primaryKey);
                    foreach (var child in children)
                    {
                        Delete(conn, child, recursive);
                    }
                }
            }
            conn.Delete(element);
        }
    }
}

namespace SQLiteNetExtensionsAsync.Extensions
{
    // Stands in for SQLiteNetExtensionsAsync's WriteOperations: the same work, in a transaction, on the async connection's locked connection.
    public static class WriteOperations
    {
        public static Task InsertOrReplaceWithChildrenAsync(this SQLiteAsyncConnection conn, object element, bool recursive = false)
        {
            return Locked.Run(conn, c =>
            {
                c.RunInTransaction(() => SQLiteNetExtensions.Extensions.WriteOperations.InsertOrReplaceWithChildren(c, element, recursive, NewWrittenSet()));
                return true;
            });
        }

        public static Task InsertOrReplaceAllWithChildrenAsync(this SQLiteAsyncConnection conn, IEnumerable elements, bool recursive = false)
        {
            return Locked.Run(conn, c =>
            {
                c.RunInTransaction(() =>
                {
                    var written = NewWrittenSet();
                    foreach (var element in elements)
                    {
                        SQLiteNetExtensions.Extensions.WriteOperations.InsertOrReplaceWithChildren(c, element, recursive, written);
                    }
                });
                return true;
            });
        }

        public static Task DeleteAsync(this SQLiteAsyncConnection conn, object objectToDelete, bool recursive)
        {
            return Locked.Run(conn, c =>
            {
                c.RunInTransaction(() => SQLiteNetExtensions.Extensions.WriteOperations.Delete(c, objectToDelete, recursive));
                return true;
            });
        }

        static HashSet<object> NewWrittenSet() => new HashSet<object>(ReferenceEqualityComparer.Instance);
    }
}
