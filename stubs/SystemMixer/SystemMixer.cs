// Stand-in for the system volume mixer, which is a host and does not exist here: it keeps the
// master volume level that it is told to change, in steps, between 0 and 100, and reports it.
namespace SystemMixer
{
    public static class Mixer
    {
        public const int kStep = 2;

        private static readonly object _lock = new object();
        private static int _level = 50;

        public static int Level
        {
            get { lock (_lock) return _level; }
        }

        public static void StepUp()
        {
            lock (_lock) _level = System.Math.Min(100, _level + kStep);
        }

        public static void StepDown()
        {
            lock (_lock) _level = System.Math.Max(0, _level - kStep);
        }
    }
}
