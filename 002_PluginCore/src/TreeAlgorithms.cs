/*
 * Generic helpers for forests whose children come from a caller-supplied function. TraverseTree
 * walks depth-first in pre- or post-order and backs CollectMatching. PruneTree edits the children
 * lists in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal static class TreeAlgorithms
{
    /// <summary>
    /// Returns null for null input; otherwise it returns the matching nodes in pre-order, with
    /// parents before their descendants.
    /// </summary>
    public static List<T> CollectMatching<T>(IEnumerable<T> items, Func<T, IEnumerable<T>> getChildren, Func<T, bool> predicate) where T : class
    {
        if (items == null)
        {
            return null;
        }
        List<T> results = new List<T>();
        TreeAlgorithms.TraverseTree(items, getChildren, item =>
        {
            if (predicate(item))
            {
                results.Add(item);
            }
        }, true);
        return results;
    }

    /// <summary>
    /// A null children sequence ends that branch through the null check above. Recursion goes as
    /// deep as the tree.
    /// </summary>
    public static void TraverseTree<T>(IEnumerable<T> items, Func<T, IEnumerable<T>> getChildren, Action<T> action, bool parentsFirst) where T : class
    {
        if (items == null)
        {
            return;
        }
        foreach (T item in items)
        {
            if (parentsFirst)
            {
                action(item);
            }
            IEnumerable<T> children = getChildren(item);
            TreeAlgorithms.TraverseTree(children, getChildren, action, parentsFirst);
            if (!parentsFirst)
            {
                action(item);
            }
        }
    }

    /// <summary>
    /// A node with an empty child sequence counts as one leaf, and empty input gives 0. getChildren
    /// must not return null here, because Count() throws on null.
    /// </summary>
    public static int CountLeaves<T>(IEnumerable<T> items, Func<T, IEnumerable<T>> getChildren)
    {
        return items.Select(item =>
        {
            IEnumerable<T> children = getChildren(item);
            if (children.Count() != 0)
            {
                return TreeAlgorithms.CountLeaves(children, getChildren);
            }
            return 1;
        }).Aggregate(0, (total, count) => total + count);
    }

    /// <summary>
    /// Roots are at depth 1, and empty input returns 1 through the seed. For example, a root with a
    /// child that has a child gives 3.
    /// </summary>
    public static int MaxDepth<T>(IEnumerable<T> items, Func<T, IEnumerable<T>> getChildren)
    {
        return TreeAlgorithms.MaxDepthFrom(items, getChildren, 1);
    }

    private static int MaxDepthFrom<T>(IEnumerable<T> items, Func<T, IEnumerable<T>> getChildren, int depth)
    {
        return items.Aggregate(depth, (deepest, item) =>
        {
            IEnumerable<T> children = getChildren(item);
            int childDepth = ((children.Count() != 0) ? TreeAlgorithms.MaxDepthFrom(children, getChildren, depth + 1) : depth);
            if (deepest <= childDepth)
            {
                return childDepth;
            }
            return deepest;
        });
    }

    public static List<T> PruneTree<T>(List<T> items, Func<T, List<T>> getChildren, Func<T, bool> predicate)
    {
        if (items == null)
        {
            return null;
        }
        if (items.Count == 0)
        {
            return new List<T>();
        }
        // Where is lazy, so both the foreach and ToList run the filter and predicate is called
        // twice per root. Roots that fail are left out of the result, but the input list is not
        // changed.
        IEnumerable<T> kept = items.Where(item => predicate(item));
        foreach (T item in kept)
        {
            TreeAlgorithms.PruneChildren(item, getChildren, predicate);
        }
        return kept.ToList();
    }

    private static void PruneChildren<T>(T parent, Func<T, List<T>> getChildren, Func<T, bool> predicate)
    {
        List<T> children = getChildren(parent);
        if (children == null)
        {
            return;
        }
        // Iterating a copy lets RemoveAt shrink the real children list without breaking the
        // enumeration. A removed child's subtree goes with it unvisited.
        foreach (T child in new List<T>(children))
        {
            if (predicate(child))
            {
                TreeAlgorithms.PruneChildren(child, getChildren, predicate);
            }
            else
            {
                int index = children.IndexOf(child);
                children.RemoveAt(index);
            }
        }
    }
}
