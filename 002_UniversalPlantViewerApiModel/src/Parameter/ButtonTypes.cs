/*
 * Lists the button sets a message can request, from Custom to YesNoCancel.
 */
namespace UniversalPlantViewerApi.Model.Parameter
{
    public enum ButtonTypes
    {
        Custom = 0,
        Ok = 1,
        YesNo = 2,
        YesNoCancel = 3,
    }
}
