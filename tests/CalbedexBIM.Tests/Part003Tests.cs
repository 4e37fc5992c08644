using Plugin.Interopability;
using Xunit;

namespace CalbedexBIM.Tests
{
    public class Part003Tests
    {
        [Fact]
        public void XmlElementConverter_writes_its_fixed_element_name_and_the_path_it_was_given()
        {
            var xml = new XmlElementConverter("Office.ifc").ToXml(new Vector32(1, 2, 3));

            Assert.Equal(ResourceStrings.jym(259079223), xml.Name.LocalName);
            Assert.Equal("Office.ifc", (string)xml.Attribute(StringResolver.Decode(344094091)));
        }
    }
}
