using CalviTo.data;
using CalviTo.text.prediction;
using System.Collections.Generic;
using System.Linq;
using System;
using System.IO;

namespace CalviTo.data.text.trie
{
    /// <summary>
    /// A facility for handling trie structures
    /// </summary>
    public class TrieManager : IBasePredictor
    {
        /// <summary>
        /// An insertion into a trie is done either as a child or a sibling
        /// </summary>
        private enum Relation : int
        {
            /// <summary>
            /// Tells _InsertWord whether a new node goes on parent.Child or on parent.Next.
            /// </summary>
            Child = 0,
            Sibling = 1,
        }

        /// <summary>
        /// Container for the current navigation node
        /// </summary>
        private TrieNode _current = null;

        private TrieNode _root = null;

        /// <summary>
        /// Parameterless constructor.
        /// </summary>
        public TrieManager()
        {

        }

        /// <summary>
        /// Gets and sets the trie node serving as a root.
        /// </summary>
        public TrieNode Root
        {
            get
            {
                return _root;
            }
            set
            {
                _root = value;
                // Setting a new root also moves the cursor back to it.
                ResetManagerState();
            }
        }

        /// <summary>
        /// Status variable indicating if the manager is ready for operation.
        /// </summary>
        public bool Initialized
        {
            get
            {
                bool _b = Root != null;
                return _b;
            }
        }

        /// <summary>
        /// Based on the current trie state, navigate to the provided
        /// word and return possible characters adjacent to the prefix.
        /// </summary>
        /// <param name="word">the prefix computed stateful path to navigate to</param>
        /// <returns></returns>
        public List<char> GetNextPossibleChars(string word)
        {
            // Each query starts from the root, so earlier navigation does not change the result.
            // An empty prefix, as at the start of a word, puts the cursor above the root, whose
            // children are then the first letters.
            this.ResetManagerState();
            this.NavigatePrefix(word);
            if (word.Length == 0)
                this._current = new TrieNode('\0') { Child = this.Root };
            return this.GetNextPossibleChars();
        }

        /// <summary>
        /// Given the current state as per the manager, returns the most probable,
        /// completely specified continuation. One would use this function for instance
        /// to display a predictive-auto-complete response, or to fill in fully after the
        /// rest of the word hass been completely provided.
        /// </summary>
        /// <returns></returns>
        public List<string> GetAllFullContinuations(string word)
        {
            this.ResetManagerState();
            this.NavigatePrefix(word);
            if (word.Length == 0)
                this._current = new TrieNode('\0') { Child = this.Root };
            return this.GetAllFullContinuations();
        }

        /// <summary>
        /// Based on the current trie state, navigate to the provided
        /// word and return the full continuation from the given prefix.
        /// </summary>
        /// <param name="word">the given prefix from which to start this search.ee</param>
        /// <returns>the list of full continuations</returns>
        public List<string> GetFirstFullContinuations(string word)
        {
            this.ResetManagerState();
            this.NavigatePrefix(word);
            if (word.Length == 0)
                this._current = new TrieNode('\0') { Child = this.Root };
            return this.GetAllFirstFullContinuations();
        }


        /// <summary>
        /// Performs a search insert of a word at the trie (for accounting or intializing purposes)
        /// </summary>
        /// <param name="word">the word to insert</param>
        public void InsertWordInTrie(string word)
        {
            // An empty word is ignored and does not create a root.
            if (word.Length > 0)
            {
                if (Root == null)
                {
                    this.Root = new TrieNode(word[0]);
                }
                // Called with a null parent; this is safe only because Root now holds a node and
                // is never null here.
                this._InsertWord(word, 0, this.Root, null, Relation.Child);
            }
        }

        /// <summary>
        /// Resets the state of the manager to the initial state (equal to the root)
        /// </summary>
        public void ResetManagerState()
        {
            this._current = this.Root;
        }

        /// <summary>
        /// Save the current trie
        /// </summary>
        /// <param name="filename">filename to save the trie to</param>
        /// <returns>true for success</returns>
        public bool SaveTrieToFile(string filename)
        {
            bool breturn = false;
            if (Root != null)
            {
                // FileMode.Create truncates an existing file; if serialization fails, the file may
                // hold partial data.
                using (var fs = File.Open(filename, FileMode.Create))
                {
                    breturn = Root.SerializeToStream(fs);
                }
            }
            return breturn;
        }

