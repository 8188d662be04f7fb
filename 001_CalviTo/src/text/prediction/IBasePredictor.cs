using System.Collections.Generic;

namespace CalviTo.text.prediction
{
    /// <summary>
    /// What a word predictor answers for a prefix.
    /// </summary>
    public interface IBasePredictor
    {
        List<char> GetNextPossibleChars(string prefix);

        List<string> GetAllFullContinuations(string prefix);

        List<string> GetFirstFullContinuations(string prefix);
    }
}
