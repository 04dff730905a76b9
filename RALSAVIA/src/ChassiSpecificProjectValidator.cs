/*
 * Decides whether a project file stored for a vehicle (chassi specific project) belongs to the BIC
 * program read from that vehicle: the project must carry the identifier of that very program.
 */
using Obvavia;
using Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface;

namespace Ixrano.RALSAVIA.Application
{
    public class ChassiSpecificProjectValidator
    {
        public bool ValidateChassiSpecificProject(ISProject project, IBicProgram bicProgram)
        {
            if (project == null || bicProgram == null || string.IsNullOrEmpty(project.UniqueIdentifierForCompiledProject))
            {
                return false;
            }

            return project.UniqueIdentifierForCompiledProject == bicProgram.ProgramIdentifier.ToString();
        }
    }
}
