/*
 * Wraps a parent controller, taking cancellation and thread-exception state from the parent while
 * optionally using its own log writer and progress indicator. If null is passed for either, the
 * parent's one is used, checked on each access. Waypoints work like DummyProcessController's but
 * go to whichever log and indicator are in effect.
 */
using DalreVia.Plugins.Logging;
using DalreVia.Plugins.Progress;
using System;

namespace GenericHelpers.Progress
{
    public class ProxyProcessController : IProcessController
    {
        private readonly ILogWriter logWriter;
        private readonly IProcessController parent;
        private readonly IProgressIndicator progressIndicator;

        public ProxyProcessController(IProcessController parent, ILogWriter logWriter, IProgressIndicator progressIndicator)
        {
            this.parent = parent;
            this.logWriter = logWriter;
            this.progressIndicator = progressIndicator;
        }

        /// <summary>
        /// There is no setter, so cancellation can only be requested on the parent, and this proxy
        /// sees it at once.
        /// </summary>
        public bool CancellationPending => parent.CancellationPending;

        public void CheckForPendingCancellation()
        {
            parent.CheckForPendingCancellation();
        }

        /// <summary>
        /// This is resolved on every access, so a null writer from the constructor always means the
        /// parent's current writer.
        /// </summary>
        public ILogWriter Log => logWriter ?? parent.Log;

        public IProgressIndicator Progress => progressIndicator ?? parent.Progress;

        public bool ThreadExceptionCaught => parent.ThreadExceptionCaught;

        public void WayPointStart(string caption, bool enableProgress)
        {
            var startWay = string.Format(Properties.Resources.DummyProcessController_Start___X_, caption);
            Log.Write(startWay);
            Progress.Report(startWay);
            if (!enableProgress) Progress.Disable();
        }

        public void WayPointFinish(string caption)
        {
            var finishWay = string.Format(Properties.Resources.DummyProcessController_Completed___X_, caption);
            Log.Write(finishWay);
            Progress.Report(100, finishWay);
        }
    }
}
