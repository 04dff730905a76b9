/*
 * Base for schematic elements; its nested Definition holds the name that ToString returns.
 */
using Ralsavia.Model.Design;

namespace Ralsavia.Model.Schematics.Design
{
    public abstract class Schematic
    {
        protected Schematic()
        {
        }

        public class Definition
        {
            public Definition(string name)
            {
                Name = name;
            }

            public string Name { get; }

            public override string ToString() => Name;
        }
    }
}
