/*
 * Compares table entities by exact runtime type plus partition and row key, ignoring every other
 * property, for use in sets and dictionaries of entities.
 */
using System;
using System.Collections.Generic;
using Microsoft.WindowsAzure.Storage.Table;

namespace AlviVel.Common.Storage.TableStorage.Entities
{
    public class TableEntityEqualityComparer<TEntity> : IEqualityComparer<TEntity>
        where TEntity : TableEntity
    {
        /// <summary>
        /// A null for either argument throws ArgumentNullException. The same reference counts as
        /// equal at once.
        /// </summary>
        public bool Equals(TEntity? entity1, TEntity? entity2)
        {
            if (entity1 == null) throw new ArgumentNullException(nameof(entity1));
            if (entity2 == null) throw new ArgumentNullException(nameof(entity2));
            
            if (entity1 == entity2) return true;
            if (entity1 == null) return false;
            if (entity2 == null) return false;
            if (entity1.GetType() != entity2.GetType()) return false;
            return entity1.PartitionKey == entity2.PartitionKey && entity1.RowKey == entity2.RowKey;
        }

        public int GetHashCode(TEntity obj)
        {
            if (obj == null) throw new ArgumentNullException(nameof(obj));
            
            unchecked
            {
                // Example: a partition hash of 2 and a row hash of 5 give 2*397=794, then 794 XOR
                // 5 = 799. unchecked lets the multiply wrap instead of throwing on overflow, and a
                // null key adds 0.
                return ((obj.PartitionKey != null ? obj.PartitionKey.GetHashCode() : 0) * 397) ^ (obj.RowKey != null ? obj.RowKey.GetHashCode() : 0);
            }
        }
    }
}
