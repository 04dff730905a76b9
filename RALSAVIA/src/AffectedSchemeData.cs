/*
 * Groups a scheme's name and alias with a list of affected items, which starts empty and is filled
 * by callers.
 */
using System.Collections.Generic;
using Ixrano.RALSAVIA.Logic;
using Ixrano.RALSAVIA.Logic.UIItems;

namespace Ixrano.RALSAVIA.Application
{
    public class AffectedSchemeData
    {
        #region Constructors

        public AffectedSchemeData(DesignerCanvas designerCanvas)
        {
            this.AffectedItems = new List<AffectedItemData>();

            // A null canvas is accepted: both names stay null, but AffectedItems is still created,
            // so callers can always add to it.
            if (designerCanvas != null)
            {
                SchemeName = designerCanvas.SchemaName;
                SchemeNameAlias = designerCanvas.SchemaNameAlias;
            }
        }

        #endregion

        #region Properties

        public string SchemeName { get; private set; }

        public string SchemeNameAlias { get; private set; }

        public List<AffectedItemData> AffectedItems { get; private set; }

        #endregion
    }
}
