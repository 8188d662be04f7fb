/*
 * Chooses which n-gram orders training counts. Each order is on unless turned off.
 */
namespace CalviTo.data.text
{
    public class NGramsTrainingOptions
    {
        public bool UnigramsEnabled { get; set; } = true;
        public bool BigramsEnabled { get; set; } = true;
        public bool TrigramsEnabled { get; set; } = true;
        public bool QuadrigramsEnabled { get; set; } = true;
    }
}
