/*
 * Declares the continuation lookup each n-gram model implements. It adds overloads that take the
 * prefix as a token list.
 */
using System.Collections.Generic;
using System.Linq;

namespace CalviTo.data.text
{
    public abstract class NGrams
    {
        public abstract List<string> GetMostLikelyContinuations(string prefix);
        public abstract List<string> GetMostLikelyContinuations(string prefix, int maximum);

        public List<string> GetMostLikelyContinuations(List<string> prefix)
        {
            // Joins the tokens with single spaces, the key format the word-model training builds.
            string p = string.Join(" ", prefix.ToArray());
            return GetMostLikelyContinuations(p);
        }


        public List<string> GetMostLikelyContinuations(List<string> prefix, int maximum)
        {
            string p = string.Join(" ", prefix.ToArray());
            return GetMostLikelyContinuations(p, maximum);
        }
    }
}