        /// <summary>
        /// Load a trie from file
        /// </summary>
        /// <param name="filename">the path of the file to laod from</param>
        /// <returns>true for success</returns>
        public bool LoadTrieFromFile(string filename)
        {
            bool breturn = false;
            using (var fs = File.OpenRead(filename))
            {
                // A trie that cannot be read sets Root to null, which also clears the cursor.
                this.Root = CalviTo.data.text.trie.TrieNode.DeserializeFromStream(fs);
                breturn = Root != null;
            }
            return breturn;
        }

        /// <summary>
        /// Status variable navigation function that sets the manager node cursor one more character
        /// in the cited prefix direction.
        /// </summary>
        /// <param name="prefix">a word for which to set the cursor to the last of the word</param>
        public void NavigatePrefix(string prefix)
        {
            // reset current if needs be
            if (this._current == null)
            {
                // A cursor left null by an earlier failed navigation restarts at the root.
                this._current = this.Root;
            }

            // loop state variables
            int i = 0;
            while (i < prefix.Length)
            {
                if (this._current == null)
                {
                    // Stops at a dead end and leaves the cursor null, so later queries return
                    // empty lists.
                    return;
                }
                char c = prefix[i];
                if (this._current.Symbol == c)
                {
                    // The cursor stays on the last prefix letter instead of moving to its child;
                    // queries then look at that node's children.
                    if (i < prefix.Length - 1)
                    {
                        this._current = this._current.Child;
                    }
                    i++;
                }
                else
                {
                    this._current = this._current.Next;
                }

            }
        }

        /// <summary>
        /// Get all possible characters with respect to the current state of the manager
        /// </summary>
        /// <returns></returns>
        public List<char> GetNextPossibleChars()
        {
            List<char> ret = new List<char>();

            if (this._current != null)
            {
                var communities = this._current.GetListOfChildren();
                // The letters that may follow the prefix, in sibling order.
                ret = communities.Select(tn => tn.Symbol).ToList();
            }

            return ret;
        }

        /// <summary>
        /// Retrieves all possible continuations with respect to the current state of the manager
        /// </summary>
        /// <returns></returns>
        public List<string> GetAllFullContinuations()
        {
            var list = new List<Pair<string, uint>>();

            if (this._current != null)
            {
                var children = this._current.GetListOfChildren();
                foreach (var child in children)
                {
                    // Each string begins with a child's symbol; the prefix itself is not included.
                    var childlist = this._GetAllContinuationsWithFrequencies(child, "");
                    foreach (var item in childlist)
                    {
                        list.Add(item);
                    }
                }

                // sort by frequency
                list.Sort((Pair<string, uint> p1, Pair<string, uint> p2) => {
                    if (p1.Second == p2.Second)
                        return 0;
                    else if (p1.Second > p2.Second)
                        return -1;
                    else
                        return 1;
                });
            }

            var ret = list.Select(p => p.First).ToList();

            return ret;
        }

        /// <summary>
        /// Retrieves the first full continuations from the current state node.
        /// </summary>
        /// <returns></returns>
        public List<string> GetAllFirstFullContinuations()
        {
            var list = new List<Pair<string, uint>>();

            if (this._current != null)
            {
                var children = this._current.GetListOfChildren();
                foreach (var child in children)
                {
                    var childlist = this._GetAllFirstContinuationsWithFrequencies(child, "");
                    foreach (var item in childlist)
                    {
                        list.Add(item);
                    }
                }

                // sort by frequency
                list.Sort((Pair<string, uint> p1, Pair<string, uint> p2) => {
                    if (p1.Second == p2.Second)
                        return 0;
                    else if (p1.Second > p2.Second)
                        return -1;
                    else
                        return 1;
                });
            }

            var ret = list.Select(p => p.First).ToList();

            return ret;
        }

