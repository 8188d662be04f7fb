using CalviTo.data;
using CalviTo.data.text.trie;
using CalviTo.io.serialization;
using CalviTo.text.prediction;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace CalviTo.data.text
{
    /// <summary>
    /// A TrieNode can be used to construct a prefix tree of strings.
    /// Once constructed, it can be used to get the next possible characters
    /// to autocomplete a word or even list all possible words from a given prefix.
    /// </summary>
    [Obsolete("Use Calvito.data.text.trie", false)]
    public class TrieNode : IEquatable<TrieNode>, IBasePredictor
    {
        // private members
        char _symbol;
        /// <summary>
        /// The first child of this node; deeper letters of words that share the prefix ending here.
        /// </summary>
        TrieNode _child;
        /// <summary>
        /// The next sibling on the same level; siblings are alternative letters at the same
        /// position.
        /// </summary>
        TrieNode _next;
        bool _terminal;
        ulong _frequency;
        /// <summary>
        /// Tag bytes for the binary format: one presence byte before each node, one terminal byte
        /// after its symbol.
        /// </summary>
        private const byte kNotNullTrieTag = 0x01;
        private const byte kNullTrieTag = 0x00;
        private const byte kTerminalTag = 0x01;
        private const byte kNotTerminalTag = 0x00;

        /// <summary>
        /// Create a trie node.
        /// </summary>
        /// <param name="symbol">the symbol to insert into the trie</param>
        /// <param name="child">an optional child node</param>
        /// <param name="next">an optional next node (sibling)</param>
        /// <param name="terminal">signifies the end of a word (prefix match)</param>
        /// <param name="frequency">word frequency, (usage frequency?)</param>
        public TrieNode(char symbol, TrieNode child, TrieNode next, bool terminal, ulong frequency)
        {
            _symbol = symbol;
            _child = child;
            _next = next;
            _terminal = terminal;
            _frequency = frequency;
        }

        /// <summary>
        /// Create a trie node with null child and next values.
        /// </summary>
        /// <param name="symbol">the symbol to insert into the trie</param>
        public TrieNode(char symbol)
            : this(symbol, null, null, false, 0)
        {
        }

        /// <summary>
        /// Create a trie node with null child and next values.
        /// </summary>
        /// <param name="symbol">the symbol to insert into the trie</param>
        /// <param name="child">an optional child node</param>
        /// <param name="next">an optional next node (sibling)</param>
        public TrieNode(char symbol, TrieNode child, TrieNode next)
            : this(symbol, child, next, false, 0)
        {
        }

        /// <summary>
        /// Serialize the node to the provided stream.
        /// </summary>
        /// <param name="output">a destination stream.</param>
        /// <returns>True for success.</returns>
        public bool Serialize(Stream output)
        {
            // Any exception during writing turns into a false result; a failed write may leave a
            // partial stream behind.
            bool breturn = true;
            try
            {
                // Writes a presence byte for this node, then its fields, then its next chain, then
                // its child chain, all depth first.
                mpSerialize(this, output);
                output.Flush();
            }
            catch
            {
                breturn = false;
            }
            return breturn;
        }

        /// <summary>
        /// Calculates the first full continuation
        /// for the rooted node.
        /// </summary>
        /// <returns>the first full continuation for the node</returns>
        public string GetFirstFullContinuation()
        {
            // Follows only the first child at each level, so the result is the leftmost path, e.g.
            // "c"->"a"->"t" gives "cat".
            StringBuilder ret = new StringBuilder();
            TrieNode current = this;
            while (current != null)
            {
                ret.Append(current._symbol); // letter
                current = current._child;    // child
            }
            return ret.ToString();
        }

        /// <summary>
        /// Returns the first full continuation from the given prefix.
        /// If none exists, an empty string will be returned.
        /// </summary>
        /// <param name="prefix">the prefix from which to get the first continuation</param>
        /// <returns>the first full continuation from the given prefix.</returns>
        public string GetFirstFullContinuation(string prefix)
        {
            // Empty when the prefix does not exist in the trie or ends on a node with no children.
            string ret = "";
            TrieNode prefixNode = NavigateToEndOfPrefix(prefix, this);
            if (prefixNode != null)
            {
                if (prefixNode._child != null)
                {
                    // The continuation starts below the last prefix node, so the prefix letters
                    // themselves are not included.
                    ret = prefixNode._child.GetFirstFullContinuation();
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns all possible full continuations from the rooted node.
        /// If there are none, an empty list will be returned.
        /// </summary>
        /// <returns>all possible full continuations from the rooted node.</returns>
        public List<string> GetAllFullContinuations()
        {
            List<string> ret = new List<string>();
            StringBuilder sb = new StringBuilder();
            // A leaf or a terminal node yields its own symbol as a one-letter continuation, so a
            // word that is also the prefix of a longer word is reported too.
            if (_child == null || _terminal)
            {
                sb.Clear();
                sb.Append(_symbol);
                ret.Add(sb.ToString());
            }
            // push child suffixes on the stack with the current character
            if (_child != null)
            {
                var childStrings = _child.GetAllFullContinuations();
                foreach (var childStr in childStrings)
                {
                    sb.Clear();
                    sb.Append(_symbol);
                    sb.Append(childStr);
                    ret.Add(sb.ToString());
                }
            }
            // list as sibling
            if (_next != null)
            {
                // Sibling strings are added without this node's symbol because siblings are
                // alternatives at the same position.
                var childStrings = _next.GetAllFullContinuations();
                foreach (var childStr in childStrings)
                {
                    sb.Clear();
                    sb.Append(childStr);
                    ret.Add(sb.ToString());
                }
            }
            return ret;
        }

        /// <summary>
        /// Get all possible full continuations from the cited prefix.
        /// If there are none, an empty list will be returned.
        /// </summary>
        /// <param name="word">the given prefix from which to start.</param>
        /// <returns>all possible suffixes from the given prefix</returns>
        public List<string> GetAllFullContinuations(string prefix)
        {
            List<string> ret = new List<string>();
            TrieNode prefixNode = NavigateToEndOfPrefix(prefix, this);
            if (prefixNode != null)
            {
                if (prefixNode._child != null)
                {
                    ret.AddRange(prefixNode._child.GetAllFullContinuations());
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns a list of first full continuations from a given prefix.
        /// If there are none, an empty list will be returned.
        /// </summary>
        /// <param name="prefix">the prefix from which to start.</param>
        /// <returns>the first full continuations from a given prefix</returns>
        public List<string> GetFirstFullContinuations(string prefix)
        {
            List<string> ret = new List<string>();
            TrieNode prefixNode = NavigateToEndOfPrefix(prefix, this);
            if (prefixNode != null)
            {
                if (prefixNode._child != null)
                {
                    // Both overloads return every continuation below the prefix, not just the
                    // first one.
                    ret.AddRange(prefixNode._child.GetAllFullContinuations());
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns all possible characters to continue the word from the rooted node.
        /// If there are none possible, an empty list will be returned.
        /// </summary>
        /// <returns>all possible characters to continue the word</returns>
        public List<char> GetNextPossibleChars()
        {
            List<char> ret = new List<char>();
            TrieNode currentNode = this;
            while (currentNode != null)
            {
                // Lists this node and all its siblings, that is, every letter possible at this
                // level.
                ret.Add(currentNode._symbol);
                currentNode = currentNode._next;
            }
            return ret;
        }

        /// <summary>
        /// Returns all possible characters to continue the word from the
        /// last character of the prefix. If there are none possible,
        /// an empty list will be returned.
        /// </summary>
        /// <param name="prefix">the given prefix from which to start.</param>
        /// <returns>all possible characters to continue the word from the last character of the prefix</returns>
        public List<char> GetNextPossibleChars(string prefix)
        {
            List<char> ret = new List<char>();
            TrieNode prefixNode = NavigateToEndOfPrefix(prefix, this);
            if (prefixNode != null)
            {
                if (prefixNode._child != null)
                {
                    // Children of the last prefix node are the letters that may follow the prefix.
                    ret = prefixNode._child.GetNextPossibleChars();
                }
            }
            return ret;

        }

        /// <summary>
        /// IEquatable Equals method.
        /// </summary>
        /// <param name="other">another object</param>
        /// <returns>True if the other object is a TrieNode equivalent to this one</returns>
        public bool Equals(TrieNode other)
        {
            bool ret = false;
            if (other != null)
            {
                bool equalSymbols = this._symbol == other._symbol;
                bool equalTerminal = this._terminal == other._terminal;
                bool equalFrequency = this._frequency == other._frequency;
                // Equality is structural and recursive over child and next chains, so cost grows
                // with the size of the subtree.
                bool equalChildren = true;
                if (this._child == null)
                    equalChildren = other._child == null;
                else
                    equalChildren = _child.Equals(other._child);
                bool equalNext = true;
                if (this._next == null)
                    equalNext = other._next == null;
                else
                    equalNext = _next.Equals(other._next);
                ret = equalSymbols && equalTerminal && equalFrequency && equalChildren && equalNext;
            }
            return ret;
        }

        /// <summary>
        /// Object overriden Equals method.
        /// </summary>
        /// <param name="obj">another object</param>
        /// <returns>True if the other object is a TrieNode equivalent to this one</returns>
        public override bool Equals(object obj)
        {
            return Equals(obj as TrieNode);
        }

        /// <summary>
        /// Computes a hash code from the node values and its linked nodes.
        /// </summary>
        /// <returns>the hash code</returns>
        public override int GetHashCode()
        {
            int hash = _terminal.GetHashCode();
            // Each field is rotated by a different amount before XOR, so equal values in different
            // fields do not cancel each other.
            hash ^= mpShiftAndWrap(_symbol.GetHashCode(), 2);
            hash ^= mpShiftAndWrap(_frequency.GetHashCode(), 4);
            if (_next != null)
            {
                hash ^= mpShiftAndWrap(_next.GetHashCode(), 6);
            }
            if (_child != null)
            {
                hash ^= mpShiftAndWrap(_child.GetHashCode(), 8);
            }
            return hash;
        }

        /// <summary>
        /// Textual representation of the node and its linked nodes.
        /// </summary>
        /// <returns>symbol, frequency, next and child</returns>
        public override string ToString()
        {
            string nextStr = _next != null ? _next.ToString() : "";
            string childStr = _child != null ? _child.ToString() : "";
            return string.Format("{0} : {1} : [{2}] : ({3})", _symbol, _frequency, nextStr, childStr);
        }

        /// <summary>
        /// Creates a Trie from a stream reader where words have been provided in a
        /// one line per word fashion.
        /// </summary>
        /// <param name="streamReader">the stream reader from which to read</param>
        /// <returns>the root node of the constructed trie.</returns>
        public static TrieNode ConstructFromWordList(StreamReader streamReader)
        {
            // The first letter of the first non-empty line becomes the root; later words hang off
            // it or its siblings.
            TrieNode root = null;
            string line;
            while ((line = streamReader.ReadLine()) != null)
            {
                string trimmed = line.Trim();
                // Blank and whitespace-only lines are skipped.
                bool flag = trimmed.Length > 0;
                if (flag)
                {
                    int index = 0;
                    // base case
                    if (root == null)
                    {
                        root = new TrieNode(trimmed[index]);
                    }
                    // search...
                    TrieNode current = root;
                    TrieNode parent = null;
                    while (index < trimmed.Length)
                    {
                        // A null current means the path ended; the rest of the word is appended as
                        // a chain of children under parent.
                        if (current == null)
                        {
                            current = new TrieNode(trimmed[index]);
                            // Only reached after a symbol match or a new sibling, so parent is set
                            // whenever current is null.
                            parent._child = current;
                            parent = current;
                            current = null;
                            index++;
                            // The node holding the last letter is marked terminal so that prefixes
                            // of longer words still count as words.
                            if (index == trimmed.Length)
                                parent._terminal = true;
                        }
                        else
                        {
                            if (trimmed[index] == current._symbol)
                            {
                                // reset current/prev
                                parent = current;
                                if (current._child != null)
                                {
                                    current = current._child;
                                }
                                else
                                    current = null;
                                index++;
                                if (index == trimmed.Length)
                                    parent._terminal = true;
                            }
                            else
                            {
                                // No sibling matches this letter, so a new sibling is added at the
                                // end of the level.
                                if (current._next == null)
                                {
                                    TrieNode n = new TrieNode(trimmed[index]);
                                    current._next = n;
                                    current = null;
                                    parent = n;
                                    index++;
                                    if (index == trimmed.Length)
                                        parent._terminal = true;
                                }
                                else
                                {
                                    current = current._next;
                                    // Parent is cleared while walking siblings; it is set again
                                    // once a sibling matches or is created.
                                    parent = null;
                                }
                            }
                        }
                    }
                }
            }
            return root;
        }

        /// <summary>
        /// Creates a Trie from a stream reader where words have been provided in a
        /// one line per word fashion. The line must have both a word and an associated
        /// frequency for which this function will find the most frequent suffixes.
        /// Separate with a space or a tab.
        /// </summary>
        /// <param name="streamReader">the stream reader from which to read</param>
        /// <returns>the root node of the constructed trie.</returns>
        public static TrieNode ConstructFromWordListWithFrequencies(StreamReader streamReader)
        {
            TrieNode root = null;
            string line;
            while ((line = streamReader.ReadLine()) != null)
            {
                string trimmed = line.Trim();
                // Splits on spaces and tabs, dropping empty pieces, so several separators count as
                // one.
                string[] splits = trimmed.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                string str = splits.Length > 0 ? splits[0] : "";
                ulong val = 0;
                // Only lines with exactly one word and one frequency, and a frequency that parses
                // as ulong, are inserted; all other lines are skipped.
                bool flag = splits.Length == 2;
                if (flag)
                {
                    flag = ulong.TryParse(splits[1], out val);
                }
                if (flag)
                {
                    int index = 0;
                    // base case
                    if (root == null)
                    {
                        root = new TrieNode(str[index]);
                    }
                    // search...
                    TrieNode current = root;
                    TrieNode parent = null;
                    while (index < str.Length)
                    {
                        if (current == null)
                        {
                            current = new TrieNode(str[index]);
                            parent._child = current;
                            parent = current;
                            current = null;
                            index++;
                            if (index == str.Length)
                            {
                                parent._terminal = true;
                                // The frequency is stored only on the terminal node of the word; a
                                // repeated word overwrites its earlier value.
                                parent._frequency = val;
                            }
                        }
                        else
                        {
                            if (str[index] == current._symbol)
                            {
                                // reset current/prev
                                parent = current;
                                if (current._child != null)
                                {
                                    current = current._child;
                                }
                                else
                                    current = null;
                                index++;
                                if (index == str.Length)
                                {
                                    parent._terminal = true;
                                    parent._frequency = val;
                                }
                            }
                            else
                            {
                                if (current._next == null)
                                {
                                    TrieNode n = new TrieNode(str[index]);
                                    current._next = n;
                                    current = null;
                                    parent = n;
                                    index++;
                                    if (index == str.Length)
                                    {
                                        parent._terminal = true;
                                        parent._frequency = val;
                                    }
                                }
                                else
                                {
                                    current = current._next;
                                    parent = null;
                                }
                            }
                        }
                    }
                }
            }
            return root;
        }

        /// <summary>
        /// Deserialize a Trie root node from the provided stream
        /// </summary>
        /// <param name="input">a stream from which to read</param>
        /// <returns>a TrieNode on success, null on deserialization failure</returns>
        public static TrieNode Deserialize(Stream input)
        {
            // Any read error or truncated data gives null instead of an exception.
            TrieNode root = null;
            try
            {
                root = mpDeserialize(input);
            }
            catch
            {
                root = null;
            }
            return root;
        }

        /// <summary>
        /// Deserialize a Trie root node from the provided filename 
        /// </summary>
        /// <param name="filename">the file containing a serialized TrieNode</param>
        /// <returns>a TrieNode on success, null on deserialization failure</returns>
        public static TrieNode FromFile(string filename)
        {
            TrieNode ret;
            // FileMode.Open throws if the file does not exist; that exception is not caught here.
            using (var fs = new FileStream(filename, FileMode.Open, FileAccess.Read))
            {
                ret = Deserialize(fs);
            }
            return ret;
        }

        /// <summary>
        /// Searches and returns the final node resulting of the
        /// navigation from the root until the prefix is found.
        /// The returned node is the last node of the prefix sequence.
        /// </summary>
        /// <param name="prefix">the prefix of the searched node.</param>
        /// <param name="root">the root to start the search.</param>
        /// <returns></returns>
        public static TrieNode NavigateToEndOfPrefix(string prefix, TrieNode root)
        {
            // Returns the node holding the last prefix letter, or null when any letter is missing.
            TrieNode current = root;
            TrieNode prev = null;
            int i = 0;
            // An empty prefix never enters the loop, so null is returned.
            while (i < prefix.Length)
            {
                if (current == null)
                {
                    prev = null;
                    break;
                }
                char c = prefix[i];
                if (current._symbol == c)
                {
                    prev = current;
                    current = current._child;
                    i++;
                }
                else
                {
                    // A non-matching symbol moves along the sibling list without consuming a
                    // prefix letter.
                    current = current._next;
                }
            }
            return prev;
        }

        private static TrieNode mpDeserialize(Stream reader)
        {
            TrieNode node = null;
            // read node not null tag
            int val = reader.ReadByte(); // get one byte
            // A missing presence byte means the stream ended early, which makes the whole read
            // fail.
            if (val == -1)
                throw new Exception();
            byte tag = (byte)(val);
            if (tag == kNotNullTrieTag)
            {
                byte[] buffer = new byte[8];
                // read symbol; a Read may return fewer bytes than asked for, so it reads on
                int n;
                val = 0; // get two bytes
                while (val < 2 && (n = reader.Read(buffer, val, 2 - val)) > 0)
                    val += n;
                if (val != 2)
                    throw new Exception();
                char? symbol = BitSerialization.ByteArrayToCharLE(buffer, 0);
                if (!symbol.HasValue)
                    throw new Exception();
                // read terminal
                val = reader.ReadByte();
                if (val == -1)
                    throw new Exception();
                byte terminal_tag = (byte)(val);
                // read frequency
                ulong? frequency = new ulong?(0);
                if (terminal_tag == kTerminalTag)
                {
                    val = 0;
                    while (val < 8 && (n = reader.Read(buffer, val, 8 - val)) > 0)
                        val += n;
                    if (val != 8)
                        throw new Exception();
                    frequency = BitSerialization.ByteArrayToULongLE(buffer, 0);
                }
                if (!frequency.HasValue)
                    throw new Exception();
                // Next is read before child, matching the order in which mpSerialize writes them.
                TrieNode next = mpDeserialize(reader);
                TrieNode child = mpDeserialize(reader);
                node = new TrieNode(symbol.Value, child, next, terminal_tag == kTerminalTag, frequency.Value);
            }
            return node;
        }

        private void mpSerialize(TrieNode trieNode, Stream writer)
        {
            if (trieNode == null)
                writer.WriteByte(kNullTrieTag);
            else
                writer.WriteByte(kNotNullTrieTag);
            if (trieNode != null)
            {
                var bits = BitSerialization.CharToByteArrayLE(trieNode._symbol);
                writer.Write(bits, 0, bits.Length);
                writer.WriteByte(trieNode._terminal ? kTerminalTag : kNotTerminalTag);
                if (trieNode._terminal)
                {
                    var freqBuff = BitSerialization.ULongToByteArrayLE(trieNode._frequency);
                    writer.Write(freqBuff, 0, freqBuff.Length);
                }
                mpSerialize(trieNode._next, writer);
                mpSerialize(trieNode._child, writer);
            }
        }

        private int mpShiftAndWrap(int value, int positions)
        {
            // Masks the shift to 0..31; with 0 the right shift by 32 wraps to a shift of 0 in C#,
            // so the value is ORed with itself unchanged.
            positions = positions & 0x1F;
            // Save the existing bit pattern, but interpret it as an unsigned integer.
            uint number = BitConverter.ToUInt32(BitConverter.GetBytes(value), 0);
            // Preserve the bits to be discarded.
            uint wrapped = number >> (32 - positions);
            // Shift and wrap the discarded bits.
            return BitConverter.ToInt32(BitConverter.GetBytes((number << positions) | wrapped), 0);
        }
    }
}
