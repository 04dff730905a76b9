/*
 * Exposes a diagram's name, alias and error flag as bindable properties that follow a
 * DesignerCanvas. The constructor subscribes to the canvas's OnSchemaChanged event; until that
 * event first fires, the name and alias stay null and HasErrors stays false. Each setter raises
 * PropertyChanged only when the value actually changes.
 */
using System;
using System.ComponentModel;

namespace Ixrano.RALSAVIA.Logic
{
    public class SchemeAndStatus : INotifyPropertyChanged
    {
        private bool _hasErrors;
        private string _schemeNameAlias;
        private string _schemeName;

        public SchemeAndStatus(DesignerCanvas canvas)
        {
            this.DesignerCanvas = canvas;
            this.DesignerCanvas.OnSchemaChanged += this.DesignerCanvas_OnSchemaChanged;
        }

        public DesignerCanvas DesignerCanvas { get; }

        public string SchemeName
        {
            get
            {
                return this._schemeName;
            }

            set
            {
                if (this._schemeName != value)
                {
                    this._schemeName = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("SchemeName"));
                }
            }
        }

        public string SchemeNameAlias
        {
            get
            {
                return this._schemeNameAlias;
            }

            set
            {
                if (this._schemeNameAlias != value)
                {
                    this._schemeNameAlias = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("SchemeNameAlias"));
                }
            }
        }

        public bool HasErrors
        {
            get
            {
                return this._hasErrors;
            }

            set
            {
                if (this._hasErrors != value)
                {
                    this._hasErrors = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("HasErrors"));
                }
            }
        }

        private void DesignerCanvas_OnSchemaChanged(object sender, EventArgs e)
        {
            // Copies the current values from the canvas this entry wraps.
            this.SchemeName = this.DesignerCanvas.SchemaName;
            this.SchemeNameAlias = this.DesignerCanvas.SchemaNameAlias;

            this.HasErrors = this.DesignerCanvas.HasErrors;

            // Then refreshes HasErrors on every entry in the project, this one included again, so
            // every error marker matches its canvas after any single schema change.
            foreach (var scheme in Project.Instance.SchemesAndStatuses)
            {
                scheme.HasErrors = scheme.DesignerCanvas.HasErrors;
            }
        }

        #region Property

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // Does nothing when there are no subscribers.
            PropertyChanged?.Invoke(this, e);
        }

        #endregion
    }
}
