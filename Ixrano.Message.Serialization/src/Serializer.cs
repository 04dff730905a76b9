/*
 * Turns a MessageDefinition into a string and back through Json.JsonSerializer, reading data only
 * when its version matches LatestSerializationVersion.
 */
namespace Ixrano.Message.Serialization
{
    public class Serializer
    {
        public static string Serialize(MessageDefinition msgDef)
        {
            return Json.JsonSerializer.Serialize(msgDef);
        }

        public static MessageDefinition Deserialize(string serializedData, int serializationVersion = Serializer.LatestSerializationVersion)
        {
            if (serializationVersion == Serializer.LatestSerializationVersion)
            {
                return Json.JsonSerializer.Deserialize(serializedData);
            }
            // Any other version, older or newer, returns null rather than throwing.
            return null;
        }

        public const int LatestSerializationVersion = 1;
    }
}
