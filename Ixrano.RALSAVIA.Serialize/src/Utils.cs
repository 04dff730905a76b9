using Ixrano.Taldanex.LogFramework;
using System;
using System.Xml;
using System.Xml.Linq;

namespace Ixrano.RALSAVIA.Serialize
{
    internal class Utils
    {
        /// <summary>
        /// Get of an elements value within a XElement structure. For optional data.
        /// </summary>
        /// <param name="itemXml"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string GetOptionalXmlElementValue(XElement itemXml, params string[] key)
        {
            //find out if the itemXml is null
            if (itemXml == null)
            {
                return string.Empty;
            }

            //go through each key until you find the key passed in the method.
            //if the key is not present in the itemXml return empty string
            foreach (string s in key)
            {
                XElement element = itemXml.Element(s);
                if (element == null)
                {
                    return string.Empty;
                }

                itemXml = element;
            }

            return itemXml.Value;
        }

        /// <summary>
        /// Get an elements value within a XElement structure. For mandatory data.
        /// </summary>
        /// <param name="itemXml"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string GetMandatoryXmlElementValue(XElement itemXml, params string[] key)
        {
            //find out if the itemXml is null
            if (itemXml == null)
            {
                throw new NullReferenceException("The xml element is null");
            }

            //go through each key until you find the mandatory key passed in the method.
            //throw exception if a key can't be found within the itemXml
            foreach (string s in key)
            {
                XElement element = itemXml.Element(s);
                if (element == null)
                {
                    LogHandlerFactory.CommonLogHandler.WriteWarningLogEvent("The given mandatory key could not be found in the xml-file: " + s);
                    throw new XmlException("The given mandatory key could not be found in the xml-file: " + s);
                }

                itemXml = element;
            }

            return itemXml.Value;
        }
    }
}
