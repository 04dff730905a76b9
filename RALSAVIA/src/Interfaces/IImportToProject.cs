/*
 * Contract for importing a logic diagram, signal definitions or a project, each given by a file
 * path.
 */
namespace Ixrano.RALSAVIA.Application.Interfaces 
{
    public interface IImportToProject
    {
        void ImportLogicDiagramToProject(string filePath);
        void ImportSignalDefinitionsToProject(string filePath);
        void ImportProjectToProject(string filePath);
    }
}
