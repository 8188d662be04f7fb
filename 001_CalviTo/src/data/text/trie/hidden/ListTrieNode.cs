using System;
using System.Collections.Generic;
using System.Linq;

namespace CalviTo.data.text.trie.hidden
{
	/// <summary>
	/// Subsidary object capturing a node with a fixed frequency and sub-child relations.
	/// </summary>
    internal class ListTrieNode
    {
        /// <summary>
        /// A frequency/count a node may save, can be used to judge possible finality of c node
        /// </summary>
        public uint Frequency { get; set; } = 0;

        /// <summary>
        /// Marker for whether a node is a final character of a valid node in the trie.
        /// </summary>
        public bool Final { get; set; } = false;

        /// <summary>
        /// Children are held as a list so they can be sorted; in ToTrieNode they go back to child
        /// and sibling links.
        /// </summary>
        public List<ListTrieNode> Children { get; set; } = new List<ListTrieNode>();

        /// <summary>
        /// Private constructor not relevant for initialization
        /// </summary>
        private ListTrieNode() { }

        /// <summary>
        /// Helper internal constructor
        /// </summary>
        /// <param name="trie">Trie to initialize from</param>
        internal ListTrieNode(TrieNode trie)
        {
            FromTrieNode(trie);
        }

        /// <summary>
        /// Symbol "c" of the node
        /// </summary>
        public char Symbol { get; set; }

        /// <summary>
        /// Initialize a listtrienode from a trienode
        /// </summary>
        /// <param name="trie">The trie node to initialize from</param>
        public void FromTrieNode(TrieNode trie)
        {
            // The root wrapper holds the given node and all its siblings as its top-level list.
            var children = trie.GetListOfSiblings();
            Children.Add(_ConvertTrieNode(trie));
            foreach (TrieNode _x in children)
            {
                Children.Add(_ConvertTrieNode(_x));
            }
        }

        /// <summary>
        /// Convert this node into a trienode
        /// </summary>
        /// <returns>The equivalent tirenode</returns>
        public TrieNode ToTrieNode()
        {
            TrieNode ret = null;
            if (Children.Count > 0)
            {
                TrieNode current = null;
                for (int i = 0; i < Children.Count; i++)
                {
                    TrieNode child = _ConvertListTrieNode(Children[i]);
                    if (i == 0)
                    {
                        ret = child;
                    }
                    else
                    {
                        // The top-level entries are linked back together as siblings of the
                        // returned root.
                        current.Next = child;
                    }
                    current = child;
                }
            }

            return ret;
        }

        /// <summary>
        /// Sort all siblings by descending frequency order
        /// </summary>
        public void Sort()
        {
            foreach(ListTrieNode node in Children)
            {
                node.Sort();
            }
            // Sorts by descending frequency after sorting each subtree; the sort is not stable, so
            // ties may change order.
            Children.Sort((ListTrieNode n1, ListTrieNode n2) => {
                if (n1.Frequency == n2.Frequency)
                    return 0;
                else if (n1.Frequency > n2.Frequency)
                    return -1;
                else
                    return 1;
            });
        }

        /// <summary>
        /// Convert the item from a tirenode to a listtrienode
        /// </summary>
        /// <param name="node">Node to convert</param>
        /// <returns>The converted node</returns>
        private ListTrieNode _ConvertTrieNode(TrieNode node)
        {
            var ret = new ListTrieNode();
            ret.Symbol = node.Symbol;
            ret.Frequency = node.Frequency;
            ret.Final = node.Final;
            ret.Children = node.GetListOfChildren().Select((TrieNode tn) => {
                return _ConvertTrieNode(tn);
            }).ToList();

            return ret;
        }

        /// <summary>
        /// Convert this node to a tirenode
        /// </summary>
        /// <param name="ltn">Node to convert</param>
        /// <returns>The converted node</returns>
        private TrieNode _ConvertListTrieNode(ListTrieNode ltn)
        {
            var trie = new TrieNode('a');
            trie.Symbol = ltn.Symbol;
            trie.Frequency = ltn.Frequency;
            trie.Final = ltn.Final;
            TrieNode current = trie;
            // The first converted entry becomes the child; later ones are chained as siblings of
            // the one before.
            for (int i = 0; i < ltn.Children.Count; i++)
            {
                var child = _ConvertListTrieNode(ltn.Children[i]);
                if (i == 0)
                {
                    // first child
                    current.Child = child;
                }
                else
                {
                    // next/sibling
                    current.Next = child;
                }
                current = child;
            }
            return trie;
        }
    }

}
