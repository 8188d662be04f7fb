using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using CalviTo.data.text.trie.hidden;

namespace CalviTo.data.text.trie
{
    /// <summary>
    /// <para>A TrieNode contains conceptually a letter and a pointer to either another TrieNode
    /// on the same level, or a TrieNode one level deeper.</para>
    /// <para>Together with a TrieManager (which is a state-machine to facilitate trie traversal),
    /// one can use a TrieNode object to contain any set of strings, one so desires.</para>
    /// <para>TrieNode can be used for instance for auto-complete ideas, or for fast and efficient
    /// dictionary lookups.</para>
    /// </summary>
    public class TrieNode
    {
        // some constants helping with binary serialization
        private const byte NULL_NODE = 0x80;
        /// <summary>
        /// Marker bytes for the binary format; deserialization treats anything other than
        /// NODE_PRESENT as an absent node.
        /// </summary>
        private const byte NODE_PRESENT = 0xFF;
        private const byte TRUE = 0xB5;
        private const byte FALSE = 0x34;

        /// <summary>
        /// A frequency/count a node may save, can be used to judge possible finality of c node
        /// </summary>
        public uint Frequency { get; set; } = 0;

        /// <summary>
        /// Marker for whether a node is a final character of a valid node in the trie.
        /// </summary>
        public bool Final { get; set; } = false;


        /// <summary>
        /// Initialize the node with a character
        /// </summary>
        /// <param name="symbol"></param>
        public TrieNode(char symbol)
        {
            this.Symbol = symbol;
        }

        /// <summary>
        /// Pointer to the next node in the trie.
        /// </summary>
        public TrieNode Child { get; set; } = null;

        /// <summary>
        /// Pointer to the next character on the same level in the trie.
        /// </summary>
        public TrieNode Next { get; set; } = null;

        /// <summary>
        /// The current character contained in the trie
        /// </summary>
        public char Symbol
        {
            get;
            set;
        }

        /// <summary>
        /// Serializes a node represented by a stream, to a provided stream recursively.
        /// </summary>
        /// <param name="stream"></param>
        public bool SerializeToStream(Stream stream)
        {
            bool breturn = true; // success marker

            try
            {
                // write symbol
                byte[] buff = BitConverter.GetBytes(this.Symbol);
                stream.Write(buff, 0, buff.Length);

                // write frequency
                buff = BitConverter.GetBytes(this.Frequency);
                stream.Write(buff, 0, buff.Length);

                // write finality
                if (this.Final)
                {
                    stream.WriteByte(TRUE);
                }
                else
                {
                    stream.WriteByte(FALSE);
                }

                // write child
                if (this.Child == null)
                {
                    stream.WriteByte(NULL_NODE);
                }
                else
                {
                    stream.WriteByte(NODE_PRESENT);
                    // Child before next; DeserializeFromStream reads in the same order. Each chain
                    // level adds a recursion frame.
                    breturn = this.Child.SerializeToStream(stream);
                }

                // write next
                if (breturn)
                {
                    if (this.Next == null)
                    {
                        stream.WriteByte(NULL_NODE);
                    }
                    else
                    {
                        stream.WriteByte(NODE_PRESENT);
                        breturn = this.Next.SerializeToStream(stream);
                    }
                }
            }
            catch
            {
                breturn = false;
            }

            return breturn;
        }

        /// <summary>
        /// Overridden Equals function.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            bool breturn = obj is TrieNode;
            TrieNode o = null;
            if (breturn) o = (TrieNode)obj;
            // compare flat
            if (breturn) breturn = this.Symbol == o.Symbol && this.Frequency == o.Frequency && this.Final == o.Final;
            // compare child null
            if (breturn) breturn = (this.Child == null && o.Child == null) || (this.Child != null && o.Child != null);
            // compare child recursive
            if (breturn) if (this.Child != null && o.Child != null) breturn = this.Child.Equals(o.Child);
            // compare next null
            if (breturn) breturn = (this.Next == null && o.Next == null) || (this.Next != null && o.Next != null);
            // compare next recursive
            if (breturn) if (this.Next != null && o.Next != null) breturn = this.Next.Equals(o.Next);
            return breturn;
        }

        public override int GetHashCode()
        {
            var hashCode = 1136842686;
            hashCode = hashCode * -1521134295 + Symbol.GetHashCode();
            hashCode = hashCode * -1521134295 + Frequency.GetHashCode();
            hashCode = hashCode * -1521134295 + Final.GetHashCode();
            // Hashes the child and next subtrees recursively, which matches the recursive Equals.
            hashCode = hashCode * -1521134295 + EqualityComparer<TrieNode>.Default.GetHashCode(Child);
            hashCode = hashCode * -1521134295 + EqualityComparer<TrieNode>.Default.GetHashCode(Next);
            return hashCode;
        }

