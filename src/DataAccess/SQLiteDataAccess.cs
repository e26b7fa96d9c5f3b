/*
 * Declares a data-access class whose parameterless constructor takes no action.
 */
using Newtonsoft.Json;
using SQLite;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;

namespace AlvoNix.DataAccess
{
    public class SQLiteDataAccess
    {
        public SQLiteDataAccess()
        {
        }
    }
}
