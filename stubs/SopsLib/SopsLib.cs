/*
 * Stand-in for the outside SopsLib library (no registry serves it), compiled into 004 (RALSAVIA).
 * Holds only what ProjectHandler.EncodeBicFids calls: the fiType/fidsType data classes and
 * EncoderFactory.CreateObjectEncoder().EncodeContent<T>. The encoder writes the object as XML
 * (XmlSerializer, so the *Specified flag leaves out an unset lowerfid) and returns it Base64-coded.
 */
namespace SopsLib
{
    using System;
    using System.IO;
    using System.Text;
    using System.Xml.Serialization;

    public class fiType
    {
        public string fid { get; set; }

        public string image_ref { get; set; }

        public string lowerfid { get; set; }

        [XmlIgnore]
        public bool lowerfidSpecified { get; set; }

        public string function_interface_id { get; set; }
    }

    public class fidsType
    {
        [XmlElement("fi")]
        public fiType[] fi { get; set; }
    }

    public interface IObjectEncoder
    {
        string EncodeContent<T>(T content);
    }

    public class EncoderFactory
    {
        public IObjectEncoder CreateObjectEncoder()
        {
            return new XmlBase64ObjectEncoder();
        }

        private sealed class XmlBase64ObjectEncoder : IObjectEncoder
        {
            public string EncodeContent<T>(T content)
            {
                var serializer = new XmlSerializer(typeof(T));
                using (var stream = new MemoryStream())
                {
                    serializer.Serialize(stream, content);
                    return Convert.ToBase64String(stream.ToArray());
                }
            }
        }
    }
}
