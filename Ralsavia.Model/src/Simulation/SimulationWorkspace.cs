/*
 * A workspace variant for simulation, built only through Create, which copies the source
 * workspace's version info and unit system and then has the source convert its contents into the
 * new workspace.
 */
using Ralsavia.Model.Schematics.Simulation;

namespace Ralsavia.Model.Simulation
{
    public class SimulationWorkspace : Workspace
    {
        private SimulationWorkspace(IVersionInfo version, Ixrano.Units.UnitSystem unitSystem)
            : base(version, unitSystem)
        {
        }

        public static SimulationWorkspace Create(Workspace workspace)
        {
            var sw = new SimulationWorkspace(workspace.VersionInfo, workspace.UnitSystem);
            workspace.ConvertTo(sw);
            return sw;
        }

        public override ISchemaConverter GetSchemaConverter(Workspace source)
        {
            return new Converter(source, this);
        }
    }
}
