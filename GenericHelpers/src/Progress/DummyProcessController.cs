/*
 * Provides a controller that needs no parent: it logs to a new ConsoleLogWriter and sends progress
 * to a DummyProgressIndicator, which discards captions. Cancellation is a plain flag that callers
 * set. Long-running code polls it through CheckForPendingCancellation, which turns it into a
 * CancelException. Waypoints format a start or finish message from resources and send it to both
 * the log and the progress indicator.
 */
using System;
using DalreVia.Plugins.Logging;
using DalreVia.Plugins.Progress;

namespace GenericHelpers.Progress
{
    public class DummyProcessController : IProcessController
    {
        private readonly ILogWriter logWriter;
        private readonly IProgressIndicator progressIndicator;
        private bool cancellationPending = false;
        private bool threadExceptionCought = false;

        public DummyProcessController()
        {
            logWriter = new ConsoleLogWriter();
            progressIndicator = new DummyProgressIndicator();
        }

        public bool CancellationPending
        {
            get => cancellationPending;

            set => cancellationPending = value;
        }

        public ILogWriter Log => logWriter;

        public IProgressIndicator Progress => progressIndicator;

        public bool ThreadExceptionCaught => threadExceptionCought;

        public void CheckForPendingCancellation()
        {
            if (CancellationPending)
            {
                throw new CancelException();
            }
        }

        public void WayPointStart(string caption, bool enableProgress)
        {
            var startWay = string.Format(Properties.Resources.DummyProcessController_Start___X_, caption);
            Log.Write(startWay);
            Progress.Report(startWay);
            // Disable runs after the start caption has been reported, so that caption still goes
            // out.
            if (!enableProgress) Progress.Disable();
        }

        public void WayPointFinish(string caption)
        {
            var finishWay = string.Format(Properties.Resources.DummyProcessController_Completed___X_, caption);
            Log.Write(finishWay);
            // With the dummy indicator, 100 is a multiple of ten, so this also builds a progress
            // caption, which Report(string) then discards.
            Progress.Report(100, finishWay);
        }
    }
}
