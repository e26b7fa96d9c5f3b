using SQLite;

namespace AlvoNix
{
    /// <summary>
    /// Platform specific interface for sqlite connection
    /// </summary>
    public interface ISQLite
    {
        /// <summary>
        /// Each platform supplies the connection, so shared code never opens one itself.
        /// </summary>
        SQLiteConnection GetConnection();
    }
}
