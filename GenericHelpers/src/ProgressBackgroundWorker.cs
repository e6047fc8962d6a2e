using System;
using System.ComponentModel;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DalreVia.Plugins.Progress;
using GenericHelpers.Dialogs;
using GenericHelpers.Progress;
using GenericHelpers.Progress.Gui;
using GenericHelpers.Properties;

namespace GenericHelpers
{
    public delegate void ProgressBackgroundWorkerEventHandler(object sender, ProgressBackgroundWorkerEventArgs e);

    public class ProgressBackgroundWorkerEventArgs : DoWorkEventArgs
    {
        public ProgressBackgroundWorkerEventArgs(object argument, IProcessController processController)
            : base(argument)
        {
            ProcessController = processController;
        }

        public IProcessController ProcessController { get; }
    }

    /// <summary>
    /// Runs a handler on a background thread while the progress form is shown modally on the
    /// calling thread; returns when both have ended. Closing the form before the handler is done
    /// sets CancellationPending and waits for the handler.
    /// </summary>
    public class ProgressBackgroundWorker
    {
        private readonly IProgressForm form;
        private DummyProcessController processController;
        private volatile bool handlerFinished;
        private volatile bool dialogReturned;

        public ProgressBackgroundWorker(IProgressForm form)
            : this(form, 0)
        {
        }

        public ProgressBackgroundWorker(IProgressForm form, int value)
        {
            this.form = form;
            processController = new DummyProcessController();
        }

        public bool CancellationPending
        {
            get { return processController.CancellationPending; }
        }

        public void RunWorkerSync(object argument, ProgressBackgroundWorkerEventHandler handler)
        {
            // The handler reports to the form; log and cancellation come from a console controller.
            processController = new DummyProcessController();
            var handlerController = new ProxyProcessController(processController, null, form.Indicator);
            handlerFinished = false;
            dialogReturned = false;
            Exception error = null;
            var thread = new Thread(() =>
            {
                try
                {
                    handler(this, new ProgressBackgroundWorkerEventArgs(argument, handlerController));
                }
                catch (Exception ex)
                {
                    error = ex;
                }
                finally
                {
                    handlerFinished = true;
                    if (!dialogReturned)
                    {
                        try
                        {
                            form.Stop();
                        }
                        catch (InvalidOperationException)
                        {
                            // the user closed the form meanwhile: its window is gone
                        }
                    }
                }
            });
            thread.IsBackground = true;
            thread.Start();

            form.Start();
            dialogReturned = true;
            if (!handlerFinished)
            {
                // The form was closed by the user while the handler still runs.
                processController.CancellationPending = true;
            }
            // Messages are still pumped, so a close the handler sends to the form cannot block it.
            while (!thread.Join(50))
            {
                Application.DoEvents();
            }

            if (error == null)
            {
                return;
            }
            if (IsCancel(error))
            {
                processController.Log.Write(Resources.ProgressBackgroundWorker_The_operation_was_canceled_by_the_user_);
                return;
            }
            ExceptionDialog.Show(Resources.ProgressBackgroundWorker_The_operation_was_cancelled_due_to_an_error_, error, ExceptionDialogButtons.ButtonOk);
        }

        private static bool IsCancel(Exception e)
        {
            if (e is CancelException)
            {
                return true;
            }
            var aggregate = e as AggregateException;
            if (aggregate != null)
            {
                foreach (var inner in aggregate.Flatten().InnerExceptions)
                {
                    if (!IsCancel(inner)) return false;
                }
                return aggregate.InnerExceptions.Count > 0;
            }
            if (e is TargetInvocationException && e.InnerException != null)
            {
                return IsCancel(e.InnerException);
            }
            return false;
        }
    }
}
