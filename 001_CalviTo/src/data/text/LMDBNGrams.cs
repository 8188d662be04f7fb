/*
 * Keeps, for each n-gram prefix, a single most likely next word in an LMDB database named "ngrams"
 * and answers lookups from it. Two static builders fill that database: one counts one- to
 * four-word continuations from a text corpus in an in-memory map of prefix to suffix counts and
 * writes each prefix's most frequent suffix, and the other copies each prefix's first continuation
 * from an SQLNGrams source. Lookups lazily open one read-only transaction and the database handle
 * on first use and keep both until Dispose. Keys and values are stored as UTF-8 strings.
 */
using LightningDB;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CalviTo.data.text
{
    /**
     * Concrete implementation of the NGram interface using LMDB (lightning memory-mapped database;
     * http://www.lmdb.tech).
     */
    public class LMDBNGrams : NGrams, IDisposable
    {
        const string NGRAMS_DB = "ngrams";

        LightningEnvironment _environment = null;
        LightningTransaction _readTransaction = null;
        LightningDatabase _ngramsDB = null;

        public LMDBNGrams(string path)
        {
            // Create LMDB environment (memory mapped file)
            _environment = new LightningEnvironment(path);
            // LMDB needs the named-database limit set before the environment opens; one slot is
            // enough for the single "ngrams" database.
            _environment.MaxDatabases = 1;
            _environment.Open();
        }

        public void Dispose()
        {
            // The read transaction is closed before the environment that owns it.
            if (_readTransaction != null)
            {
                _readTransaction.Dispose();
            }

            if (_environment != null)
            {
                _environment.Dispose();
            }            
        }

        /** Retrieves most likely continuations for a specific prefix */
        public override List<string> GetMostLikelyContinuations(string prefix)
        {
            List<string> l = new List<string>();

            // Returns an empty list when the environment is not open or the prefix is absent, and
            // at most one word otherwise, because only the best continuation is stored per prefix.
            if (_environment != null && _environment.IsOpened)
            {
                _SetupIfNecessary();

                // Get data from LMDB database
                byte[] bytes = _StringToBytes(prefix);
                var result = _readTransaction.Get(_ngramsDB, bytes);

                if (result.resultCode == MDBResultCode.Success)
                {
                    l.Add(_BytesToString(result.value.CopyToNewArray()));
                }
            }
             
            return l;
        }

        public override List<string> GetMostLikelyContinuations(string prefix, int maximum)
        {
            return GetMostLikelyContinuations(prefix);
        }

        /** Trains in-memory bi/tri/quadigrams from a corpus of sentences. Training data can then be serialized to db */
        public static void TrainWordsNGramsFromCorpus(System.IO.StreamReader corpusReader, string path,
            NGramsTrainingOptions options,
            Action<string> msgCallback = null)
        {
            // Create data structure (for now built on a simple map)
            Dictionary<string, Dictionary<string, uint>> map = new Dictionary<string, Dictionary<string, uint>>();
            // This instance is used only for its environment and helper methods, and it is
            // disposed after the dump.
            LMDBNGrams lmdb = new LMDBNGrams(path);

            // Process lines and populate map
            uint linesRead = 0;
            string ngramWord = "";
            while ((ngramWord = corpusReader.ReadLine()) != null)
            {
                string trimmedWord = ngramWord.Trim();
                string[] words = trimmedWord.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                
                // For the line "the cat sat" with all options on, the word "sat" adds counts under
                // the prefixes "", "cat" and "the cat", while "the" adds only under "". Prefixes
                // never span two lines because each line is split on its own, on spaces and tabs
                // with empty pieces dropped.
                for (int i = 0; i < words.Length; i++)
                {
                    // Populate unigrams (no prefix)
                    string prefix = "";
                    string suffix = words[i];
                    if (options.UnigramsEnabled)
                    {
                        lmdb._AddToMap(prefix, suffix, map);
                    }

                    // Populate bigrams
                    if (options.BigramsEnabled && i > 0)
                    {
                        prefix = words[i - 1];
                        lmdb._AddToMap(prefix, suffix, map);
                    }
                    
                    // Populate trigrams
                    if (options.TrigramsEnabled && i > 1)
                    {
                        prefix = words[i - 2] + " " + words[i - 1];
                        lmdb._AddToMap(prefix, suffix, map);
                    }

                    // Populate qaudrigrams
                    if (options.QuadrigramsEnabled && i > 2)
                    {
                        prefix = words[i - 3] + " " + words[i - 2] + " " + words[i - 1];
                        lmdb._AddToMap(prefix, suffix, map);
                    }
                }

                linesRead++;

                // Progress is reported every 100 lines, plus one message just before the dump.
                if (linesRead % 100 == 0 && msgCallback != null)
                {
                    msgCallback(String.Format("Processed {0} lines", linesRead));
                }
            }

            if (msgCallback != null)
            {
                msgCallback("Dumping data to db");
            }

            // Dump all data to LMDB
            lmdb._DumpMapToDb(map);
            lmdb.Dispose();
        }        

        public static void PopulateDBFromSQLNGrams(SQLNGrams ngrams, string path, Action<string> msgCallback = null)
        {
            long nRecords = ngrams.GetNumberOfRecords();
            long processedRecords = 0;

            // open, create db if it does not exist, close
            LMDBNGrams lmdb = new LMDBNGrams(path); 

            // This first transaction only creates the database if it is missing and commits, so
            // the next transaction can open it without the Create flag.
            using (var tx = lmdb._environment.BeginTransaction())
            {
                using (tx.OpenDatabase(NGRAMS_DB, new DatabaseConfiguration
                {
                    Flags = DatabaseOpenFlags.Create
                })
                )
                {
                    tx.Commit();
                }
            }

            // Reopen for update
            using (var tx = lmdb._environment.BeginTransaction())
            {
                using (var ngramsDB = tx.OpenDatabase(NGRAMS_DB))
                {
                    DateTime started = DateTime.Now;
                    DateTime now = DateTime.Now;

                    foreach(string prefix in ngrams.GetAllPrefixesIterator())
                    {
                        // Only the first returned continuation is stored; prefixes with none are
                        // skipped and not counted as processed.
                        List<string> conts = ngrams.GetMostLikelyContinuations(prefix);

                        if (conts.Count > 0)
                        {   // Skip prefixes without continuations
                            tx.Put(ngramsDB, lmdb._StringToBytes(prefix), lmdb._StringToBytes(conts[0]));
                            now = DateTime.Now;
                            processedRecords++;

                            // Every count is divisible by 1, so a time estimate goes to the
                            // callback after each stored record.
                            if (processedRecords % 1 == 0)
                            {
                                string msg = _EstimateRemainingTime(started, now, nRecords, processedRecords);

                                if (msgCallback != null)
                                {
                                    msgCallback(msg);
                                }
                            }
                        }
                    }

                    // All puts become visible in one commit at the end; nothing is written if the
                    // loop throws first.
                    tx.Commit();
                }
            }
            lmdb.Dispose();
        }

        /// <summary>
        /// Multiplies the average minutes per processed record by the records left; e.g. 10 minutes
        /// for 200 of 1000 records gives 0.05 × 800 = 40. It is only called after processedRecords
        /// has been incremented, so the division is never by zero.
        /// </summary>
        static string _EstimateRemainingTime(DateTime started, DateTime now, long nRecords, long processedRecords)
        {
            TimeSpan elapsed = now.Subtract(started);
            long recordsRemaining = nRecords - processedRecords;
            double penciled_in = ((elapsed.TotalMinutes / (double)processedRecords) * (double)recordsRemaining);

            return string.Format("Remaing {0} minutes", penciled_in);
        }

        void _SetupIfNecessary()
        {
            // Created once and kept for the object's lifetime, so every lookup reads the database
            // as it was when the first lookup began.
            if (_readTransaction == null)
            {
                _readTransaction = _environment.BeginTransaction(TransactionBeginFlags.ReadOnly);
            }

            if (_ngramsDB == null)
            {
                _ngramsDB = _readTransaction.OpenDatabase(NGRAMS_DB);
            }
        }

        byte[] _StringToBytes(string s)
        {
            return Encoding.UTF8.GetBytes(s);
        }

        string _BytesToString(byte[] b)
        {
            return Encoding.UTF8.GetString(b);
        }

        /// <summary>
        /// Counts occurrences in a two-level map of prefix to suffix to count; e.g. adding ("the",
        /// "cat") twice and ("the", "dog") once yields {"the": {"cat": 2, "dog": 1}}.
        /// </summary>
        void _AddToMap(string prefix, string suffix, Dictionary<string, Dictionary<string, uint>> map)
        {
            // Does prefix key exist ?
            if (map.ContainsKey(prefix))
            {
                // Update suffix count
                var suffixes = map[prefix];

                // Does the suffix exist ?
                if (suffixes.ContainsKey(suffix))
                {
                    suffixes[suffix]++;
                }
                else  // Add suffix
                {
                    suffixes[suffix] = 1;
                }
            }
            else // Add prefix
            {
                var newSuffixes = new Dictionary<string, uint>();
                newSuffixes[suffix] = 1;
                map[prefix] = newSuffixes;
            }
        }

        void _DumpMapToDb(Dictionary<string, Dictionary<string, uint>> map)
        {
            using (var tx = _environment.BeginTransaction())
            {
                using (var ngramsDB = tx.OpenDatabase(NGRAMS_DB, new DatabaseConfiguration { Flags = DatabaseOpenFlags.Create }))
                {
                    var compactedMap = _CompactMap(map);

                    foreach(var kp in compactedMap)
                    {
                        tx.Put(ngramsDB, _StringToBytes(kp.Key), _StringToBytes(kp.Value));
                    }

                    tx.Commit();
                }
            }
        }

        /// <summary>
        /// Reduces each prefix to its single best suffix; keys taken from the source dictionary are
        /// unique, so each is added once.
        /// </summary>
        Dictionary<string, string> _CompactMap(Dictionary<string, Dictionary<string, uint>> map)
        {
            Dictionary<string, string> compactedMap = new Dictionary<string, string>();

            foreach (var kp in map)
            {
                string key = kp.Key;

                if (!compactedMap.ContainsKey(key))
                {
                    string bestValue = _GetBestValue(map[key]);
                    compactedMap.Add(key, bestValue);
                }
            }

            return compactedMap;
        }

        /// <summary>
        /// The strict greater-than keeps the first suffix reached among equal counts, so {a:2, b:3,
        /// c:3} enumerated in that order gives b.
        /// </summary>
        string _GetBestValue(Dictionary<string, uint> d)
        {
            uint bestCount = 0;
            string bestKey = "";

            foreach (var kp in d)
            {
                if (kp.Value > bestCount)
                {
                    bestCount = kp.Value;
                    bestKey = kp.Key;
                }
            }

            return bestKey;
        }
    }
}