        /// <summary>
        /// Retrieves a list of all of the children, along the .Child pointer.
        /// </summary>
        /// <returns>A list of TrieNodes</returns>
        public List<TrieNode> GetListOfChildren()
        {
            var ret = new List<TrieNode>();
            TrieNode node = this.Child;
            while (node != null)
            {
                ret.Add(node);
                node = node.Next;
            }
            return ret;
        }

        /// <summary>
        /// Retrieves a list of all of the siblings, along the .Next pointer.
        /// </summary>
        /// <returns>A list of TrieNodes</returns>
        public List<TrieNode> GetListOfSiblings()
        {
            var ret = new List<TrieNode>();
            TrieNode node = this.Next;
            while (node != null)
            {
                ret.Add(node);
                node = node.Next;
            }
            return ret;
        }

        /// <summary>
        /// Deserializes a trie node, along the first child and its next pointers, from a provided initiated stream.
        /// </summary>
        /// <param name="stream">a stream to read from</param>
        /// <returns>a trie node, the root of the read trie</returns>
        public static TrieNode DeserializeFromStream(Stream stream)
        {
            TrieNode ret = null;

            try
            {
                // The placeholder symbol is overwritten by the symbol read from the stream.
                TrieNode node = new TrieNode('a');
                bool cont = true;

                // read symbol
                byte[] buff = _ReadBuff(stream, 2);
                if (buff != null)
                    node.Symbol = BitConverter.ToChar(buff, 0);
                else
                    cont = false;

                // read frequency
                if (cont)
                {
                    buff = _ReadBuff(stream, 4);
                    if (buff != null)
                        node.Frequency = BitConverter.ToUInt32(buff, 0);
                    else
                        cont = false;
                }

                // read finality
                if (cont)
                {
                    buff = _ReadBuff(stream, 1);
                    if (buff != null)
                    {
                        if (buff[0] == TRUE)
                            node.Final = true;
                        else
                            node.Final = false;
                    }
                    else
                        cont = false;
                }

                // read child stuff
                if (cont)
                {
                    buff = _ReadBuff(stream, 1);
                    if (buff != null)
                    {
                        // Any byte other than NODE_PRESENT, including an unexpected value, counts
                        // as no child.
                        if (buff[0] == NODE_PRESENT)
                        {
                            var child = TrieNode.DeserializeFromStream(stream);
                            // A failed child read makes the whole read fail, so the result is all
                            // or nothing.
                            if (child != null)
                                node.Child = child;
                            else
                                cont = false;
                        }
                    }
                    else
                        cont = false;
                }

                // read next stuff
                if (cont)
                {
                    buff = _ReadBuff(stream, 1);
                    if (buff != null)
                    {
                        if (buff[0] == NODE_PRESENT)
                        {
                            var next = TrieNode.DeserializeFromStream(stream);
                            if (next != null)
                                node.Next = next;
                            else
                                cont = false;
                        }
                    }
                    else
                        cont = false;
                }

                if (cont)
                {
                    ret = node;
                }
            }
            catch
            {
                ret = null;
            }

            return ret;
        }

		/// <summary>
		/// Sorts all the nodes by frequency in case store wasn't sorted properly
		/// </summary>
		/// <param name="node">Trienode to sort</param>
		/// <returns>The sorted trienode</returns>
		public static TrieNode Sort(TrieNode node)
		{
			// Rebuilds the tree and returns a new root; the input nodes are left as they were.
			var ltn = new ListTrieNode(node);
			ltn.Sort();
			return ltn.ToTrieNode();
		}

		/// <summary>
		/// Given a stream of a physical size, return the bytes read.
		/// </summary>
		/// <param name="stream">the stream tofrom which to read</param>
		/// <param name="length">the size of bytes to read</param>
		/// <returns>the bytes read or null of none</returns>
		private static byte[] _ReadBuff(Stream stream, int length)
        {
            byte[] ret = new byte[length];
            // A single Read may return fewer bytes than asked for even before the end of the
            // stream, so it reads on; only the end of the stream before length bytes is failure.
            int read = 0, n;
            while (read < length && (n = stream.Read(ret, read, length - read)) > 0)
                read += n;
            if (read != length)
                ret = null;
            return ret;
        }

    }
}
