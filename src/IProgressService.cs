namespace AlvoNix
{
    /// <summary>
    /// Busy indicator and short notices, drawn by the platform.
    /// </summary>
    public interface IProgressService
    {
        void ShowProgress(string message);

        void HideProgress();

        void ShowToast(string message);
    }
}
