using System.Linq;
using AlvoNix.Views;
using Xunit;

namespace AlvoNix.Tests
{
    /// <summary>
    /// One test a job, run through App in the phone stand-in as a user runs it.
    /// </summary>
    public class JobTests : HostTest
    {
        [Fact]
        public void StartOpensLanguageThenTermsThenTheTabs()
        {
            var phone = Start();
            Assert.IsType<LanguageSelectionView>(phone.TopPage);
            phone.Run("tap English");
            phone.Run("tap save.png");
            phone = Start();
            Assert.IsType<TermsAndConditionsView>(phone.TopPage);
            phone.Run("tap save.png");
            Assert.IsType<HowToVerifyView>(phone.TopPage);
            Assert.IsType<ScannerView>(Start().TopPage);
        }
    }
}
