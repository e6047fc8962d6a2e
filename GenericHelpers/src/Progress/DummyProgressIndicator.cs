/*
 * Acts as a progress sink that ignores everything: Start, Stop, Disable and captions are no-ops.
 * Report(int) builds a caption only for multiples of ten, such as 30 but not 35, and hands it to
 * Report(string), which discards it.
 */
using DalreVia.Plugins.Progress;

namespace GenericHelpers.Progress
{
    public class DummyProgressIndicator : IProgressIndicator
    {
        public static readonly IProgressIndicator Instance = new DummyProgressIndicator();

        public void Disable()
        {
        }

        public void Start()
        {
        }

        public void Stop()
        {
        }

        public void Report(int progress)
        {
            if (progress % 10 == 0)
            {
                Report(string.Format(Properties.Resources.DummyProgressIndicator_Progress___X__, progress));
            }
        }

        public void Report(string caption)
        {
        }

        /// <summary>
        /// Both paths end in the empty Report(string), so this call has no visible effect.
        /// </summary>
        public void Report(int progress, string caption)
        {
            Report(progress);
            Report(caption);
        }
    }
}
