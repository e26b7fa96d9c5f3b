using System.Threading.Tasks;

namespace AlvoNix
{
    /// <summary>
    /// The ScannerDelegate protocol defines a method that an object must implement
    /// in order to receive inventory updates that require validation.
    /// </summary>
    public interface IScannerDelegate
    {
        /// <summary>
        /// Notifies the receiver which barcode was scanned.
        /// </summary>
        /// <param name="symbology"> Returns the used symbology. </param>
        /// <param name="code"> Returns the scanned barcode. </param>
        Task DidScan(string symbology, string code);
    }
}
