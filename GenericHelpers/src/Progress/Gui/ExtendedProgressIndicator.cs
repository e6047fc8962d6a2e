/*
 * A WinForms user control that shows a title, a progress bar, a detail line, elapsed time and an
 * estimate of the time remaining. Progress and text updates may come from any thread. They are
 * stored in fields, and Assign copies them to the labels on the UI thread. Updates from other
 * threads are grouped behind a 250 ms timer. A separate one-second timer, started by Start,
 * refreshes elapsed time and works out the remaining time from the share of progress done. Start
 * must run before any nonzero progress is set, or the Progress setter throws.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using GenericHelpers.Properties;
using Microsoft.Win32.SafeHandles;
using DalreVia.Plugins.Progress;

namespace GenericHelpers.Progress.Gui
{
    /// <summary>
    /// A modified copy of standard form progress indicator, with elapsed and
    /// remaining time tracking.
    /// </summary>
    public class ExtendedProgressIndicator : UserControl, IProgressIndicator
    {
        // ReSharper disable SuggestBaseTypeForParameter

        private readonly Timer tickTimer;
        private string information;
        /// <summary>
        /// Non-null only while a cross-thread repaint is pending. Assign also uses it as a flag so
        /// that later updates from other threads are not queued again.
        /// </summary>
        private Timer invokeTimer;
        private int progress;
        private string title;
        /// <summary>
        /// Mirrors Visible and is updated in the VisibleChanged handler. Assign checks it and skips
        /// painting while the control is hidden.
        /// </summary>
        private bool visible;
        /// <summary>
        /// Set by Start. Null means no operation has started, and the Progress setter then accepts
        /// only zero.
        /// </summary>
        private DateTime? started;
        /// <summary>
        /// Time from start to the first tick that saw nonzero progress. Time before that point is
        /// not used for the remaining-time estimate.
        /// </summary>
        private TimeSpan? offset;
        private bool disposed;
        private IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private Label titleLabel;
        private ProgressBar progressBar1;
        private Label infoLabel;
        private Label estimatedLabel;
        private Label elapsedLabel;
        private SafeHandle handle = new SafeFileHandle(IntPtr.Zero, true);

        /// <summary>
        /// Initializes a new instance of the <see cref="ExtendedProgressIndicator" /> class.
        /// </summary>
        public ExtendedProgressIndicator() {
            InitializeComponent();
            VisibleChanged += ExtendedProgressIndicatorVisibleChanged;
            // The fields are seeded from the designer's label texts and bar value. This way the
            // equality checks in the setters compare against what is already shown.
            title = titleLabel.Text;
            information = infoLabel.Text;
            progress = progressBar1.Value;
            // Created here but not started. Start starts it, and Stop or a tick that sees 100
            // stops it.
            tickTimer = new Timer() {
                Interval = 1000
            };
            tickTimer.Tick += TickTimerTick;
        }

        /// <summary>
        /// Gets or sets the title of progressable operation.
        /// </summary>
        /// <value>The title.</value>
        public string Title {
            get => title;
            set {
                if (value == title)
                    return;
                title = value;
                Assign();
            }
        }

        /// <summary>
        /// Gets or sets the auxiliary information about progressable operation, like
        /// current file being processed.
        /// </summary>
        /// <value>The information.</value>
        public string Information {
            get => information;
            set {
                if (value == information)
                    return;
                information = value;
                Assign();
            }
        }

        /// <summary>
        /// Gets or sets the progress value last used for the remaining time estimate.
        /// </summary>
        /// <value>The last progress.</value>
        public int LastProgress { get; set; }

        /// <summary>
        /// Gets or sets the progress. Automatically starts timer on first call to
        /// Progress.
        /// </summary>
        /// <value>The progress.</value>
        public int Progress {
            get => progress;
            set {
                // If nothing has started, a zero value starts timing implicitly. Any other value
                // throws, which also means Stop before Start throws.
                if (!started.HasValue) {
                    if (value != 0) {
                        throw new Exception("AssignProgress without Start");
                    }
                    Start();
                }
                // Equal values return without repainting. This also keeps the recursive call from
                // Start cheap.
                if (progress == value)
                    return;
                progress = value;
                Assign();
            }
        }

        /// <summary>
        /// The estimate from the last tick at which progress changed. Ticks without new progress
        /// count down from it.
        /// </summary>
        private TimeSpan LastComputedEstimated { get; set; }
        /// <summary>
        /// Seconds since LastComputedEstimated was computed. It resets to zero whenever progress
        /// changes.
        /// </summary>
        private int TimerTicker { get; set; }

        // ReSharper restore SuggestBaseTypeForParameter

        /// <summary>
        /// Starts this operation. Forces control to this thread.
        /// </summary>
        public void Start() {
            if (InvokeRequired) {
                Invoke(new MethodInvoker(Start));
                return;
            }
            // Started is set before Progress is assigned, so the setter sees a running operation
            // and does not call Start again.
            started = DateTime.Now;
            Progress = 0;
            // Clearing the offset means the estimate restarts from the first nonzero progress of
            // this run.
            offset = null;
            tickTimer.Start();
        }

        /// <summary>
        /// Stops this operation, sets progress to 100%.
        /// </summary>
        public void Stop() {
            if (InvokeRequired) {
                Invoke(new MethodInvoker(Stop));
                return;
            }
            // The bar is shown full. Once the value is already 100, the tick handler has also
            // stopped the timer.
            Progress = 100;
            tickTimer.Stop();
        }

        /// <summary>
        /// Report progress.
        /// </summary>
        /// <param name="progress">The progress.</param>
        /// <param name="information">The information.</param>
        public void Report(int progress, string information) {
            // Progress is applied before the text, and each may repaint on its own.
            Report(progress);
            Report(information);
        }

        /// <summary>
        /// Report progress.
        /// </summary>
        /// <param name="progress">The progress.</param>
        public void Report(int progress) {
            Progress = progress;
        }

        /// <summary>
        /// Report information.
        /// </summary>
        /// <param name="information">The information.</param>
        public void Report(string information) {
            Information = information;
        }

        /// <summary>
        /// Disables this progress indicator.
        /// </summary>
        public void Disable() {
            // Writes the field directly, bypassing the Progress setter's start check. A negative
            // value makes DeferredAssign switch the bar to marquee.
            progress = -1;
            Assign();
        }

        private void DeferredAssign() {
            titleLabel.Text = title;
            infoLabel.Text = information;
            // Negative progress means indeterminate.
            if (progress < 0) {
                progressBar1.Style = ProgressBarStyle.Marquee;
            } else {
                progressBar1.Style = ProgressBarStyle.Continuous;
                // Values above 100 leave the bar at its previous position, although the label text
                // still updates.
                if (progress <= 100 && progress >= 0) {
                    progressBar1.Value = progress;
                }
            }
        }

        /// <summary>
        /// Central repaint path used by every setter.
        /// </summary>
        private void Assign() {
            // While hidden, or once the closed form has no window left, nothing is painted. The
            // VisibleChanged handler repaints from the stored fields once the control is shown.
            if (!visible || !IsHandleCreated) {
                return;
            }
            // Invoke blocks until the UI thread has started the timer. While a timer is pending,
            // later calls return at once, because the tick reads the latest fields anyway.
            if (InvokeRequired) {
                if (invokeTimer != null) {
                    return;
                }
                Invoke(new MethodInvoker(StartInvokeTimer));
                return;
            }
            // On the UI thread a direct paint makes any pending deferred paint redundant, so that
            // paint is cancelled.
            if (invokeTimer != null) {
                invokeTimer.Stop();
                invokeTimer = null;
            }
            DeferredAssign();
        }

        private void StartInvokeTimer() {
            invokeTimer = new Timer();
            invokeTimer.Tick += InvokeTimerTick;
            invokeTimer.Interval = 250;
            try {
                invokeTimer.Start();
            } catch (Exception) {
            }
        }

        /// <summary>
        /// Runs on the UI thread. Clearing invokeTimer first makes the following Assign take the
        /// direct path and paint.
        /// </summary>
        private void InvokeTimerTick(object sender, EventArgs e) {
            invokeTimer?.Stop();
            invokeTimer = null;
            Assign();
        }

        private void ExtendedProgressIndicatorVisibleChanged(object sender, EventArgs e) {
            visible = Visible;
            // Catches up on updates skipped while hidden.
            if (visible)
                DeferredAssign();
        }

        /// <summary>
        /// Picks the coarsest unit that is nonzero. For example, 1 hour 5 minutes uses the hours
        /// format, and 45 seconds uses the seconds format.
        /// </summary>
        private static string FormatTimeSpan(TimeSpan span) {
            if (span.Days > 0) {
                return string.Format(Resources
                    .ExtendedProgressIndicator___0__days___1_D2___2_D2__hours,
                    span.Days,
                    span.Hours,
                    span.Minutes);
            }
            if (span.Hours > 0) {
                return string.Format(Resources
                    .ExtendedProgressIndicator__0_D2___1_D2__hours, span.Hours,
                    span.Minutes);
            }
            if (span.Minutes > 0) {
                return string.Format(Resources
                    .ExtendedProgressIndicator__0_D2___1_D2__min_, span.Minutes,
                    span.Seconds);
            }
            return string.Format(
                Resources.ExtendedProgressIndicator__0_D2__sec_, span.Seconds);
        }

        private static string FormatTimeSpanToEnd(TimeSpan span) {
            if (span.Days > 0) {
                return string.Format(Resources
                    .ExtendedProgressIndicator___0__days___1_D2___2_D2__hours,
                    span.Days,
                    span.Hours,
                    span.Minutes);
            }
            if (span.Hours > 0) {
                return string.Format(Resources
                    .ExtendedProgressIndicator__0_D2___1_D2__hours, span.Hours,
                    span.Minutes);
            }
            // For 2 to 58 minutes the minute is rounded up and seconds are dropped, so 4 min 10 s
            // shows 5 min. 59 minutes shows as is. Exactly one minute keeps minutes and seconds,
            // and less shows seconds only.
            if (span.Minutes > 1 && span.Minutes < 59) {
                return string.Format(Resources
                    .ExtendedProgressIndicator__0_D2__min_, (span.Minutes + 1));
            }
            if (span.Minutes > 1) {
                return string.Format(Resources
                    .ExtendedProgressIndicator__0_D2__min_, span.Minutes);
            }
            if (span.Minutes > 0) {
                return string.Format(Resources
                    .ExtendedProgressIndicator__0_D2___1_D2__min_, span.Minutes,
                    span.Seconds);
            }
            return string.Format(
                Resources.ExtendedProgressIndicator__0_D2__sec_, span.Seconds);
        }

        private void TickTimerTick(object sender, EventArgs e) {
            // While hidden nothing is updated, not even the elapsed label.
            if (!Visible)
                return;
            TimeSpan elapsed;
            if (started.HasValue) {
                elapsed = DateTime.Now - started.Value;
            } else {
                elapsed = new TimeSpan();
            }
            // The offset is recorded only once per run, at the first tick with nonzero progress.
            if ((Progress > 0) && (!offset.HasValue)) {
                if (started.HasValue) {
                    offset = (DateTime.Now - started.Value);
                }
            }
            elapsedLabel.Text =
                string.Format(
                    Resources.ExtendedProgressIndicator_Elapsed_time___0_,
                    FormatTimeSpan(elapsed));
            // Progress moved since the last estimate, so a new one is computed.
            if (elapsed.TotalMilliseconds > 0 && Progress > 0 &&
                Progress != LastProgress) {
                LastProgress = Progress;
                if (!offset.HasValue) {
                    offset = new TimeSpan();
                }
                // Guards against a negative known span by falling back to zero offset.
                if ((elapsed.Ticks - offset.Value.Ticks) < 0) {
                    offset = new TimeSpan();
                }
                var known = new TimeSpan(elapsed.Ticks - offset.Value.Ticks);
                // This equals known × (100 − p) / p. For example, 30 s known at 25 % gives 30 × 4
                // − 30 = 90 s left. On the tick that records the offset, known is near zero, so
                // the label reads unknown.
                var estimated =
                    new TimeSpan(
                        Convert.ToInt64(
                            (decimal) known.Ticks *
                            (Decimal.One / (Decimal.One - Convert.ToDecimal(100 - Progress) / 100)) -
                            (decimal) known.Ticks));
                var estimatedEnd = DateTime.Now + estimated;
                if (estimated.Ticks > 0) {
                    estimatedLabel.Text =
                        string.Format(
                            Resources.
                                ExtendedProgressIndicator_Time_remaining___0____1__,
                            FormatTimeSpanToEnd(estimated),
                            estimatedEnd.ToShortTimeString());
                } else {
                    estimatedLabel.Text =
                        Resources.
                            ExtendedProgressIndicator_Time_remaining__unknown;
                }
                LastComputedEstimated = estimated;
                TimerTicker = 0;
            } else if (elapsed.TotalMilliseconds > 0 && Progress > 0 &&
                       Progress == LastProgress) {
                // No new progress, so the last estimate is counted down by one second per tick. A
                // 90 s estimate shows 87 s after three quiet ticks.
                ++TimerTicker;
                var estimated = LastComputedEstimated - new TimeSpan(0, 0, TimerTicker);
                var estimatedEnd = DateTime.Now + estimated;
                if (estimated.Ticks > 0) {
                    estimatedLabel.Text =
                        string.Format(
                            Resources.
                                ExtendedProgressIndicator_Time_remaining___0____1__,
                            FormatTimeSpanToEnd(estimated),
                            estimatedEnd.ToShortTimeString());
                } else {
                    estimatedLabel.Text =
                        Resources.
                            ExtendedProgressIndicator_Time_remaining__unknown;
                }
            } else {
                // No progress yet, or no time has passed.
                estimatedLabel.Text =
                    Resources.
                        ExtendedProgressIndicator_Time_remaining__unknown;
            }
            // Reaching 100 overrides any estimate with the finish time and stops the timer through
            // Stop.
            if (Progress == 100) {
                estimatedLabel.Text =
                    string.Format(
                        Resources.
                            ExtendedProgressIndicator_Time_remaining__finished___X__,
                        DateTime.Now.ToShortTimeString());
                Stop();
            }
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        public void Dispose() {
            // Calls the disposing overload and skips finalization.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be
        /// disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposed)
                return;
            if (disposing) {
                // The handle, the tick timer and its subscription are released here. The disposed flag
                // makes repeated calls return at once.
                handle.Dispose();
                // The handler is detached before the timer stops, so no tick runs against a
                // disposed control.
                tickTimer.Tick -= TickTimerTick;
                tickTimer.Stop();
                tickTimer.Dispose();
            }
            // Set before the base call so that repeated calls return early.
            disposed = true;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout. Title, bar and info span both columns in rows 0 to 2. Elapsed and
        /// remaining time sit side by side in row 3, elapsed in column 0. Texts and sizes come from
        /// the resource file.
        /// </summary>
        private void InitializeComponent() {
            var resources = new ComponentResourceManager(typeof(ExtendedProgressIndicator));
            tableLayoutPanel1 = new TableLayoutPanel();
            titleLabel = new Label();
            progressBar1 = new ProgressBar();
            infoLabel = new Label();
            estimatedLabel = new Label();
            elapsedLabel = new Label();
            tableLayoutPanel1.SuspendLayout();
            SuspendLayout();
            //
            // tableLayoutPanel1
            //
            resources.ApplyResources(tableLayoutPanel1, "tableLayoutPanel1");
            tableLayoutPanel1.Controls.Add(titleLabel, 0, 0);
            tableLayoutPanel1.Controls.Add(progressBar1, 0, 1);
            tableLayoutPanel1.Controls.Add(infoLabel, 0, 2);
            tableLayoutPanel1.Controls.Add(estimatedLabel, 1, 3);
            tableLayoutPanel1.Controls.Add(elapsedLabel, 0, 3);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            //
            // titleLabel
            //
            resources.ApplyResources(titleLabel, "titleLabel");
            tableLayoutPanel1.SetColumnSpan(titleLabel, 2);
            titleLabel.Name = "titleLabel";
            //
            // progressBar1
            //
            resources.ApplyResources(progressBar1, "progressBar1");
            tableLayoutPanel1.SetColumnSpan(progressBar1, 2);
            progressBar1.Name = "progressBar1";
            progressBar1.Style = ProgressBarStyle.Continuous;
            //
            // infoLabel
            //
            resources.ApplyResources(infoLabel, "infoLabel");
            tableLayoutPanel1.SetColumnSpan(infoLabel, 2);
            infoLabel.Name = "infoLabel";
            //
            // estimatedLabel
            //
            resources.ApplyResources(estimatedLabel, "estimatedLabel");
            estimatedLabel.Name = "estimatedLabel";
            //
            // elapsedLabel
            //
            resources.ApplyResources(elapsedLabel, "elapsedLabel");
            elapsedLabel.Name = "elapsedLabel";
            //
            // ExtendedProgressIndicator
            //
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(tableLayoutPanel1);
            Name = "ExtendedProgressIndicator";
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
