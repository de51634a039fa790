/*
 * Checks GlobalConstants' settings lookups: the port for each service name and the two port
 * constants that match them. It also checks which server names count as special notation, and the
 * default Insite URL and data path.
 */
using Elneto.Utilities;
using Xunit;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void PortIsTheSettingNamedAfterTheServiceElseTheDefault()
        {
            Assert.Equal(47931, GlobalConstants.GetPortNumber(ServiceNameCollection.MessageLogServerExternalForMRCCommunications));
            // INTERNALPORT is expected to equal the port of
            // MessageLogServerExternalForMRCCommunications, and PORT the port of
            // MessageLogServerToMRCCommunications.
            Assert.Equal(47931, GlobalConstants.INTERNALPORT);
            Assert.Equal(52125, GlobalConstants.GetPortNumber(ServiceNameCollection.MessageLogServerToMRCCommunications));
            Assert.Equal(52125, GlobalConstants.PORT);
        }

        [Fact]
        public void DotAndQuestionMarkAreSpecialServerNames()
        {
            Assert.True(GlobalConstants.IsServerNameSpecialNotation("."));
            Assert.True(GlobalConstants.IsServerNameSpecialNotation("?"));
            Assert.False(GlobalConstants.IsServerNameSpecialNotation("INSITE1"));
            // A null name must be handled and is not special.
            Assert.False(GlobalConstants.IsServerNameSpecialNotation(null));
        }

        [Fact]
        public void InsiteSettingsComeFromTheApplicationsSettings()
        {
            Assert.Equal(GlobalConstants.ADI_MLS_DATABASEADRESS, GlobalConstants.GetDefaultURL());
            Assert.Equal("InSite/Data", GlobalConstants.GetInsiteDataPath());
        }
    }
}
