using System.Collections.Generic;

namespace Melmedex.Prireza.CoreDotNet.Collections
{
    /// <summary>
    /// A read-only view of a set. The set operations return a new Set&lt;T&gt; rather than changing
    /// either operand.
    /// </summary>
    public interface IReadOnlySet<T> : IEnumerable<T>
    {
        /// <summary>
        /// The number of elements in the
        /// colletion
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Iterates the same elements as the enumerator inherited from IEnumerable&lt;T&gt;.
        /// </summary>
        IEnumerable<T> Items { get; }

        /// <summary>
        /// returns true if this set is a
        /// subset of <paramref name="superSet"/>
        /// </summary>
        /// <param name="superSet">The set in question</param>
        /// <returns></returns>
        bool IsSubsetOf(IReadOnlySet<T> superSet);

        /// <summary>
        /// returns true if this set is a
        /// superset of <paramref name="subSet"/>
        /// </summary>
        /// <param name="subSet">The set in question</param>
        /// <returns></returns>
        bool IsSupersetOf(IReadOnlySet<T> subSet);

        /// <summary>
        /// returns true if <paramref name="item"/>
        /// is an element in this set
        /// </summary>
        /// <param name="item">The item in question</param>
        /// <returns></returns>
        bool Contains(T item);

        /// <summary>
        /// true if this set and <paramref name="rhs"/>
        /// have no elements in common
        /// </summary>
        /// <param name="rhs">the set in question</param>
        /// <returns></returns>
        bool IsDisjointFrom(IReadOnlySet<T> rhs);

        /// <summary>
        /// returns the difference between this collection
        /// and <paramref name="otherSet"/>
        /// </summary>
        /// <param name="otherSet">The set to subtract from this one</param>
        /// <returns>
        /// A new set containing the elements in this
        /// set that ARE NOT in <paramref name="otherSet"/>
        /// </returns>
        Set<T> Difference(IReadOnlySet<T> otherSet);

        /// <summary>
        /// returns true if this set is a strict
        /// subset of <paramref name="superSet"/>
        /// </summary>
        /// <param name="superSet">the set in question</param>
        /// <returns></returns>
        bool IsStrictSubsetOf(IReadOnlySet<T> superSet);

        /// <summary>
        /// returns true of this set is a strict
        /// superset of <paramref name="subSet"/>
        /// </summary>
        /// <param name="subSet">The set in question</param>
        /// <returns></returns>
        bool IsStrictSupersetOf(IReadOnlySet<T> subSet);

        /// <summary>
        /// true if this set is equal to the <paramref name="rhs"/> set
        /// </summary>
        /// <param name="rhs">the object in question</param>
        /// <returns></returns>
        bool IsEqualTo(IReadOnlySet<T> rhs);

        /// <summary>
        /// returns the intersection of this and <paramref name="with"/>
        /// </summary>
        /// <param name="with">the set to intersect with</param>
        /// <returns></returns>
        Set<T> Intersection(IReadOnlySet<T> with);
    }
}