        /// <summary>
        /// Insert a word in the trie. Being a recursive function, the maintainance of index/current/parent is a bit complicated,
        /// but basically all of the work is done on the precondition that the node is not null. If it is in the beginning on
        /// the first and several subsequent recursive calls, then the node is initialized.
        /// </summary>
        /// <param name="word">word to insert</param>
        /// <param name="index">index variable into the word: used for termination condition</param>
        /// <param name="current">the current node: is created on demand if null</param>
        /// <param name="parent">the parent node to the current node: is populated with Final to true on trie node search</param>
        /// <param name="rel">relation: Child or Sibling of the parent, dictates next recursive read operation</param>
        private void _InsertWord(string word, int index, TrieNode current, TrieNode parent, Relation rel)
        {
            if (index < word.Length)
            {
                char c = word[index];
                if (current == null)
                {
                    current = new TrieNode(c);
                    // Frequency counts how many inserted words passed through this node, so a
                    // prefix count is at least the count of any longer word.
                    current.Frequency += 1;
                    // create new
                    if (rel == Relation.Child)
                    {
                        parent.Child = current;
                    }
                    else
                    {
                        // A sibling is linked on the last node of the level, so siblings stay in
                        // insertion order.
                        parent.Next = current;
                    }
                    this._InsertWord(word, index + 1, current.Child, current, Relation.Child);
                }
                else
                {
                    if (current.Symbol == c)
                    {
                        current.Frequency += 1;
                        this._InsertWord(word, index + 1, current.Child, current, Relation.Child);
                    }
                    else
                    {
                        // A mismatch walks to the sibling at the same index; nothing is consumed
                        // and no frequency changes.
                        this._InsertWord(word, index, current.Next, current, Relation.Sibling);
                    }
                }
            }
            else
            {
                if (parent != null)
                    parent.Final = true;
            }
        }

        /// <summary>
        /// Depth first search for continuations given a node and some prefix.
        /// </summary>
        /// <param name="node">the node from which to perform the search</param>
        /// <param name="prefix">the prefix that led to this node from the root.</param>
        /// <returns></returns>
        private List<string> _GetAllContinuations(TrieNode node, string prefix)
        {
            var ret = new List<string>();

            if (node != null)
            {
                if (node.Final)
                {
                    ret.Add(String.Format("{0}{1}", prefix, node.Symbol));
                }
                var children = node.GetListOfChildren();
                foreach (var child in children)
                {
                    var pathlist = _GetAllContinuations(child, prefix + node.Symbol);
                    foreach (var item in pathlist)
                    {
                        ret.Add(item);
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Depth first search for continuations given a node and some prefix.
        /// </summary>
        /// <param name="node">the node from which to perform the search</param>
        /// <param name="prefix">the prefix that led to this node from the root.</param>
        /// <returns></returns>
        private List<Pair<string, uint>> _GetAllContinuationsWithFrequencies(TrieNode node, string prefix)
        {
            var ret = new List<Pair<string, uint>>();

            if (node != null)
            {
                if (node.Final)
                {
                    // The reported frequency is the pass-through count of the final node, so it
                    // also includes longer words that run through it.
                    ret.Add(new Pair<string, uint>(string.Format("{0}{1}", prefix, node.Symbol), node.Frequency));
                }
                var children = node.GetListOfChildren();
                foreach (var child in children)
                {
                    var pathlist = _GetAllContinuationsWithFrequencies(child, prefix + node.Symbol);
                    foreach (var item in pathlist)
                    {
                        ret.Add(item);
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Depth first search for continuations given a node and some prefix.
        /// </summary>
        /// <param name="node">the node from which to perform the search</param>
        /// <param name="prefix">the prefix that led to this node from the root.</param>
        /// <returns></returns>
        private List<Pair<string, uint>> _GetAllFirstContinuationsWithFrequencies(TrieNode node, string prefix)
        {
            var ret = new List<Pair<string, uint>>();

            if (node != null)
            {
                if (node.Final)
                {
                    ret.Add(new Pair<string, uint>(string.Format("{0}{1}", prefix, node.Symbol), node.Frequency));
                }
                else
                {
                    var children = node.GetListOfChildren();
                    foreach (var child in children)
                    {
                        var pathlist = _GetAllFirstContinuationsWithFrequencies(child, prefix + node.Symbol);
                        foreach (var item in pathlist)
                        {
                            ret.Add(item);
                        }
                    }
                }
            }

            return ret;
        }
    }
}
