/*
 * Keeps n-gram counts in a SQLite table named ngrams, one row per prefix, suffix and frequency,
 * and answers lookups with queries ordered by frequency. The constructor opens the connection and
 * records in ConnectionOpen whether that worked. Each public query method checks that flag and
 * returns nothing or zero rather than touching a connection that failed to open. The two static
 * training methods open a database, create the table if it is missing, and count every pair of the
 * corpus in an in-memory dictionary. They then write one row per distinct pair inside a single
 * transaction and dispose the instance. Unigrams are stored under the empty prefix, and an unknown
 * prefix returns nothing rather than falling back to them.
 */
using Microsoft.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.IO;

namespace CalviTo.data.text
{
    public class SQLNGrams : NGrams, IDisposable
    {
        /// <summary>
        /// Only sets the starting capacity of the training dictionary. The number of counted pairs
        /// can grow past it.
        /// </summary>
        private static int kMaxInsertions = 500000;

        /// <summary>
        /// True only if Open succeeded in the constructor.
        /// </summary>
        public bool ConnectionOpen { get; private set; }

        private SqliteConnection _connection;

        public SQLNGrams(string dbPath)
        {
            mpOpenConnection(dbPath);
        }


        /// <summary>
        /// Closes and disposes the connection. Both training methods call this themselves before
        /// returning.
        /// </summary>
        public void Dispose()
        {
            if (_connection != null)
            {
                _connection.Close();
                _connection.Dispose();
            }
        }


        /// <summary>
        /// Returns every stored suffix for the exact prefix, most frequent first. Suffixes with
        /// equal frequency come in an order SQLite does not fix. Pass "" to read the unigrams. The
        /// prefix is bound as a parameter, so its text never becomes part of the SQL.
        /// </summary>
        public override List<string> GetMostLikelyContinuations(string prefix)
        {
            List<string> ret = new List<string>();
            if (ConnectionOpen)
            {
                using (SqliteCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandText = "SELECT suffix FROM ngrams WHERE prefix=@prefix ORDER BY frequency DESC";
                    cmd.Parameters.AddWithValue("@prefix", prefix);
                    using (SqliteDataReader reader = cmd.ExecuteReader())
                    {

                        while (reader.Read())
                        {
                            ret.Add(reader.GetString(0));
                        }
                    }
                }
            }
            return ret;
        }


        /// <summary>
        /// Runs the same query with a LIMIT. Maximum is an int formatted into the SQL, so only a
        /// number appears there. LIMIT 0 gives an empty list, and a negative value means no limit
        /// in SQLite, whereas the in-memory model returns none.
        /// </summary>
        public override List<string> GetMostLikelyContinuations(string prefix, int maximum)
        {
            List<string> ret = new List<string>();
            if (ConnectionOpen)
            {
                using (SqliteCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandText = string.Format("SELECT suffix FROM ngrams WHERE prefix=@prefix ORDER BY frequency DESC LIMIT {0}", maximum);
                    cmd.Parameters.AddWithValue("@prefix", prefix);
                    using (SqliteDataReader reader = cmd.ExecuteReader())
                    {

                        while (reader.Read())
                        {
                            ret.Add(reader.GetString(0));
                        }
                    }
                }
            }
            return ret;
        }


        /// <summary>
        /// Reads the prefix of every row into one list without merging duplicates. A prefix appears
        /// once per row stored for it, and unigram rows add empty strings.
        /// </summary>
        public List<string> GetAllPrefixes()
        {
            List<string> ret = new List<string>();
            if (ConnectionOpen)
            {
                using (SqliteCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandText = "SELECT prefix FROM ngrams";
                    using (SqliteDataReader reader = cmd.ExecuteReader())
                    {

                        while (reader.Read())
                        {
                            ret.Add(reader.GetString(0));
                        }
                    }
                }
            }
            return ret;
        }


