/*
 * Builds character-level or word-level n-gram models from a text corpus and answers "what comes
 * next" lookups from them in memory. Each training method reads the corpus line by line and counts
 * (prefix, suffix) pairs with Counter. It then groups those pairs into one map per n-gram order,
 * and each prefix keeps its suffixes in the order Counter.ToOrderedList returns. A lookup tries
 * the quadrigram, trigram and bigram maps in turn, and if none holds the prefix it returns the
 * whole unigram list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace CalviTo.data.text
{
    public class InMemoryNGrams : NGrams
    {
        private List<string> _unigrams = null;
        private Dictionary<string, List<string>> _bigrams = null;
        private Dictionary<string, List<string>> _trigrams = null;
        private Dictionary<string, List<string>> _quadrigrams = null;

        /// <summary>
        /// Keeps the given collections by reference. Lookups call ContainsKey on the maps and may
        /// return the unigram list, so none of them should be null.
        /// </summary>
        public InMemoryNGrams(List<string> unigrams,
            Dictionary<string, List<string>> bigrams,
            Dictionary<string, List<string>> trigrams,
            Dictionary<string, List<string>> quadrigrams)
        {
            _unigrams = unigrams;
            _bigrams = bigrams;
            _trigrams = trigrams;
            _quadrigrams = quadrigrams;
        }


        /// <summary>
        /// Returns the suffix list of the first map that holds the exact prefix, or else the
        /// unigram list. For maps built by the training methods, the prefix's size picks the map.
        /// In a character model "cat" can only be a quadrigram key, "at" a trigram key and "t" a
        /// bigram key, while "cats" matches none and yields the unigrams. Callers should therefore
        /// pass only the last one to three characters, or words joined by single spaces. A null
        /// prefix throws, because Dictionary.ContainsKey rejects null keys.
        /// </summary>
        public override List<string> GetMostLikelyContinuations(string prefix)
        {
            List<string> ret = new List<string>();
            // Once a map matches, found stops the later checks. This gives the higher order
            // precedence when maps passed to the constructor share a key.
            bool found = false;

            if (!found && _quadrigrams.ContainsKey(prefix))
            {
                ret = _quadrigrams[prefix];
                found = true;
            }

            if (!found && _trigrams.ContainsKey(prefix))
            {
                ret = _trigrams[prefix];
                found = true;
            }

            if (!found && _bigrams.ContainsKey(prefix))
            {
                ret = _bigrams[prefix];
                found = true;
            }

            if (!found)
            {
                ret = _unigrams;
                found = true;
            }


            return ret;
        }


        /// <summary>
        /// Copies the first maximum entries into a new list. A maximum of zero or below gives an
        /// empty list, and one beyond the count returns every entry.
        /// </summary>
        public override List<string> GetMostLikelyContinuations(string prefix, int maximum)
        {
            
            return GetMostLikelyContinuations(prefix).Take(maximum).ToList();
        }


        /// <summary>
        /// Counts each character of each word, together with the one, two and three characters
        /// before it in the same word, so no n-gram spans a space, tab or line end. Example: in
        /// "cats" the 's' at j = 3 records unigram "s", bigram ("t","s"), trigram ("at","s") and
        /// quadrigram ("cat","s"). The reader is read to its end and not closed here.
        /// </summary>
        public static InMemoryNGrams TrainCharactersNGramsFromCorpus(StreamReader reader, NGramsTrainingOptions options)
        {
            Counter<string> unigramsCounter = new Counter<string>();
            Counter<Pair<string, string>> bigramsCounter = new Counter<Pair<string, string>>();
            Counter<Pair<string, string>> trigramsCounter = new Counter<Pair<string, string>>();
            Counter<Pair<string, string>> quadrigramsCounter = new Counter<Pair<string, string>>();

            string line;
            while ((line = reader.ReadLine()) != null)
            {
                string trimmedLine = line.Trim();
                string[] words = trimmedLine.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < words.Length; i++)
                {
                    string currWord = words[i];
                    for (int j = 0; j < currWord.Length; j++)
                    {
                        // Each unit is a single UTF-16 char, so a character outside the Basic
                        // Multilingual Plane is counted as its two surrogate halves.
                        string currSuffix = currWord.Substring(j, 1);
                        if (options.UnigramsEnabled)
                        {
                            unigramsCounter.CountOne(currSuffix);
                        }
                        // The j > 0, j > 1 and j > 2 guards skip positions that lack enough
                        // earlier characters, so a two-letter word gives no trigram or quadrigram.
                        if (options.BigramsEnabled && j > 0)
                        {
                            string currPrefix = currWord.Substring(j - 1, 1);
                            bigramsCounter.CountOne(new Pair<string, string>(currPrefix, currSuffix));
                        }
                        if (options.TrigramsEnabled && j > 1)
                        {
                            string currPrefix = currWord.Substring(j - 2, 2);
                            trigramsCounter.CountOne(new Pair<string, string>(currPrefix, currSuffix));
                        }
                        if (options.QuadrigramsEnabled && j > 2)
                        {
                            string currPrefix = currWord.Substring(j - 3, 3);
                            quadrigramsCounter.CountOne(new Pair<string, string>(currPrefix, currSuffix));
                        }
                    }
                }
            }

            // An order that is switched off counts nothing, so its map ends up with no prefixes
            // and lookups pass over it.
            List<string> unigrams = unigramsCounter.ToOrderedList(true);
            Dictionary<string, List<string>> bigrams = mpConvertCounterToMap(bigramsCounter);
            Dictionary<string, List<string>> trigrams = mpConvertCounterToMap(trigramsCounter);
            Dictionary<string, List<string>> quadrigrams = mpConvertCounterToMap(quadrigramsCounter);

            InMemoryNGrams ret = new InMemoryNGrams(unigrams, bigrams, trigrams, quadrigrams);
            return ret;
        }


        /// <summary>
        /// Counts the same way as the character version, but each unit is a whole word within one
        /// line, and the prefix is the one to three preceding words joined by single spaces.
        /// Example: in the line "the cat sat down", the word "down" records ("sat","down"), ("cat
        /// sat","down") and ("the cat sat","down"). No n-gram crosses a line end.
        /// </summary>
        public static InMemoryNGrams TrainWordsNGramsFromCorpus(StreamReader reader, NGramsTrainingOptions options)
        {
            Counter<string> unigramsCounter = new Counter<string>();
            Counter<Pair<string, string>> bigramsCounter = new Counter<Pair<string, string>>();
            Counter<Pair<string, string>> trigramsCounter = new Counter<Pair<string, string>>();
            Counter<Pair<string, string>> quadrigramsCounter = new Counter<Pair<string, string>>();
            

            string line;
            while ((line = reader.ReadLine()) != null)
            {
                string trimmedLine = line.Trim();
                string[] words = trimmedLine.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < words.Length; i++)
                {
                    string currSuffix = words[i];

                    if (options.UnigramsEnabled)
                    {
                        unigramsCounter.CountOne(currSuffix);
                    }
                    if (options.BigramsEnabled && i > 0)
                    {
                        string currPrefix = words[i - 1];
                        bigramsCounter.CountOne(new Pair<string, string>(currPrefix, currSuffix));
                    }
                    if (options.TrigramsEnabled && i > 1)
                    {
                        string currPrefix = words[i - 2] + " " + words[i - 1];
                        trigramsCounter.CountOne(new Pair<string, string>(currPrefix, currSuffix));
                    }
                    if (options.QuadrigramsEnabled && i > 2)
                    {
                        string currPrefix = words[i - 3] + " " + words[i - 2] + " " + words[i - 1];
                        quadrigramsCounter.CountOne(new Pair<string, string>(currPrefix, currSuffix));
                    }
                    
                }
            }

            List<string> unigrams = unigramsCounter.ToOrderedList(true);
            Dictionary<string, List<string>> bigrams = mpConvertCounterToMap(bigramsCounter);
            Dictionary<string, List<string>> trigrams = mpConvertCounterToMap(trigramsCounter);
            Dictionary<string, List<string>> quadrigrams = mpConvertCounterToMap(quadrigramsCounter);

            InMemoryNGrams ret = new InMemoryNGrams(unigrams, bigrams, trigrams, quadrigrams);
            return ret;
        }


        /// <summary>
        /// Groups the counted pairs by prefix, appending each suffix to its prefix's list in
        /// ToOrderedList order, so every list holds at least one suffix. Example: the pairs (t,h),
        /// (a,t), (t,o) give t -&gt; [h, o] and a -&gt; [t].
        /// </summary>
        private static Dictionary<string, List<string>> mpConvertCounterToMap(Counter<Pair<string, string>> counter)
        {
            Dictionary<string, List<string>> ret = new Dictionary<string, List<string>>();
            List<Pair<string, string>> list = counter.ToOrderedList(true);
            foreach (var item in list)
            {
                if (ret.ContainsKey(item.First))
                {
                    ret[item.First].Add(item.Second);
                }
                else
                {
                    List<string> val = new List<string>();
                    val.Add(item.Second);
                    ret[item.First] = val;
                }
            }
            return ret;
        }
            
    }
}
