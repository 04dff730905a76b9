/*
 * Immutable name and alias pair for one signal, stored as given and listed in Project.Signals.
 */
using Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface;

namespace Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model
{
    public class Signal : ISSignal
    {
        public Signal(string name, string alias)
        {
            Name = name;
            Alias = alias;
        }

        public string Name { get; }
        public string Alias { get; }
    }
}
