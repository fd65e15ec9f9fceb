/*
 * Names code and XML serializers for specification data, adding nothing to their bases.
 */
namespace Agilent.TMDeveloper.ComponentModel.Serialization
{
    public class SpecificationDataCodeDomSerializer : TmDataComponentCodeDomSerializer
    {
    }
    public class SpecificationDataXmlDomSerializer : TmDataComponentXmlDomSerializer
    {
    }
}
