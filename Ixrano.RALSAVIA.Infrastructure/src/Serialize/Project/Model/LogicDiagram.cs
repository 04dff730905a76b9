/*
 * Model of one logic diagram: name, alias, whether renaming is allowed, a locked flag, a
 * description, and lists of items, connections and custom canvas texts. The lists are the caller's
 * own instances, so later changes to them show up here. FunctionObject and LogicDiagramEnvelope
 * each hold one diagram of this interface type.
 */
using Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface;
using System.Collections.Generic;

namespace Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model
{
    public class LogicDiagram : ISLogicDiagram
    {
        public LogicDiagram(string name, string alias, bool nameChangeAllowed, bool locked, string description, List<ISItem> items, List<ISConnection> connections, List<ISCustomCanvasText> customCanvasTexts)
        {
            Items = items;
            Connections = connections;
            CustomCanvasTexts = customCanvasTexts;
            Name = name;
            Alias = alias;
            NameChangeAllowed = nameChangeAllowed;
            Locked = locked;
            Description = description;
        }

        public string Name { get; }
        public string Alias { get; }
        public bool NameChangeAllowed { get; }
        public bool Locked { get; }
        public string Description { get; }
        public List<ISItem> Items { get; }
        public List<ISConnection> Connections { get; }
        public List<ISCustomCanvasText> CustomCanvasTexts { get; }
    }
}
