/*
 * Writes a trie as a Graphviz DOT digraph. Each node becomes a vertex labelled symbol:frequency,
 * and child and next links both become unlabelled edges, so siblings appear as a chain.
 */
using System.IO;

namespace CalviTo.data.text.trie
{
    public static class TrieNodeUtils
    {
        public static void WriteDotGraph(Stream stream, TrieNode node)
        {
            // Disposing the writer also closes the caller's stream.
            using (var sw = new StreamWriter(stream))
            {
                sw.Write("digraph {\n");
                // The counter is shared by ref, so ids follow preorder: root n0, its first child
                // n1.
                ulong index = 0;
                _NodeToGraph(node, ref index, sw);
                sw.Write(" }\n");
            }
        }

        private static string _NodeToGraph(TrieNode node, ref ulong counter, StreamWriter writer)
        {
            string id = $"n{counter}";
            counter = counter + 1;
            // Node must not be null.
            writer.Write($"{id}[label=\"{node.Symbol}:{node.Frequency}\"];\n");
            if (node.Child != null)
            {
                var other = _NodeToGraph(node.Child, ref counter, writer);
                writer.Write(id + " -> " + other + ";\n");
            }
            if (node.Next != null)
            {
                var other = _NodeToGraph(node.Next, ref counter, writer);
                writer.Write(id + " -> " + other + ";\n");
            }
            return id;
        }
    }
}
