using System.Collections;
using System.Collections.Generic;

namespace Melmedex.Prireza.CoreDotNet.Collections
{
    /// <summary>
    /// An unordered list that only contains unique items
    /// </summary>
    /// <typeparam name="T"> The type of item to put in the set, must implement equals </typeparam>
    public class Set<T> : IReadOnlySet<T>
    {
        /// <summary>
        /// Only the dictionary keys matter; the bool values are never read and exist only because
        /// Dictionary needs a value type.
        /// </summary>
        Dictionary<T, bool> _set;

        /// <summary>
        /// Construct a Set and fill it with the given items
        /// </summary>
        /// <param name="items"> The items to add to the set </param>
        public Set(IEnumerable<T> items)
        {
            _set = new Dictionary<T, bool>();
            foreach (var item in items)
            {
                // The indexer is used instead of Add so that duplicate input items are silently
                // merged instead of throwing.
                _set[item] = false;
            }
        }

        /// <summary>
        /// Construct a copy of an existing set
        /// </summary>
        /// <param name="items"> The set from which to copy items </param>
        public Set(Set<T> items)
        {
            // Copies the dictionary, so later changes to either set do not affect the other.
            _set = new Dictionary<T, bool>(items._set);
        }

        /// <summary>
        /// Construct a Set from a variable number of arguments
        /// </summary>
        /// <param name="items"> A list of items to put in the set </param>
        public Set(params T[] items) : this((IEnumerable<T>) items)
        {
        }

        /// <summary>
        /// Construct a new empty Set
        /// </summary>
        public Set()
        {
            _set = new Dictionary<T, bool>();
        }

        /// <summary>
        /// Get the number of items in the set
        /// </summary>
        public int Count { get => _set.Count; }

        /// <summary>
        /// Get an enumeration of all of the items contained in this Set
        /// </summary>
        public IEnumerable<T> Items { get => _set.Keys; }

