/*
 * Maps a child's 0–100 progress onto a slice of the parent's scale. It can also forward unscaled
 * values and captions to a second, optional indicator. Start, Stop and Disable go only to the
 * parent. Captions go only to the second indicator, so the parent never receives captions through
 * this class.
 */
using DalreVia.Plugins.Progress;

namespace GenericHelpers.Progress
{
    public class ProxyProgressIndicator : IProgressIndicator
    {
        private readonly IProgressIndicator mParent;
        private readonly int mProgressWidth;
        /// <summary>
        /// Stays null when the three-argument constructor is used; the null-conditional calls then
        /// skip it.
        /// </summary>
        private readonly IProgressIndicator mProxy;
        private readonly int mStartProgress;

        public ProxyProgressIndicator(IProgressIndicator parent, int parentStartProgress, int parentProgressWidth)
        {
            mParent = parent;
            mStartProgress = parentStartProgress;
            mProgressWidth = parentProgressWidth;
        }

        public ProxyProgressIndicator(IProgressIndicator parent, int parentStartProgress, int parentProgressWidth,
            IProgressIndicator proxy)
        {
            mParent = parent;
            mStartProgress = parentStartProgress;
            mProgressWidth = parentProgressWidth;
            mProxy = proxy;
        }

        public void Start()
        {
            mParent.Start();
        }

        public void Stop()
        {
            mParent.Stop();
        }

        public void Disable()
        {
            mParent.Disable();
        }

        public void Report(int progress)
        {
            mParent.Report(CalcParentProgress(progress));
            mProxy?.Report(progress);
        }

        public void Report(string caption)
        {
            mProxy?.Report(caption);
        }

        public void Report(int progress, string caption)
        {
            mParent.Report(CalcParentProgress(progress));
            mProxy?.Report(progress, caption);
        }

        /// <summary>
        /// Multiplies before dividing to keep integer precision. For example, with start 40 and
        /// width 20, child progress 50 gives 50*20/100+40 = 50. Child progress 33 gives 660/100 =
        /// 6, truncated, so the result is 46.
        /// </summary>
        private int CalcParentProgress(int progress)
        {
            return progress * mProgressWidth / 100 + mStartProgress;
        }
    }
}
