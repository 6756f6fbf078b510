namespace UniversalPlantViewerShared.SerializationContainer
{
    /// <summary>
    /// Metadata of a container, stored as info.json. A container parses only when its root has one.
    /// </summary>
    public class Metadata
    {
    }
}