        /// <summary>
        /// Streams the same prefixes lazily. No command runs, and ConnectionOpen is not checked,
        /// until the first MoveNext. The command and reader then stay open until enumeration ends
        /// or the enumerator is disposed.
        /// </summary>
        public IEnumerable<string> GetAllPrefixesIterator()
        {
            if (ConnectionOpen)
            {
                using (SqliteCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandText = "SELECT prefix FROM ngrams";
                    using (SqliteDataReader reader = cmd.ExecuteReader())
                    {

                        while (reader.Read())
                        {
                            string prefix = reader.GetString(0);
                            yield return prefix;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// COUNT(prefix) skips rows whose prefix is NULL. Training writes "" for unigrams and never
        /// NULL, so for trained tables this equals the row count. The query yields exactly one row,
        /// so the loop reads a single value.
        /// </summary>
        public long GetNumberOfRecords()
        {
            long ret = 0;
            if (ConnectionOpen)
            {
                using (SqliteCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandText = "SELECT COUNT(prefix) FROM ngrams";
                    using (SqliteDataReader reader = cmd.ExecuteReader())
                    {

                        while (reader.Read())
                        {
                            ret = reader.GetInt64(0);
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Uses the same per-word windows of one to three preceding characters as the in-memory
        /// character training. It returns false when the database cannot be opened, and in that
        /// case nothing is read from the corpus. Every count stays in memory until the corpus ends,
        /// so memory grows with the number of distinct pairs.
        /// </summary>
        public static bool TrainCharactersNGramsFromCorpus(StreamReader corpusReader, string dbPath, NGramsTrainingOptions options, Action<string> msgCallback = null)
        {
            // The instance is disposed before returning, so its connection is closed.
            SQLNGrams ngrams = new SQLNGrams(dbPath);
            bool ret = false;
            Dictionary<Pair<string, string>, uint> map = new Dictionary<Pair<string, string>, uint>(kMaxInsertions);

            if (ngrams.ConnectionOpen)
            {
                ngrams.mpCreateTables();
                msgCallback?.Invoke("Tables created");


                string line;
                Pair<string, string> currPair;
                ulong lines = 0;
                while ((line = corpusReader.ReadLine()) != null)
                {
                    string trimmedLine = line.Trim();
                    string[] words = trimmedLine.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i < words.Length; i++)
                    {
                        string currWord = words[i];
                        for (int j = 0; j < currWord.Length; j++)
                        {
                            // Unigrams are keyed by the empty prefix, and that is how lookups
                            // later ask for them.
                            string currPrefix = "";
                            string currSuffix = currWord.Substring(j, 1);
                            if (options.UnigramsEnabled)
                            {
                                currPair = new Pair<string, string>(currPrefix, currSuffix);
                                ngrams.mpAddToMap(currPair, map);
                            }
                            if (options.BigramsEnabled && j > 0)
                            {
                                currPrefix = currWord.Substring(j - 1, 1);
                                currPair = new Pair<string, string>(currPrefix, currSuffix);
                                ngrams.mpAddToMap(currPair, map);
                            }
                            if (options.TrigramsEnabled && j > 1)
                            {
                                currPrefix = currWord.Substring(j - 2, 2);
                                currPair = new Pair<string, string>(currPrefix, currSuffix);
                                ngrams.mpAddToMap(currPair, map);
                            }
                            if (options.QuadrigramsEnabled && j > 2)
                            {
                                currPrefix = currWord.Substring(j - 3, 3);
                                currPair = new Pair<string, string>(currPrefix, currSuffix);
                                ngrams.mpAddToMap(currPair, map);
                            }

                        }
                    }
                    // Blank lines are counted too, so a progress message fires after every 100
                    // input lines, not every 100 lines with words.
                    lines++;
                    if (lines % 100 == 0)
                    {
                        msgCallback?.Invoke(string.Format("Processed {0} lines", lines));
                    }
                }
                msgCallback?.Invoke("Dumping data to db");
                ngrams.mpDumpMapToDb(map);
                ret = true;
            }
            ngrams.Dispose();
            return ret;
        }

        /// <summary>
        /// Prefixes are the one, two or three preceding words of the same line, joined by single
        /// spaces. These are the same keys the in-memory word model builds and the NGrams list
        /// overloads produce.
        /// </summary>
        public static bool TrainWordsNGramsFromCorpus(StreamReader corpusReader, string dbPath, NGramsTrainingOptions options, Action<string> msgCallback = null)
        {
            SQLNGrams ngrams = new SQLNGrams(dbPath);
            bool ret = false;
            Dictionary<Pair<string, string>, uint> map = new Dictionary<Pair<string, string>, uint>(kMaxInsertions);

            if (ngrams.ConnectionOpen)
            {
                ngrams.mpCreateTables();
                msgCallback?.Invoke("Tables created");

                string line;
                Pair<string, string> currPair;
                uint lines = 0;

                while ((line = corpusReader.ReadLine()) != null)
                {
                    string trimmedLine = line.Trim();
                    string[] words = trimmedLine.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);

                    for (int i = 0; i < words.Length; i++)
                    {
                        string currPrefix = "";
                        string currSuffix = words[i];

                        if (options.UnigramsEnabled)
                        {
                            currPair = new Pair<string, string>(currPrefix, currSuffix);
                            ngrams.mpAddToMap(currPair, map);
                        }
                        if (options.BigramsEnabled && i > 0)
                        {
                            currPrefix = words[i - 1];
                            currPair = new Pair<string, string>(currPrefix, currSuffix);
                            ngrams.mpAddToMap(currPair, map);
                        }
                        if (options.TrigramsEnabled && i > 1)
                        {
                            // Two or three prefix words are always joined with one space, because
                            // the split dropped any runs of spaces and tabs.
                            currPrefix = words[i - 2] + " " + words[i - 1];
                            currPair = new Pair<string, string>(currPrefix, currSuffix);
                            ngrams.mpAddToMap(currPair, map);
                        }
                        if (options.QuadrigramsEnabled && i > 2)
                        {
                            currPrefix = words[i-3] + " " + words[i - 2] + " " + words[i - 1];
                            currPair = new Pair<string, string>(currPrefix, currSuffix);
                            ngrams.mpAddToMap(currPair, map);
                        }

                    }
                    lines++;
                    if (lines % 100 == 0)
                    {
                        msgCallback?.Invoke(string.Format("Processed {0} lines", lines));
                    }
                }
                msgCallback?.Invoke("Dumping data to db");
                ngrams.mpDumpMapToDb(map);
                ret = true;
            }
            ngrams.Dispose();
            return ret;
        }


        /// <summary>
        /// The id column is an INTEGER PRIMARY KEY, so SQLite assigns it. Nothing makes (prefix,
        /// suffix) unique, so training into a file that already holds rows adds new rows beside the
        /// old ones instead of raising their frequency.
        /// </summary>
        private void mpCreateTables()
        {
            const string createTablesCmdPattern = @"(id INTEGER PRIMARY KEY, 
                                       prefix TEXT,
                                       suffix TEXT,
                                       frequency INTEGER)";

            using (SqliteCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandText = @"CREATE TABLE IF NOT EXISTS ngrams " + createTablesCmdPattern;

                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Counts one occurrence of the pair. Matching relies on Pair's equality, and counts are
        /// held as uint.
        /// </summary>
        private void mpAddToMap(Pair<string, string> pair, Dictionary<Pair<string, string>, uint> map)
        {
            if (map.ContainsKey(pair))
            {
                map[pair] += 1;
            }
            else
            {
                map[pair] = 1;
            }
        }

        /// <summary>
        /// Writes one row per distinct pair inside a single transaction, and every row becomes
        /// visible at Commit. If an insert throws, the transaction is disposed without Commit and
        /// is rolled back, so no partial data is kept. Row order follows dictionary enumeration,
        /// which does not matter because queries sort by frequency.
        /// </summary>
        private void mpDumpMapToDb(Dictionary<Pair<string, string>, uint> map)
        {
            using (var transaction = _connection.BeginTransaction())
            {
                foreach (var item in map)
                {
                    mpInsertNGram(item.Key.First, item.Key.Second, item.Value);
                }
                transaction.Commit();
            }
        }

        /// <summary>
        /// Inserts a row without checking for an existing row with the same prefix and suffix.
        /// </summary>
        private void mpInsertNGram(string prefix, string suffix, uint amount = 1)
        {
            using (SqliteCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandText = "INSERT INTO ngrams(prefix, suffix, frequency) VALUES(@prefix,@suffix,@amount)";

                cmd.Parameters.AddWithValue("@prefix", prefix);
                cmd.Parameters.AddWithValue("@suffix", suffix);
                cmd.Parameters.AddWithValue("@amount", amount);




                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Adds amount to an existing row's frequency, or inserts a new row when the lookup returns
        /// -1. For a found row it reads the stored frequency and writes back the sum. Example:
        /// stored 4 plus amount 3 writes 7. This takes up to three statements per call.
        /// </summary>
        private void mpInsertOrUpdateNGram(string prefix, string suffix, uint amount = 1)
        {
            using (SqliteCommand cmd = _connection.CreateCommand())
            {
                long id = mpGetIdByPrefixAndSuffix(prefix, suffix);

                if (id == -1)
                {
                    cmd.CommandText = "INSERT INTO ngrams(prefix, suffix, frequency) VALUES(@prefix,@suffix,@amount)";

                    cmd.Parameters.AddWithValue("@prefix", prefix);
                    cmd.Parameters.AddWithValue("@suffix", suffix);
                    cmd.Parameters.AddWithValue("@amount", amount);

                    cmd.ExecuteNonQuery();
                }
                else
                {
                    long currFrequency = mpGetFrequencyById(id);

                    cmd.CommandText = "UPDATE ngrams SET frequency=@frequency WHERE id=@id";

                    cmd.Parameters.AddWithValue("@frequency", currFrequency + amount);
                    cmd.Parameters.AddWithValue("@id", id);

                    cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Returns the id of the first matching row, or -1 when none matches or the connection is
        /// closed. SQLite-assigned ids start at 1, so -1 cannot be a real id here.
        /// </summary>
        private long mpGetIdByPrefixAndSuffix(string prefix, string suffix)
        {
            long ret = -1;

            if (ConnectionOpen)
            {
                using (SqliteCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandText = "SELECT id FROM ngrams WHERE prefix=@prefix and suffix=@suffix";
                    cmd.Parameters.AddWithValue("@prefix", prefix);
                    cmd.Parameters.AddWithValue("@suffix", suffix);
                    using (SqliteDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.HasRows && reader.Read())
                        {
                            ret = reader.GetInt64(0);
                        }
                    }
                }
            }

            return ret;
        }


        /// <summary>
        /// Returns 0 both for a missing row and when the connection is closed.
        /// </summary>
        private long mpGetFrequencyById(long id)
        {
            long ret = 0;
            if (ConnectionOpen)
            {
                using (SqliteCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandText = "SELECT frequency FROM ngrams WHERE id=@id";
                    cmd.Parameters.AddWithValue("@id", id);
                    using (SqliteDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.HasRows && reader.Read())
                        {
                            ret = reader.GetInt64(0);
                        }
                    }
                }
            }
            return ret;
        }



        /// <summary>
        /// Any exception from Open is caught and only leaves ConnectionOpen false. The connection
        /// object is kept either way, so Dispose can still close it. With Microsoft.Data.Sqlite's
        /// default open mode, a path that does not exist yet becomes a new empty database file.
        /// </summary>
        private void mpOpenConnection(string dbPath)
        {
            _connection = new SqliteConnection("Data Source=" + dbPath);
            try
            {
                _connection.Open();
                ConnectionOpen = true;
            }
            catch
            {
                ConnectionOpen = false;
            }
        }


        private void mpCheckIfExistsOrCreate(string dbPath)
        {
            // File.AppendText creates the file when it is missing and leaves existing content
            // untouched. The empty block only closes the writer.
            using (StreamWriter fs = File.AppendText(dbPath)) { }
        }
    }
}