        /// <summary>
        /// Add a new, unique item to the set
        /// </summary>
        /// <param name="item"> Item to add to the set </param>
        /// <returns>
        /// True if the item was added to the set,
        /// False if the item was not added because it already existed in the set (not an error)
        /// </returns>
        public bool Add(T item)
        {
            // As per Microsoft documentation, Dictionary is an unordered key-value store.
            //    "Because this class is based on a hash table, the average time to find an
            //     element is close to a constant, O(1). The time for this method is O(n) in the
            //     worst case where n is the number of elements in the object."
            if (!Contains(item))
            {
                // Contains has already been checked, so Add cannot throw for a duplicate here. A
                // null item throws from the dictionary in both Contains and Add when T is a
                // reference type.
                _set.Add(item, false);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Add a collection of items to the set
        /// </summary>
        /// <param name="items"> Items to add. Note that items that already exist in the set will not be re-added or
        ///                      considered an error </param>
        public void AddMany(IEnumerable<T> items)
        {
            foreach (var item in items)
                Add(item);
        }

        /// <summary>
        /// Erase all of the contents of the set leaving it completely empty
        /// </summary>
        public void Clear()
        {
            _set.Clear();
        }

        /// <summary>
        /// Test whether the given item is in this set
        /// </summary>
        /// <param name="item"> Item to search for within the set </param>
        /// <returns> True if the item is contained in the set </returns>
        public bool Contains(T item)
        {
            return _set.ContainsKey(item);
        }

        /// <summary>
        /// Test whether this set is a subset of the given set. In this notion
        /// empty set is a subset of all sets. The set is a subset of itself
        /// </summary>
        /// <param name="superSet"> The super set to check this set against </param>
        /// <returns> True iff this set is a subset of the given set </returns>
        public bool IsSubsetOf(IReadOnlySet<T> superSet)
        {
            // An empty set never enters the loop and returns true, which makes it a subset of
            // every set.
            foreach (var item in _set.Keys)
            {
                if (!superSet.Contains(item))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Test if this set is a superset of the given set.
        /// </summary>
        /// <param name="subSet"> The sub set to check this set against </param>
        /// <returns> True iff this set is a super set of the given sub set </returns>
        public bool IsSupersetOf(IReadOnlySet<T> subSet)
        {
            // Delegates to the other set's own IsSubsetOf, so the result depends on that
            // implementation of IReadOnlySet.
            return subSet.IsSubsetOf(this);
        }

        /// <summary>
        /// Test whether this set is a strict subset of the given set. An empty
        /// set is defined to be a strict subset of any non-empty set. A set is not
        /// considered to be a strict subset of itself.
        /// </summary>
        /// <param name="superSet"> The super set to check this set against </param>
        /// <returns> True iff this set is a strict subset of the given set </returns>
        public bool IsStrictSubsetOf(IReadOnlySet<T> superSet)
        {
            // Comparing counts first rules out equal sets. With only the subset check, a set would
            // count as a strict subset of itself.
            if (superSet.Count <= Count)
                return false;
            return IsSubsetOf(superSet);
        }

        /// <summary>
        /// Test whether this set is a strict superset of the given set. An empty
        /// set is defined as being a strict subset of any non-empty set. A set
        /// is not considered to be a strict subset of itself.
        /// </summary>
        /// <param name="subSet"> The sub set to check this set against </param>
        /// <returns> True iff this set is a strict superset of the given sub set </returns>
        public bool IsStrictSupersetOf(IReadOnlySet<T> subSet)
        {
            return subSet.IsStrictSubsetOf(this);
        }

        /// <summary>
        /// Test whether this set is disjoint from the given set. Two disjoint sets have exactly no elements in common
        /// </summary>
        /// <param name="rhs"> The set to check against </param>
        /// <returns> True iff this set and the rhs are disjoint </returns>
        public bool IsDisjointFrom(IReadOnlySet<T> rhs)
        {
            // Iterates the other set and probes this one, so the cost grows with the size of rhs.
            foreach (var item in rhs.Items)
                if (_set.ContainsKey(item))
                    return false;
            return true;
        }

        /// <summary>
        /// All items in this set that are not in the given set (i.e. a \ b)
        /// </summary>
        /// <param name="otherSet"> The set to subtract from this one </param>
        /// <returns> The set with all items in this set removed that are also in the given set </returns>
        public Set<T> Difference(IReadOnlySet<T> otherSet)
        {
            var res = new Set<T>();
            foreach (var item in this)
                if (!otherSet.Contains(item))
                    res.Add(item);
            return res;
        }

        /// <summary>
        /// Compute whether this set is equal to the right hand side set (i.e. set equality).
        /// </summary>
        /// <param name="rhs"> The right hand side set to compare to </param>
        /// <returns> True iff both sets have all of the same items </returns>
        public bool IsEqualTo(IReadOnlySet<T> rhs)
        {
            // Equal counts plus one-way containment prove equality only because neither side holds
            // duplicates.
            if (Count != rhs.Count)
                return false;
            foreach (var item in this)
            {
                if (!rhs.Contains(item))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Get the intersection of this set with another set, i.e. all of the items
        /// that both this and the other set have in common
        /// </summary>
        /// <param name="with"> The other set to get the intersection with </param>
        /// <returns> A set of items that this set has in common with the other set </returns>
        public Set<T> Intersection(IReadOnlySet<T> with)
        {
            // Walks this set and keeps what "with" also holds; the result is a new set, and
            // neither input changes.
            var resultSet = new Set<T>();
            foreach (var item in this)
            {
                if (with.Contains(item))
                    resultSet.Add(item);
            }
            return resultSet;
        }

        /// <summary>
        /// Remove an item from the set
        /// </summary>
        /// <param name="item"> Item to remove </param>
        /// <returns>
        /// True if the item was removed from the set, False if the item was not removed because it was not in the set
        /// (not an error)
        /// </returns>
        public bool Remove(T item)
        {
            // The explicit Contains check produces the true/false result; Dictionary.Remove also
            // reports it, so the check only costs a second lookup.
            if (Contains(item))
            {
                _set.Remove(item);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Remove many items from the set
        /// </summary>
        /// <param name="items"> Items to remove. Note that if this set does not contain some item within the collection
        ///                      the item is not removed, but the number of removed items is only the number actually
        ///                      removed </param>
        public int RemoveMany(IEnumerable<T> items)
        {
            // Items missing from the set, or repeated in the input, add nothing to the count. For
            // example, removing {1, 1, 5} from {1, 2} returns 1.
            int numRemoved = 0;
            foreach (var item in items)
            {
                if(Remove(item))
                    ++numRemoved;
            }
            return numRemoved;
        }

        /// <summary>
        /// All items in either this set or the given set but not both (i.e. a ∆ b = a \ b + b \ a)
        /// </summary>
        /// <param name="otherSet"> The other set to check against </param>
        /// <returns> The set of items unique to each (this and otherSet), respectively </returns>
        public Set<T> SymmetricDifference(IReadOnlySet<T> otherSet)
        {
            Set<T> resultSet;
            // Builds a \ b, then adds b \ a from the other set's Difference. Because the two parts
            // share no items, AddMany never merges anything.
            resultSet = Difference(otherSet);
            resultSet.AddMany(otherSet.Difference(this));
            return resultSet;
        }

        /// <summary>
        /// Get this set in the form of an array
        /// </summary>
        /// <returns> An array with the same elements as this set </returns>
        public T[] ToArray()
        {
            // The array is sized from Count before enumeration, so the set must not change while
            // this runs.
            T[] result = new T[Count];
            int count = 0;
            foreach (T item in this)
            {
                result[count++] = item;
            }
            return result;
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _set.Keys.GetEnumerator();
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return _set.Keys.GetEnumerator();
        }
    }

    /// <summary>
    /// Set static class contains several functions that operate on generic Set objects
    /// </summary>
    public static class Set
    {
        /// <summary>
        /// Computes the union of all of the sets, i.e. a large set composed of all
        /// of the items of all of the requested sets.
        /// </summary>
        /// <typeparam name="T"> The type of item in the set </typeparam>
        /// <param name="sets"> All of the sets to operate on </param>
        /// <returns> A set comprised of all of the items in the given sets </returns>
        public static Set<T> UnionOf<T>(params IEnumerable<T>[] sets)
        {
            // Takes any enumerables, not just sets; duplicates across and within the inputs
            // collapse into one item.
            var resultSet = new Set<T>();
            foreach (var set in sets)
                resultSet.AddMany(set);
            return resultSet;
        }
    }
}
