using System;
using System.IO;
using System.Linq;
using CalviTo.data.text;
using Xunit;

namespace QuadernoElettronico.Tests
{
    public class NGramsTests
    {
        [Fact]
        public void SqlNGramsTrain()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            using (var ngrams = new SQLNGrams(Path.Combine(dir, "ngrams.db")))
            {
                Assert.True(ngrams.ConnectionOpen);
            }
        }
    }
}
