using Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface;
using System.Xml.Linq;

namespace Ixrano.RALSAVIA.Infrastructure.Serialize
{
    /// <summary>
    /// Interface class for parser
    /// </summary>
    public interface IProjectParser
    {
        /// <summary>
        /// Deserialize an project xml to an object of <see cref="ISProject"/>
        /// </summary>
        /// <param name="projectElement"></param>
        /// <returns></returns>
        ISProject DeserializeProject(XElement projectElement);

        /// <summary>
        /// Serialize a <see cref="ISProject"/> to an <see cref="XElement"/> 
        /// </summary>
        /// <param name="project"></param>
        /// <returns></returns>
        XElement SerializeProject(ISProject project);
    }
}
