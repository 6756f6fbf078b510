/*
 * Wraps a custom attribute change event whose payload class declares no members.
 */
namespace UniversalPlantViewerApi.Model.Response
{
    public class CustomAttributeValueChangedEvent 
    {
        public CustomAttributeValueChanged CustomAttributeValueChanged { get; set; }
    }

    public class CustomAttributeValueChanged { }
}
