/*
 * Checks Set<T>: the results of adding and removing, subset and superset relations both strict and
 * non-strict, equality, and difference, intersection, symmetric difference and union, using small
 * int and string sets.
 */
using System;
using Melmedex.Prireza.CoreDotNet.Collections;
using Xunit;

namespace Melmedex.Prireza.CoreDotNet.Tests
{
    public class SetTests
    {
        [Fact]
        public void SetAlgebra()
        {
            var a = new Set<int>(1, 2, 3);
            var b = new Set<int>(new[] { 3, 4 });
            // Add returns true only when the item was not already present.
            Assert.True(a.Add(5));
            Assert.False(a.Add(5));
            a.AddMany(new[] { 6, 6 });
            Assert.True(a.Remove(6));
            Assert.False(a.Remove(6));
            // A repeated or missing item counts once or not at all.
            Assert.Equal(1, a.RemoveMany(new[] { 5, 5, 9 }));
            Assert.True(a.Contains(2));
            Assert.False(a.Contains(4));

            var sub = new Set<int>(1, 2);
            Assert.True(sub.IsSubsetOf(a));
            Assert.True(a.IsSupersetOf(sub));
            Assert.True(sub.IsStrictSubsetOf(a));
            Assert.True(a.IsStrictSupersetOf(sub));
            Assert.False(a.IsDisjointFrom(b));
            Assert.True(sub.IsDisjointFrom(b));
            // {1, 2, 3} minus {3, 4} leaves {1, 2}.
            Assert.True(a.Difference(b).IsEqualTo(sub));
            Assert.Equal(new[] { 3 }, a.Intersection(b).ToArray());
            // {1, 2} from a, joined with {4} from b.
            Assert.True(a.SymmetricDifference(b).IsEqualTo(new Set<int>(1, 2, 4)));
            // UnionOf takes any number of sequences, and the repeated 7 is counted once.
            Assert.True(Set.UnionOf<int>(a, b, new[] { 7, 7 }).IsEqualTo(new Set<int>(1, 2, 3, 4, 7)));
            // ToArray gives no set order, so the items are sorted before comparing.
            int[] items = a.ToArray();
            Array.Sort(items);
            Assert.Equal(new[] { 1, 2, 3 }, items);
        }

        [Fact]
        public void StrictRelationsAndEquality()
        {
            var a = new Set<string>("x", "y");
            // The copy is independent, since adding "z" to it leaves a with 2 items.
            var copy = new Set<string>(a);
            Assert.True(copy.IsSubsetOf(a));
            Assert.False(copy.IsStrictSubsetOf(a));
            Assert.False(a.IsStrictSupersetOf(copy));
            // An empty set is a strict subset of any non-empty set.
            Assert.True(new Set<string>().IsStrictSubsetOf(a));
            Assert.False(a.IsEqualTo(new Set<string>("x", "z")));
            copy.Add("z");
            Assert.Equal(2, a.Count);
        }
    }
}
