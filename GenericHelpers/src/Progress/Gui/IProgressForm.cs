using DalreVia.Plugins.Progress;

namespace GenericHelpers.Progress.Gui
{
    public interface IHasProgressIndicator
    {
        IProgressIndicator Indicator { get; }
    }

    /// <summary>
    /// A form owning an indicator, with its run state reported through Status.
    /// </summary>
    public interface IProgressForm : IHasProgressIndicator
    {
        ProgressFormStatus Status { get; }
        void Start();
        void Stop();
    }

    public enum ProgressFormStatus
    {
        NotStarted,
        Running,
        Finished
    }
}
