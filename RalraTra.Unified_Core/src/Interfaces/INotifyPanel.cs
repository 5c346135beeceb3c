namespace RalraTra.Unified_Core.Interfaces
{
    /// <summary>
    /// Shows, checks and closes a single notification panel.
    /// </summary>
    public interface INotifyPanel {
        /// <summary>
        /// Invokes the notify panel.
        /// </summary>
        void Show(string msg);

        /// <summary>
        /// This method answers the question if the notify panel is already shown.
        /// </summary>
        /// <returns>
        /// The returned flag indicating boolean result.
        /// </returns>
        bool IsShown();

        /// <summary>
        /// Closes the notify panel.
        /// </summary>
        void Close();
    }
}
