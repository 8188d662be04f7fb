/*
 * These are xUnit tests for a shared library. They cover RSA-signed licences and permissions,
 * activation files, AES helpers and encrypted files, byte-order serialization, a properties
 * reader, n-gram models held in memory, in SQLite and in LMDB, tries, small collections, atomics,
 * 2D geometry and timers. Tests that touch disk write into fresh folders from Temp, so none reads
 * another's files. Parallel runs are disabled for the whole assembly because one test changes
 * Environment.CurrentDirectory, which is shared by the whole process. OneByteAtATimeStream makes
 * the readers under test cope with short reads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using CalviTo.config;
using CalviTo.crypto.activation;
using CalviTo.crypto.aes;
using CalviTo.crypto.random;
using CalviTo.crypto.rsa;
using CalviTo.crypto.storage;
using CalviTo.data;
using CalviTo.data.text;
using CalviTo.data.text.trie;
using CalviTo.concurrent;
using CalviTo.io.serialization;
using CalviTo.timers;
using QuadernoElettronico.Common;
using Xunit;
using Geo = CalviTo.geom.geom2d;
using TrieNode = CalviTo.data.text.TrieNode;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace QuadernoElettronico.Tests
{
    /// <summary>
    /// Helpers that give each test its own inputs. The folders they create are not deleted
    /// afterwards.
    /// </summary>
    internal static class Temp
    {
        /// <summary>
        /// The "N" format gives 32 hex digits with no dashes, so every call makes a new, empty
        /// folder under the system temp path.
        /// </summary>
        public static string NewDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "qe-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// Wraps a string as UTF-8 bytes in a reader, so corpus and word-list loaders read it just
        /// as they would read a file.
        /// </summary>
        public static StreamReader Reader(string text)
        {
            return new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes(text)));
        }
    }

    /// <summary>A stream that, as a pipe or a network stream may, gives one byte per Read.</summary>
    internal class OneByteAtATimeStream : MemoryStream
    {
        public OneByteAtATimeStream(byte[] data) : base(data) { }

        /// <summary>
        /// Caps every request at one byte. Math.Min leaves a request for zero bytes at zero. A
        /// loader that expects one Read to fill its buffer would see partial data here.
        /// </summary>
        public override int Read(byte[] buffer, int offset, int count) => base.Read(buffer, offset, Math.Min(count, 1));
    }

    public class LicenceTests
    {
        /// <summary>
        /// One key pair is shared by the whole class, so licences signed in SignedLicence verify
        /// with Keys' public key in every test.
        /// </summary>
        private static readonly RSAKeyGenerator Keys = new RSAKeyGenerator();

        private static Licence SignedLicence()
        {
            // MachineId is this machine's id, which lets the read-back test compare it with
            // SystemInfo.GetCombinedIds. Only Classe1 is set.
            var licence = new Licence { MaxNotebooks = 3, MaxPages = 5, Classe1 = true, Date = new DateTime(2026, 1, 2),
                MachineId = Licence.GetMachineId() };
            // Signing needs the XML holding the private key, and must report success before the
            // licence is used.
            Assert.True(licence.SignLicence(Keys.GetXMLPrivateAndPublicKey()));
            return licence;
        }

        [Fact]
        public void SignedLicenceReadFromJsonChecksAndEnablesItsClasses()
        {
            // The file takes the library's own licence file name, so GetLicence reads it exactly
            // as it would a real licence.
            string file = Path.Combine(Temp.NewDir(), Licence.LICENCE_FILENAME);
            File.WriteAllText(file, SignedLicence().ToJson());

            Licence read = Licence.GetLicence(file);

            Assert.True(read.CheckSignature(Keys.GetXMLPublicKey()));
            Assert.Equal(CalviTo.system.SystemInfo.GetCombinedIds(), read.MachineId);
            // Classe1 maps to CLASSE_PRIMA. Classe2 was never set, so CLASSE_SECONDA stays
            // disabled.
            Assert.True(read.IsClassEnabled(Common.Constants.CLASSE_PRIMA));
            Assert.False(read.IsClassEnabled(Common.Constants.CLASSE_SECONDA));
        }

        [Fact]
        public void TamperedFieldOrOtherKeyFailsTheSignature()
        {
            Licence licence = SignedLicence();
            // A freshly generated key pair differs from Keys, so verification fails even before
            // any field is changed.
            Assert.False(licence.CheckSignature(new RSAKeyGenerator().GetXMLPublicKey()));
            // Changing MaxPages after signing breaks the check with the right key. This shows
            // MaxPages is covered by the signature.
            licence.MaxPages = 500;
            Assert.False(licence.CheckSignature(Keys.GetXMLPublicKey()));
        }

        [Fact]
        public void MissingOrMalformedLicenceFileGivesNull()
        {
            string dir = Temp.NewDir();
            File.WriteAllText(Path.Combine(dir, "bad.lcc"), "{not json");
            // Both a missing file and text that is not JSON give null rather than an exception.
            Assert.Null(Licence.GetLicence(Path.Combine(dir, "missing.lcc")));
            Assert.Null(Licence.GetLicence(Path.Combine(dir, "bad.lcc")));
        }

        [Fact]
        public void MachineIdIsStableAndIdentifiesThisMachine()
        {
            string id = Licence.GetMachineId();
            Assert.False(string.IsNullOrEmpty(id));
            // GetMachineId gives the same value as SystemInfo.GetCombinedIds, and the value is not
            // empty.
            Assert.Equal(id, CalviTo.system.SystemInfo.GetCombinedIds());
        }

        [Fact]
        public void PermissionsRoundTripThroughJson()
        {
            // Classe3 maps to CLASSE_TERZA. The other classes stay off after the JSON round trip.
            var permissions = new Permissions { MaxNotesPerPage = 4, Classe3 = true };
            Permissions read = Permissions.Deserialize(permissions.Serialize());
            Assert.Equal(4, read.MaxNotesPerPage);
            Assert.True(read.IsClassEnabled(Common.Constants.CLASSE_TERZA));
            Assert.False(read.IsClassEnabled(Common.Constants.CLASSE_PRIMA));
        }
    }

    public class CryptoTests
    {
        [Fact]
        public void RsaSignsAndVerifiesWithGeneratedKeys()
        {
            // The key size is set to 1024 bits here. The default size is checked at the end of the
            // test.
            var keys = new RSAKeyGenerator(1024);
            var signer = new RSA(keys.GetXMLPrivateAndPublicKey());
            var verifier = new RSA(keys.GetXMLPublicKey());
            // Both sides must be initialized before signing or verifying. The verifier holds only
            // the public key.
            Assert.True(signer.Initialize());
            Assert.True(verifier.Initialize());
            byte[] data = Encoding.UTF8.GetBytes("quaderno");
            byte[] signature = signer.SignData(data);

            Assert.True(verifier.VerifySignature(data, signature));
            // A change of one letter in the data makes the same signature fail.
            Assert.False(verifier.VerifySignature(Encoding.UTF8.GetBytes("quaderni"), signature));

            // Parsing the public XML from a default generator shows its key is 2048 bits.
            var defaultKey = new System.Security.Cryptography.RSACryptoServiceProvider();
            defaultKey.FromXmlString(new RSAKeyGenerator().GetXMLPublicKey());
            Assert.Equal(2048, defaultKey.KeySize);
        }

        [Fact]
        public void ActivatorActivatesThisMachineAndRefusesAnother()
        {
            var keys = new RSAKeyGenerator();
            string dir = Temp.NewDir();
            string file = Path.Combine(dir, "ms.dat");
            // The activator with the private key writes the activation file. The checker built on
            // the next step has only the public key.
            var activator = new CalviTo.crypto.activation.Activator(keys.GetXMLPrivateAndPublicKey());
            Assert.True(activator.CreateActivationFile(file));

            var checker = new CalviTo.crypto.activation.Activator(keys.GetXMLPublicKey());
            Assert.True(checker.IsActivated(file));
            // The overload that takes an explicit machine id refuses any id but this machine's.
            Assert.False(checker.IsActivated("another-machine", file));

            bool continued = false;
            // The checker runs the callback when the file verifies. The flag shows it ran.
            Assert.True(new ActivationChecker(keys.GetXMLPublicKey(), () => continued = true).Check(file));
            Assert.True(continued);
        }

        [Fact]
        public void PermissionsManagerAndTimedActivatorWorkInTheirFolder()
        {
            var keys = new RSAKeyGenerator();
            string dir = Temp.NewDir();
            string saved = Environment.CurrentDirectory;
            // PermissionsManager.IsActivated and TimedActivator.IsActivated take no folder, so the
            // test moves the current directory to dir to let them find the files written there.
            // The finally block restores it.
            Environment.CurrentDirectory = dir;
            try
            {
                byte[] permissions = Encoding.UTF8.GetBytes(new Permissions { MaxPages = 9 }.Serialize());
                Assert.True(new PermissionsManager(keys.GetXMLPrivateAndPublicKey()).Activate(dir, permissions));
                Assert.True(new PermissionsManager(keys.GetXMLPublicKey()).IsActivated(out byte[] read));
                Assert.Equal(9, Permissions.Deserialize(Encoding.UTF8.GetString(read)).MaxPages);

                // A span of one day makes the activation valid now.
                Assert.True(new TimedActivator(keys.GetXMLPrivateAndPublicKey()).Activate(TimeSpan.FromDays(1), dir));
                Assert.True(new TimedActivator(keys.GetXMLPublicKey()).IsActivated());
                bool continued = false;
                new TimedActivationChecker(keys.GetXMLPublicKey(), () => continued = true).Check();
                Assert.True(continued);

                // Activating again in the same folder with a span of minus one day leaves the
                // check failing.
                Assert.True(new TimedActivator(keys.GetXMLPrivateAndPublicKey()).Activate(TimeSpan.FromDays(-1), dir));
                Assert.False(new TimedActivator(keys.GetXMLPublicKey()).IsActivated());
            }
            finally
            {
                Environment.CurrentDirectory = saved;
            }
        }

        [Fact]
        public void AesRoundTripsAndCryptoFileStoresEncrypted()
        {
            byte[] key = EncoderDecoder.GenerateAES256Key();
            byte[] iv = EncoderDecoder.GenerateAES256IV();
            // The id and the salt string travel in one ciphertext. The decrypted tuple holds a
            // nullable long and the string.
            Tuple<long?, string> id = EncoderDecoder.DecryptIdAndStringSalt(EncoderDecoder.EncryptId(42L, "sale", key, iv), key, iv);
            Assert.Equal(42L, id.Item1);
            Assert.Equal("sale", id.Item2);
            Assert.Equal("testo", EncoderDecoder.DecryptString(EncoderDecoder.EncryptString("testo", key, iv), key, iv));
            // Hex encoding of 0xAB, 0x01 and decoding it back gives the same two bytes.
            Assert.Equal(new byte[] { 0xAB, 0x01 }, EncoderDecoder.HexStringToByteArray(EncoderDecoder.ByteArrayToHexString(new byte[] { 0xAB, 0x01 })));

            string file = Path.Combine(Temp.NewDir(), "data.bin");
            var cryptoFile = new CryptoFile(key, iv);
            Assert.True(cryptoFile.WriteEncrypted(new byte[] { 1, 2, 3 }, file));
            // The bytes on disk differ from the plaintext, yet ReadEncrypted with the same key and
            // IV restores them.
            Assert.NotEqual(new byte[] { 1, 2, 3 }, File.ReadAllBytes(file));
            Assert.Equal(new byte[] { 1, 2, 3 }, cryptoFile.ReadEncrypted(file));
        }

        [Fact]
        public void RandomStringsKeepTheirLengthRange()
        {
            var rng = new RNGUtilities();
            for (int i = 0; i < 20; i++)
            {
                string s = rng.GenerateRandomString(3, 6);
                // InRange is inclusive, so lengths 3 and 6 both pass. Twenty draws sample the
                // range.
                Assert.InRange(s.Length, 3, 6);
            }
        }

        [Fact]
        public void BitSerializationKeepsByteOrderAndRefusesShortArrays()
        {
            Assert.Equal(new byte[] { 0, 0, 0, 0, 0, 0, 1, 2 }, BitSerialization.LongToByteArrayBE(0x0102));
            Assert.Equal(-5L, BitSerialization.ByteArrayToLongBE(BitSerialization.LongToByteArrayBE(-5), 0));
            Assert.Equal(new byte[] { 2, 1, 0, 0, 0, 0, 0, 0 }, BitSerialization.ULongToByteArrayLE(0x0102));
            Assert.Equal(ulong.MaxValue - 1, BitSerialization.ByteArrayToULongLE(BitSerialization.ULongToByteArrayLE(ulong.MaxValue - 1), 0));
            // 'è' lies outside ASCII, yet it round-trips through its two little-endian bytes.
            Assert.Equal('è', BitSerialization.ByteArrayToCharLE(BitSerialization.CharToByteArrayLE('è'), 0));
            // Seven bytes are too few for a long, so the reader gives null instead of throwing.
            Assert.Null(BitSerialization.ByteArrayToLongBE(new byte[7], 0));
            // From offset 1, only one byte of two remains, which is too short for a char.
            Assert.Null(BitSerialization.ByteArrayToCharLE(new byte[2], 1));
        }
    }

    public class ConfigTests
    {
        [Fact]
        public void ConfigReadsWritesAndTypesItsProperties()
        {
            string file = Path.Combine(Temp.NewDir(), "app.set");
            // The input holds a comment line, a value that is not an int, and a value that
            // contains '='.
            File.WriteAllText(file, "# comment\nname=quaderno\nactive=true\npages=12\nbad=x\nsum=1+1=2\n");
            var config = new Config();
            Assert.True(config.ReadProperties(file));
            Assert.Equal("quaderno", config.Get("name"));
            Assert.True(config.GetBoolean("active"));
            Assert.Equal(12, config.GetInt("pages"));
            // "bad" is stored, but GetInt gives null because "x" is not a number.
            Assert.Null(config.GetInt("bad"));
            Assert.Null(config.Get("missing"));
            // Only the first '=' separates key from value, so the rest of the line stays in the
            // value.
            Assert.Equal("1+1=2", config.Get("sum"));

            string copy = Path.Combine(Path.GetDirectoryName(file), "copy.set");
            // Writing to a copy and reading it back keeps typed values such as pages=12.
            Assert.True(config.WriteProperties(copy));
            var reread = new Config();
            reread.ReadProperties(copy);
            Assert.Equal(12, reread.GetInt("pages"));

            // A refused line fails the read, wherever it stands.
            File.WriteAllText(file, "nome=Anna\nsenza uguale\nclasse=2\n");
            Assert.False(new Config().ReadProperties(file));
        }
    }

    public class NGramsTests
    {
        /// <summary>
        /// Every line starts with "il". "gatto" follows "il" twice and "cane" only once.
        /// </summary>
        private const string Corpus = "il gatto mangia\nil gatto dorme\nil cane mangia\n";

        [Fact]
        public void InMemoryNGramsGiveTheMostLikelyContinuation()
        {
            InMemoryNGrams words = InMemoryNGrams.TrainWordsNGramsFromCorpus(Temp.Reader(Corpus), new NGramsTrainingOptions());
            // Hence "gatto", seen two times out of three after "il".
            Assert.Equal("gatto", words.GetMostLikelyContinuations("il").First());
            // With an empty context the top answer is "il", the first word of all three lines.
            Assert.Equal("il", words.GetMostLikelyContinuations("").First());

            InMemoryNGrams chars = InMemoryNGrams.TrainCharactersNGramsFromCorpus(Temp.Reader(Corpus), new NGramsTrainingOptions());
            // In this corpus "ga" occurs only inside "gatto", so the character model can only
            // continue with "t".
            Assert.Equal("t", chars.GetMostLikelyContinuations("ga").First());
        }

        [Fact]
        public void SqlNGramsTrainIntoSqliteAndAnswer()
        {
            string db = Path.Combine(Temp.NewDir(), "ngrams.db");
            // The model is trained straight into a SQLite file. The last argument is passed as
            // null here.
            Assert.True(SQLNGrams.TrainWordsNGramsFromCorpus(Temp.Reader(Corpus), db, new NGramsTrainingOptions(), null));
            using (var ngrams = new SQLNGrams(db))
            {
                Assert.True(ngrams.ConnectionOpen);
                Assert.Equal("gatto", ngrams.GetMostLikelyContinuations("il").First());
                // "il" must appear among the stored prefixes, and the table must hold at least one
                // record.
                Assert.Contains("il", ngrams.GetAllPrefixes());
                Assert.True(ngrams.GetNumberOfRecords() > 0);
            }
        }

        [Fact]
        public void LmdbNGramsTrainAndAnswer()
        {
            string dir = Temp.NewDir();
            string db = Path.Combine(dir, "ngrams.db");
            // The LMDB store is filled from the SQLite model and written into the same folder as
            // the .db file.
            SQLNGrams.TrainWordsNGramsFromCorpus(Temp.Reader(Corpus), db, new NGramsTrainingOptions(), null);
            using (var sql = new SQLNGrams(db))
                LMDBNGrams.PopulateDBFromSQLNGrams(sql, dir);
            using (var ngrams = new LMDBNGrams(dir))
            {
                Assert.Equal("gatto", ngrams.GetMostLikelyContinuations("il").First());
            }

            string trained = Temp.NewDir();
            // Training LMDB directly adds "il gatto salta". "cane" is still followed only by
            // "mangia".
            LMDBNGrams.TrainWordsNGramsFromCorpus(Temp.Reader(Corpus + "il gatto salta\n"), trained, new NGramsTrainingOptions());
            using (var ngrams = new LMDBNGrams(trained))
            {
                Assert.Equal("mangia", ngrams.GetMostLikelyContinuations("cane").First());
            }
        }
    }

    public class TrieTests
    {
        private const string Words = "casa\ncasetta\ncane\nmare\n";

        [Fact]
        public void TrieNodeContinuesAndRoundTripsThroughSerialization()
        {
            // Four words: two share "cas", and "cane" branches off after "ca".
            TrieNode root = TrieNode.ConstructFromWordList(Temp.Reader(Words));
            CalviTo.text.prediction.IBasePredictor predictor = root;
            // The continuations after "cas" are "a" (casa) and "etta" (casetta). Sorting makes the
            // check independent of order.
            Assert.Equal(new[] { "a", "etta" }, predictor.GetAllFullContinuations("cas").OrderBy(s => s));
            // After "ca", the next letter is 'n' for cane or 's' for casa and casetta.
            Assert.Equal(new[] { 'n', 's' }, predictor.GetNextPossibleChars("ca").OrderBy(c => c));

            var stream = new MemoryStream();
            Assert.True(root.Serialize(stream));
            // The stream must be rewound, or Deserialize would start at its end.
            stream.Position = 0;
            TrieNode loaded = TrieNode.Deserialize(stream);
            Assert.True(root.Equals(loaded));
            // The same bytes served one per Read must still rebuild an equal trie.
            Assert.True(root.Equals(TrieNode.Deserialize(new OneByteAtATimeStream(stream.ToArray()))));

            // A word that is also the prefix of a longer one is a continuation too.
            TrieNode prefixes = TrieNode.ConstructFromWordList(Temp.Reader("cane\ncanestro\n"));
            Assert.Equal(new[] { "ne", "nestro" }, ((CalviTo.text.prediction.IBasePredictor)prefixes).GetAllFullContinuations("ca").OrderBy(s => s));

            // Read from a file that another reader holds open for reading only.
            string file = Path.Combine(Temp.NewDir(), "trie.bin");
            File.WriteAllBytes(file, stream.ToArray());
            // The open handle allows only other readers, so FromFile succeeds only if it asks for
            // read access alone.
            using (File.Open(file, FileMode.Open, FileAccess.Read, FileShare.Read))
                Assert.True(root.Equals(TrieNode.FromFile(file)));

            // This is the other TrieNode type, built by hand: 'c' with child 'a' marked as the end
            // of a word.
            var node = new CalviTo.data.text.trie.TrieNode('c') { Child = new CalviTo.data.text.trie.TrieNode('a') { Final = true } };
            var dot = new MemoryStream();
            TrieNodeUtils.WriteDotGraph(dot, node);
            string graph = Encoding.UTF8.GetString(dot.ToArray());
            // The output is Graphviz DOT text and holds the node's letter.
            Assert.StartsWith("digraph {", graph);
            Assert.Contains("a", graph);
        }

        [Fact]
        public void TrieManagerSavesLoadsAndContinues()
        {
            // This trie is built one word at a time rather than from a list reader.
            var manager = new TrieManager();
            foreach (string word in Words.Split('\n').Where(w => w.Length > 0))
                manager.InsertWordInTrie(word);
            string file = Path.Combine(Temp.NewDir(), "trie.bin");
            Assert.True(manager.SaveTrieToFile(file));

            var loaded = new TrieManager();
            using (File.Open(file, FileMode.Open, FileAccess.Read, FileShare.Read))
                Assert.True(loaded.LoadTrieFromFile(file));
            CalviTo.text.prediction.IBasePredictor predictor = loaded;
            // A continuation may come with or without the prefix, so "cas" is prepended when it is
            // missing before looking for the full word.
            Assert.Contains("casetta", predictor.GetAllFullContinuations("cas").Select(s => s.StartsWith("cas") ? s : "cas" + s));
            Assert.Contains('n', predictor.GetNextPossibleChars("ca"));
            // At the start of a word every first letter may follow.
            Assert.Equal(new[] { 'c', 'm' }, predictor.GetNextPossibleChars("").OrderBy(c => c));
            // With an empty prefix, whole words such as "mare" come back.
            Assert.Contains("mare", predictor.GetAllFullContinuations(""));

            // The saved file's bytes, served one per Read, still deserialize into a node.
            Assert.NotNull(CalviTo.data.text.trie.TrieNode.DeserializeFromStream(new OneByteAtATimeStream(File.ReadAllBytes(file))));
        }
    }

    public class DataTests
    {
        [Fact]
        public void CounterPairSizedQueueAndBinTree()
        {
            // Pairs are used as keys, so two separately built equal pairs must count as one key.
            var counter = new Counter<Pair<string, int>>();
            counter.CountOne(new Pair<string, int>("a", 1));
            counter.CountOne(new Pair<string, int>("a", 1));
            counter.CountOne(new Pair<string, int>("b", 2));
            Assert.Equal(2u, counter.HowMany(new Pair<string, int>("a", 1)));
            // The ordered list puts the most counted pair first: ("a", 1) with count 2.
            Assert.Equal("a", counter.ToOrderedList().First().First);

            // The capacity is 3. Enqueuing 1 to 5 drops the oldest items and keeps 3, 4, 5.
            var queue = new SizedQueue<int>(3);
            foreach (int i in Enumerable.Range(1, 5))
                queue.Enqueue(i);
            Assert.Equal(new[] { 3, 4, 5 }, queue.GetData());

            // A node with a Left child is not a leaf. Its child with no children is.
            var tree = new BinTree<int> { Value = 1, Left = new BinTree<int> { Value = 2 } };
            Assert.False(tree.IsLeaf);
            Assert.True(tree.Left.IsLeaf);
        }

        [Fact]
        public void AtomicsHoldTheirValueAcrossThreads()
        {
            var counter = new AtomicInt(0);
            var flag = new AtomicBool(false);
            var value = new AtomicDouble(0.0);
            // Four threads each add 1000 to the shared counter.
            var threads = Enumerable.Range(0, 4).Select(_ => new Thread(() =>
            {
                for (int i = 0; i < 1000; i++)
                    lock (counter) counter.SetValue(counter.GetValue() + 1);
                flag.SetValue(true);
                value.SetValue(2.5);
            })).ToList();
            threads.ForEach(t => t.Start());
            threads.ForEach(t => t.Join());
            // 4 threads times 1000 increments gives 4000.
            Assert.Equal(4000, counter.GetValue());
            Assert.True(flag.GetValue());
            Assert.Equal(2.5, value.GetValue());
        }
    }

    public class GeometryTests
    {
        [Fact]
        public void PointsPolygonsAndRectangles()
        {
            var a = new Geo.Point(0, 0);
            var b = new Geo.Point(4, 0);
            Assert.Equal(4.0, a.Distance(b));
            Assert.Equal(new Geo.Point(2, 0), a.AveragePoint(b));
            // The diagonals from (0,0) to (4,4) and from (0,4) to (4,0) cross at (2,2).
            Assert.Equal(new Geo.Point(2, 2), Geo.Point.IntersectionPoint(a, new Geo.Point(4, 4), new Geo.Point(0, 4), b));

            var square = new Geo.Polygon(new[] { a, b, new Geo.Point(4, 4), new Geo.Point(0, 4) });
            // The 4 by 4 square has area 16. (5,2) lies past its right edge.
            Assert.Equal(16, square.Area());
            Assert.True(square.Contains(new Geo.Point(2, 2)));
            Assert.False(square.Contains(new Geo.Point(5, 2)));

            var rectangle = new Geo.Rectangle(0, 5, 10, 0);
            // The arguments span 10 along x and 5 along y, giving area 50. (11,3) lies beyond x
            // 10.
            Assert.Equal(50, rectangle.Area());
            Assert.True(rectangle.Contains(new Geo.Point(3, 3)));
            Assert.False(rectangle.Contains(new Geo.Point(11, 3)));
        }
    }

    public class TimerTests
    {
        [Fact]
        public void DelayedActionRunsOnceAndPulserRepeatsUntilStopped()
        {
            var once = new ManualResetEventSlim();
            new DelayedAction(() => once.Set(), 50).Start();
            // The action runs after 50 ms. The wait allows up to 5 seconds.
            Assert.True(once.Wait(5000));

            int pulses = 0;
            var pulser = new Pulser(() => Interlocked.Increment(ref pulses), 20);
            pulser.Start();
            // 300 ms at a 20 ms interval allows about 15 pulses, but only 3 are required, to leave
            // slack for scheduling.
            Thread.Sleep(300);
            pulser.Stop();
            int afterStop = pulses;
            Assert.True(afterStop >= 3);
            Thread.Sleep(150);
            // After Stop, at most one more pulse, already under way, may still land.
            Assert.InRange(pulses, afterStop, afterStop + 1);
        }
    }
}
